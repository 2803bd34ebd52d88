/*
 * Drives the source setup dialog, where the user steps through numbered sources, creates or
 * deletes each one with an optional right-hand partner, picks a mode, and then saves or cancels.
 * Work starts when a SetupSourceSelectedSourceMessage arrives. OnSourceReceived takes the left and
 * right source lists and the start index, replaces the lists with what GetSourcesCopy returns, and
 * selects the pair at that index. Previous and Next move SourceTitleIndex between 0 and the
 * configured source count minus one, and UpdateSelectedSource reselects both sides at the new
 * index. Save sets the flags and channel settings on both lists and sends them in an
 * UpdateSourcesMessage; Cancel sends a CancelSourceSetupMessage.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using EW_Server.Services;
using EW_Server.Messages;
using Model;
using EW_Server.Commands;
using CustomControlsLib;
using DAL;
using EW_Server.IOC;

namespace EW_Server.ViewModels
{
    /// <summary>
    /// Left and right lists are read by index. UpdateSelectedSource takes entry SourceTitleIndex
    /// from both lists, and SaveSource looks up a left source's partner at index SourceID in the
    /// right list.
    /// </summary>
    class Setup_SourceViewModel : ViewModelBase
    {
        #region Variables
        Messages.CancelSourceSetupMessage cancelSourceSetupMessage;
        Messages.UpdateSourcesMessage updateSourcesMessage;
        SourceParameterService sps;

        /// <summary>
        /// Assigned in LoadServices, but registering and sending go through the static
        /// Messenger.Default, which is shared with the rest of the application.
        /// </summary>
        Messenger Messenger;

        ISourceRepository sourceRepository = new SourceRepository();
        /// <summary>
        /// Read from IAppConfigService in LoadServices and bounds navigation, so the last reachable
        /// index is NumberOfSources - 1.
        /// </summary>
        int NumberOfSources;
        private string sourceTitle = "Source 1";
        private int sourceTitleIndex = 0;
        /// <summary>
        /// Holds text of the form "&lt;n&gt;. &lt;name&gt;". It stays empty until a source list has
        /// arrived, because the index setter only fills it when sources holds that index.
        /// </summary>
        private string sourceIndexAndTitle = "";

        #region ObservableCollections
        private ObservableCollection<Source> sources;
        private ObservableCollection<Source> sources_Right;
        #endregion

        #region Selected Sources
        private Source selectedSource;
        private Source selectedSource_Right;
        #endregion
        
        private Option sourceMode;
        private ObservableCollection<Option> sourceModes;

        #region Visibility properties
        /// <summary>
        /// Cached results of the visibility getters. The getters overwrite them whenever both
        /// selections are set; otherwise they return the last computed value, which is Hidden at
        /// start.
        /// </summary>
        private Visibility rightSourceParametersVisibilty = Visibility.Hidden;
        private Visibility rightSourceCreateButtonVisibility = Visibility.Hidden;
        #endregion

        #endregion

        public Setup_SourceViewModel()
        {
            LoadServices();
            LoadCommands();
        }

        #region Properties
        
        #region Commands
        public RelayCommand CommandSave { get; set; }
        public RelayCommand CommandCancel { get; set; }

        public ICommand cmdPrevious { get; set; }
        public ICommand cmdNext { get; set; }
        public ICommand cmdCreateSource { get; set; }
        public ICommand cmdCreateSource_Right { get; set; }
        public ICommand cmdDeleteSource { get; set; }
        public ICommand cmdDeleteSource_Right { get; set; }
        #endregion

        #region SourceTitle

        public string SourceTitle
        {
            get { return sourceTitle; }
            set
            {
                sourceTitle = value;
                RaisePropertyChanged(() => SourceTitle);
            }
        }

        /// <summary>
        /// Zero-based, while the title is one-based. Example: setting 2 gives "Source 3" and, if
        /// sources has at least three entries, "3. " followed by that entry's SourceName. With a
        /// shorter or null list the old SourceIndexAndTitle text remains but is still raised again.
        /// </summary>
        public int SourceTitleIndex
        {
            get { return sourceTitleIndex; }
            set 
            { 
                sourceTitleIndex = value;
                SourceTitle = "Source " + (sourceTitleIndex + 1);
                if (sources != null && sources.Count > SourceTitleIndex)
                    SourceIndexAndTitle = (SourceTitleIndex + 1) + ". " + sources[SourceTitleIndex].SourceName;
                RaisePropertyChanged(() => SourceTitleIndex);
                RaisePropertyChanged(() => SourceIndexAndTitle);    
            }
        }

        public string SourceIndexAndTitle
        {
            get { return sourceIndexAndTitle; }
            set 
            {
                sourceIndexAndTitle = value;
                RaisePropertyChanged(() => SourceIndexAndTitle);
            }
        }

        #endregion

        #region Sources
        public ObservableCollection<Source> Sources
        {
            get { return sources; }
            set { sources = value; RaisePropertyChanged(() => Sources); }
        }
        public ObservableCollection<Source> Sources_Right
        {
            get { return sources_Right; }
            set { sources_Right = value; RaisePropertyChanged(() => Sources_Right); }
        }

        /// <summary>
        /// Both the getter and the setter call UpdateGUI, so each read of the selection by a
        /// binding also raises the two right-side visibility properties again.
        /// </summary>
        public Source SelectedSource
        {
            get
            {
                UpdateGUI();
                return selectedSource;
            }
            set 
            { 
                selectedSource = value;
                RaisePropertyChanged(() => SelectedSource);
                UpdateGUI();
            }
        }
        public Source SelectedSource_Right
        {
            get 
            {
                UpdateGUI();
                return selectedSource_Right;
            }
            set 
            { 
                selectedSource_Right = value;
                RaisePropertyChanged(() => SelectedSource_Right);
                UpdateGUI();
            }
        }
        #endregion

        #region Channel Modes
        public ObservableCollection<Option> SourceModes
        {
            get {
                return sourceModes;
            }
            set {
                sourceModes = value;
                RaisePropertyChanged(() => SourceModes);
            }
        }
        public Option SourceMode
        {
            get {
                return sourceMode;
            }
            set {
                sourceMode = value;
                RaisePropertyChanged(() => SourceMode);
            }
        }
        #endregion

        #region Visibility Properties
        /// <summary>
        /// Visible only when both selections are set, both sources exist, and the mode name that
        /// sps returns for the left source's ModeSelector is exactly "Dual Mono Mode". Any other
        /// mode name hides the right-side parameters.
        /// </summary>
        public Visibility RightSourceParametersVisibility
        {
            get
            {
                if (selectedSource != null && selectedSource_Right != null)
                {
                    String name = sps.GetModeNameByID(selectedSource.ModeSelector);
                    if (selectedSource.SourceExists && selectedSource_Right.SourceExists && sps.GetModeNameByID(selectedSource.ModeSelector) == "Dual Mono Mode")
                        rightSourceParametersVisibilty = Visibility.Visible;
                    else rightSourceParametersVisibilty = Visibility.Hidden;
                }

                return rightSourceParametersVisibilty;
            }
            // The assigned value is ignored. Assigning recomputes the visibility from the
            // selections, and change is raised only when both selections are non-null; UpdateGUI
            // relies on this to refresh the view.
            set
            {
                if (selectedSource != null && selectedSource_Right != null)
                {
                    String name = sps.GetModeNameByID(selectedSource.ModeSelector);
                    if (selectedSource.SourceExists && selectedSource_Right.SourceExists && sps.GetModeNameByID(selectedSource.ModeSelector) == "Dual Mono Mode")
                        rightSourceParametersVisibilty = Visibility.Visible;
                    else rightSourceParametersVisibilty = Visibility.Hidden;
                    RaisePropertyChanged(() => RightSourceParametersVisibility);
                }
            }
        }

        /// <summary>
        /// The counterpart of the parameters panel: visible when the left source exists in "Dual
        /// Mono Mode" but its right partner does not exist yet. Once the partner is created, the
        /// parameters panel shows instead.
        /// </summary>
        public Visibility RightSourceCreateButtonVisibility
        {
            get
            {
                if (selectedSource != null && selectedSource_Right != null)
                {
                    String name = sps.GetModeNameByID(selectedSource.ModeSelector);
                    if (selectedSource.SourceExists && !selectedSource_Right.SourceExists && sps.GetModeNameByID(selectedSource.ModeSelector) == "Dual Mono Mode")
                        rightSourceCreateButtonVisibility = Visibility.Visible;
                    else rightSourceCreateButtonVisibility = Visibility.Hidden;
                }
                return rightSourceCreateButtonVisibility;
            }
            set
            {
                if (selectedSource != null && selectedSource_Right != null)
                {
                    String name = sps.GetModeNameByID(selectedSource.ModeSelector);
                    if (selectedSource.SourceExists && !selectedSource_Right.SourceExists && sps.GetModeNameByID(selectedSource.ModeSelector) == "Dual Mono Mode")
                        rightSourceCreateButtonVisibility = Visibility.Visible;
                    else rightSourceCreateButtonVisibility = Visibility.Hidden;
                    RaisePropertyChanged(() => RightSourceCreateButtonVisibility);
                }
            }
        }
        #endregion
        
        #endregion

        #region Load Services, Models and Commands
        /// <summary>
        /// Must run before any message arrives, because the visibility getters call sps and
        /// navigation reads NumberOfSources. SourceModes is filled from sps.GetModes.
        /// </summary>
        private void LoadServices()
        {
            IAppConfigService ac = SimpleIoc.Default.GetInstance<IAppConfigService>();
            NumberOfSources = ac.GetNumberOfSources();

            Messenger = new Messenger();
            // OnSourceReceived runs for every SetupSourceSelectedSourceMessage sent on the default
            // messenger.
            Messenger.Default.Register<SetupSourceSelectedSourceMessage>(this, OnSourceReceived);

            // Built once with true and sent unchanged by every Cancel.
            cancelSourceSetupMessage = new CancelSourceSetupMessage(true);
            sps = new SourceParameterService();
            SourceModes = new ObservableCollection<Option>();

            SourceModes = sps.GetModes();
        }

        /// <summary>
        /// Create, delete and navigation go through CustomCommand with a can-execute predicate.
        /// Save and cancel use an MvvmLight RelayCommand with no predicate, so those two can always
        /// execute.
        /// </summary>
        private void LoadCommands()
        {
            CommandSave = new RelayCommand(() => SaveSource());
            CommandCancel = new RelayCommand(() => Cancel());

            cmdPrevious = new CustomCommand(GoToPrevious, CanGoToPrevious);
            cmdNext = new CustomCommand(GoToNext, CanGoToNext);
            cmdCreateSource = new CustomCommand(CreateSource, CanCreateSource);
            cmdCreateSource_Right = new CustomCommand(CreateSource_Right, CanCreateSource_Right);
            cmdDeleteSource = new CustomCommand(DeleteSource, CanDeleteSource);
            cmdDeleteSource_Right = new CustomCommand(DeleteSource_Right, CanDeleteSource_Right);
        }
        #endregion

        #region Private methods
        private bool CanCreateSource(object obj)
        {
            return true;
        }

        /// <summary>
        /// Only marks the selected left source as existing, and its other flags keep their values.
        /// It dereferences selectedSource, so a selection must already have been made by
        /// OnSourceReceived. UpdateGUI then recomputes whether the right-side create button or
        /// parameters appear.
        /// </summary>
        private void CreateSource(object obj)
        {
            selectedSource.SourceExists = true;
            UpdateGUI();
        }

        private bool CanCreateSource_Right(object obj)
        {
            return true;
        }

        private void CreateSource_Right(object obj)
        {
            selectedSource_Right.SourceExists = true;
            UpdateGUI();
        }

        private bool CanDeleteSource(object obj)
        {
            return true;
        }

        /// <summary>
        /// Deleting the left source also deletes its right partner: both lose SourceExists and have
        /// logging, remote and the source itself disabled. Both selections must be set.
        /// </summary>
        private void DeleteSource(object obj)
        {
            selectedSource.SourceExists = false;
            selectedSource_Right.SourceExists = false;

            selectedSource.LogEnabled = false;
            selectedSource.RemoteEnabled = false;
            selectedSource.SourceEnabled = false;

            selectedSource_Right.LogEnabled = false;
            selectedSource_Right.RemoteEnabled = false;
            selectedSource_Right.SourceEnabled = false;
            UpdateGUI();
            // Source does not notify: re-raising the selections shows the cleared flags.
            RaisePropertyChanged(() => SelectedSource);
            RaisePropertyChanged(() => SelectedSource_Right);
        }

        private bool CanDeleteSource_Right(object obj)
        {
            return true;
        }

        /// <summary>
        /// Clears only the right partner and leaves the left source as it was. While the left
        /// source is still in "Dual Mono Mode", the right create button becomes visible again.
        /// </summary>
        private void DeleteSource_Right(object obj)
        {
            selectedSource_Right.SourceExists = false;

            selectedSource_Right.LogEnabled = false;
            selectedSource_Right.RemoteEnabled = false;
            selectedSource_Right.SourceEnabled = false;

            UpdateGUI();
            RaisePropertyChanged(() => SelectedSource_Right);
        }

        private void Cancel()
        {
            Messenger.Default.Send(cancelSourceSetupMessage);
        }

        /// <summary>
        /// Applies these rules to each source before sending. A source that does not exist gets
        /// SourceEnabled turned off, and a disabled source has LogEnabled, RemoteEnabled,
        /// blnSDEnabled, blnScheduleREnabled and EWLiveEnabled cleared. Example: a source with
        /// SourceExists false and LogEnabled true is saved with both SourceEnabled and LogEnabled
        /// false.
        /// </summary>
        private void SaveSource()
        {
            foreach (Source source in sources)
            {
                if (!source.SourceExists)
                    source.SourceEnabled = false;
                if (!source.SourceEnabled)
                {
                    source.LogEnabled = false;
                    source.RemoteEnabled = false;
                    source.blnSDEnabled = false;
                    source.blnScheduleREnabled = false;
                    source.EWLiveEnabled = false;
                }
                // Each left source is first reset to DUAL_MONO_NONE with MONO_L_TO_STEREO for log
                // and remote. Only the branch below changes this.
                source.DualMonoMode = EW.Enums.DUAL_MONO_MODE.DUAL_MONO_NONE;
                source.ChannelMode_Log = EW.Enums.CHANNEL_MODE.MONO_L_TO_STEREO;
                source.ChannelMode_Remote = EW.Enums.CHANNEL_MODE.MONO_L_TO_STEREO;

                // For ModeSelector 2 and a SourceID below 99, the source becomes DUAL_MONO_LEFT
                // with STEREO log and remote. It takes its partner's name from sources_Right at
                // index SourceID, so that list must have an entry there.
                if (source.ModeSelector == 2 && source.SourceID < 99)
                {
                    source.DualMonoMode = EW.Enums.DUAL_MONO_MODE.DUAL_MONO_LEFT;
                    source.SourceName_RightPartner = sources_Right[source.SourceID].SourceName;
                    source.ChannelMode_Log = EW.Enums.CHANNEL_MODE.STEREO;
                    source.ChannelMode_Remote = EW.Enums.CHANNEL_MODE.STEREO;
                }
            }

            // Right sources follow the same enable rules. Each one is set to DUAL_MONO_RIGHT with
            // MONO_R_TO_STEREO, whatever its left partner's mode.
            foreach (Source source in sources_Right)
            {
                if (!source.SourceExists)
                    source.SourceEnabled = false;
                if (!source.SourceEnabled)
                {
                    source.LogEnabled = false;
                    source.RemoteEnabled = false;
                    source.blnSDEnabled = false;
                    source.blnScheduleREnabled = false;
                    source.EWLiveEnabled = false;
                } 
                source.DualMonoMode = EW.Enums.DUAL_MONO_MODE.DUAL_MONO_RIGHT;
                source.ChannelMode_Log = EW.Enums.CHANNEL_MODE.MONO_R_TO_STEREO;
                source.ChannelMode_Remote = EW.Enums.CHANNEL_MODE.MONO_R_TO_STEREO;
            }

            // Sends back the lists that OnSourceReceived stored, with the edits made since then,
            // in one message.
            updateSourcesMessage = new UpdateSourcesMessage(sources, sources_Right);
            Messenger.Default.Send(updateSourcesMessage);
        }

        /// <summary>
        /// Disabled at index 0, the first source.
        /// </summary>
        private bool CanGoToPrevious(object obj)
        {
            if (sourceTitleIndex == 0)
                return false;

            return true;
        }

        /// <summary>
        /// The index moves even before any list has arrived; the selection follows only once
        /// sources is set.
        /// </summary>
        private void GoToPrevious(object obj)
        {
            SourceTitleIndex--;
            if (sources != null)
            {
                UpdateSelectedSource();
            }
        }

        /// <summary>
        /// Example: with NumberOfSources 8, Next is disabled at index 7, which is shown as "Source
        /// 8".
        /// </summary>
        private bool CanGoToNext(object obj)
        {
            if (sourceTitleIndex == NumberOfSources - 1)
                return false;

            return true;
        }

        private void GoToNext(object obj)
        {
            SourceTitleIndex++;
            if (sources != null)
            {
                UpdateSelectedSource();
            }
        }

        /// <summary>
        /// Each side is reselected only if its list is long enough for the current index. Otherwise
        /// that side keeps its previous selection, so the two sides can then point at different
        /// indexes.
        /// </summary>
        private void UpdateSelectedSource()
        {
            if (sources != null) 
            { 
                if (sources.Count > sourceTitleIndex)
                    SelectedSource = sources[sourceTitleIndex];
            }
            if (sources_Right != null)
            {
                if (sources_Right.Count > sourceTitleIndex)
                    SelectedSource_Right = sources_Right[sourceTitleIndex];
            }
        }

        /// <summary>
        /// The visibility setters discard the Hidden values, recompute from the current selections
        /// and raise change, so this call only refreshes both right-side controls.
        /// </summary>
        private void UpdateGUI()
        {
            RightSourceParametersVisibility = Visibility.Hidden;
            RightSourceCreateButtonVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// The message's Index sets SourceTitleIndex before the lists are replaced, so the title is
        /// built first from the incoming list and then again from the returned list. The right list
        /// is replaced only when the left list is non-null.
        /// </summary>
        private void OnSourceReceived(SetupSourceSelectedSourceMessage obj)
        {
            sources = obj.Sources;
            sources_Right = obj.Sources_Right;
            SourceTitleIndex = obj.Index;

            if (sources != null)
            {
                sources = sourceRepository.GetSourcesCopy(sources);
                sources_Right = sourceRepository.GetSourcesCopy(sources_Right);
            }

            if (sources != null && sources.Count > SourceTitleIndex)
                SourceIndexAndTitle = (SourceTitleIndex + 1) + ". " + sources[SourceTitleIndex].SourceName;

            // Selecting last makes the bound controls and the right-side visibility reflect the
            // lists that were just stored.
            UpdateSelectedSource();
        }
        #endregion
    }
}
