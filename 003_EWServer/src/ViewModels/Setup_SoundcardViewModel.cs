/*
 * Backs the soundcard setup dialog, which pages through sources one at a time and keeps one
 * soundcard choice per source in a working list. The constructor sets page 0, registers for
 * messages on the default messenger and reads the source count, and LoadModels then creates the
 * repository and loads a selection for id 0. SetupSoundcardSelectedSoundcardMessage supplies the
 * per-source list, which is swapped for a repository copy, along with the starting page and the
 * sources. Previous and Next store the current choice into the list, move the page, and reselect
 * the matching available card; Save stores the current page and sends the whole list in
 * UpdateSoundcardMessage.
 */
using DAL;
using EW_Server.IOC;
using EW_Server.Messages;
using EW_Server.Messages.TopRackPanelMessages;
using EW_Server.Services.SoundcardServices;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;
using NAudio.CoreAudioApi;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;


namespace EW_Server.ViewModels
{
    /// <summary>
    /// Raises PropertyChanged itself with plain strings, so each name passed must match its
    /// property exactly for bindings to update.
    /// </summary>
    public class Setup_SoundcardViewModel: INotifyPropertyChanged 
    {
        private ISoundcardRepository soundcardRepository;

        private CancelSoundcardSetupMessage cancelSoundcardSetupMessage;
        private UpdateSoundcardMessage updateSoundcardMessage;
        private ObservableCollection<Soundcard> soundcards_available;
        private GalaSoft.MvvmLight.Messaging.Messenger Messenger;
        

        /// <summary>
        /// The zero-based page number; titles show it plus one.
        /// </summary>
        private int sourceTitleIndex;
        private ObservableCollection<Source> sources;
        /// <summary>
        /// Read from app config; the last page is this value minus one.
        /// </summary>
        private int NumberOfSources;


        private string sourceTitle = "";
        public string SourceTitle
        {
            get { return sourceTitle; }
            set { sourceTitle = value;
                RaisePropertyChanged("SourceTitle");
            }
        }

        

        /// <summary>
        /// For example, setting 2 gives "Source 3" and, when at least three sources are known,
        /// "Soundcard For Source 3 - " plus that source's name; before the sources arrive, only
        /// SourceTitle changes.
        /// </summary>
        public int SourceTitleIndex
        {   get { return sourceTitleIndex; }
            set
            { sourceTitleIndex = value;
                SourceTitle = "Source " + (sourceTitleIndex + 1).ToString();

                if (sources != null && sources.Count > SourceTitleIndex)
                SourceIndexAndTitle = "Soundcard For Source " + (SourceTitleIndex + 1).ToString() + " - " + sources[SourceTitleIndex].SourceName;

                RaisePropertyChanged("SourceTitleIndex");
                RaisePropertyChanged("SourceIndexAndTitle");
            }
        }


        private string sourceIndexAndTitle = "";
        public string SourceIndexAndTitle
        {
            get { return sourceIndexAndTitle; }
            set
            {
                sourceIndexAndTitle = value;
                RaisePropertyChanged("SourceIndexAndTitle");
            }
        }

        /// <summary>
        /// -1 is the WPF selector value for no selected row, so nothing is selected until a page
        /// change finds a match.
        /// </summary>
        private int soundcardAvailableSelectedIndex = -1;
        public int SoundcardAvailableSelectedIndex
        {
            get { return soundcardAvailableSelectedIndex; }
            set
            {
                soundcardAvailableSelectedIndex = value;
                RaisePropertyChanged("SoundcardAvailableSelectedIndex");
            }
        }



        public GalaSoft.MvvmLight.Command.RelayCommand SaveCommand { get; set; }
        public GalaSoft.MvvmLight.Command.RelayCommand CancelCommand { get; set; }
        public GalaSoft.MvvmLight.Command.RelayCommand PreviousCommand { get; set; }
        public GalaSoft.MvvmLight.Command.RelayCommand NextCommand { get; set; }

        public GalaSoft.MvvmLight.Command.RelayCommand GetAvailableSoundcardsCommand { get; set; }



        /// <summary>
        /// Set to 0 in the constructor and read only by LoadModels for the repository lookup.
        /// </summary>
        private int _id { get; set; }


        public ObservableCollection<Soundcard> Soundcards_Available
        {
            get { return soundcards_available; }
            set
            {
                soundcards_available = value;
                RaisePropertyChanged("Soundcards_Available");
            }
        }

        private Soundcard _soundcard_selected { get; set; }
        public Soundcard Soundcard_Selected
        {
            get { return _soundcard_selected; }
            set
            {
                _soundcard_selected = value;
                RaisePropertyChanged("Soundcard_Selected");
            }
        }

        /// <summary>
        /// The per-source list indexed by page; it is null until the selected-soundcard message
        /// arrives.
        /// </summary>
        private ObservableCollection<Soundcard> _soundcards_selected { get; set; }


        /// <summary>
        /// Starts visible and is hidden only when the task-completed message arrives.
        /// </summary>
        private Visibility isVisible_Wait = Visibility.Visible;
        public Visibility IsVisible_Wait
        {
            get
            {
                return isVisible_Wait;
            }
            set
            {
                isVisible_Wait = value;
                RaisePropertyChanged("IsVisible_Wait");
            }
        }


        /// <summary>
        /// SourceTitleIndex is set before LoadServices, while sources is still null, so only the
        /// plain title is built.
        /// </summary>
        public Setup_SoundcardViewModel()
        {  
            _id = 0;

            SourceTitle = "Source 1";
            SourceTitleIndex = 0;

            LoadServices();
            LoadCommands();
            LoadModels();
        }

        private void LoadServices()
        {
            Messenger = new Messenger();
            Messenger.Default.Register<SetupSoundcardSelectedSoundcardMessage>(this, OnSoundcardReceived);
            Messenger.Default.Register<SoundcardsAvailableTaskCompletedMessage>(this, OnSoundcardsAvailableTaskCompleted);
            cancelSoundcardSetupMessage = new CancelSoundcardSetupMessage(true);

            IAppConfigService appConfigService = SimpleIoc.Default.GetInstance<IAppConfigService>();
            NumberOfSources = appConfigService.GetNumberOfSources();
        }

        private void LoadCommands()
        {
            SaveCommand = new RelayCommand(() => SaveSoundcard(), () => CanSaveSoundcard());
            CancelCommand = new RelayCommand(() => Cancel());
            PreviousCommand = new RelayCommand(() => GoToPrevious(), () => CanGoToPrevious());
            NextCommand = new RelayCommand(() => GoToNext(), () => CanGoToNext());

            GetAvailableSoundcardsCommand = new RelayCommand(() => GetAvailableSoundcards());

        }

        private void LoadModels()
        {
            // At construction this list is always null, so this branch always runs and creates the
            // repository that OnSoundcardReceived uses later.
            if(_soundcards_selected == null) //if this is not for a soundcard task selection, go to DB
            {
                soundcardRepository = new SoundcardRepository();
                _soundcard_selected = soundcardRepository.GetSoundcardSelectedBy_ID(_id);
            }
        }

        /// <summary>
        /// Lists capture devices through the NAudio data flow; the wait indicator is hidden by
        /// OnSoundcardsAvailableTaskCompleted, not here.
        /// </summary>
        private void GetAvailableSoundcards()
        {
            IsVisible_Wait = Visibility.Visible;
            SoundcardsAvailableDataService soundcardsAvailableDataService = new SoundcardsAvailableDataService();

            Soundcards_Available = soundcardsAvailableDataService.GetAvailableSoundcards(DataFlow.Capture);

        }


        private bool CanGoToPrevious()
        {
            if (sourceTitleIndex == 0) return false;
            else return true;
        }

        /// <summary>
        /// A null choice is stored as new Soundcard(true), and any other choice is stored as a copy
        /// before the page moves. For example, moving from page 1 to 0 stores entry 1, loads entry
        /// 0, and, if Soundcards_Available[3].Text equals its text, selects row 3; with no match
        /// the row index keeps its old value.
        /// </summary>
        private void GoToPrevious()
        {
            if(Soundcard_Selected == null )
                _soundcards_selected[sourceTitleIndex] = new Soundcard(true);
            else
            _soundcards_selected[sourceTitleIndex] =  new Soundcard(Soundcard_Selected);

            SourceTitleIndex -= 1;

            if(_soundcards_selected != null)   Soundcard_Selected = _soundcards_selected[sourceTitleIndex];

            // The copy is taken before the search and assigned after it, so later edits on this
            // page change the copy and not the stored entry.
            Soundcard newSoundcardSelected = new Soundcard(Soundcard_Selected);

            for (int i = 0; i < Soundcards_Available.Count; i++)
            {
                if(Soundcards_Available[i].Text == Soundcard_Selected.Text)
                {
                    SoundcardAvailableSelectedIndex = i;
                    break;
                }
            }

            Soundcard_Selected = newSoundcardSelected;


            // The commands do not watch the page index, so their enabled state is refreshed here
            // by hand.
            PreviousCommand.RaiseCanExecuteChanged();
            NextCommand.RaiseCanExecuteChanged();

        }

        /// <summary>
        /// With four sources, Next is disabled on page 3.
        /// </summary>
        private bool CanGoToNext()
        {
            if (sourceTitleIndex == NumberOfSources - 1) return false;
            else return true;
        }

        /// <summary>
        /// Mirrors GoToPrevious, moving one page forward instead of back.
        /// </summary>
        private void GoToNext()
        {
            if (Soundcard_Selected == null)
                _soundcards_selected[sourceTitleIndex] = new Soundcard(true);
            else
                _soundcards_selected[sourceTitleIndex] = new Soundcard(Soundcard_Selected);

            SourceTitleIndex += 1;

            if (_soundcards_selected != null) Soundcard_Selected = _soundcards_selected[sourceTitleIndex];

            Soundcard newSoundcardSelected = new Soundcard(Soundcard_Selected);

            for (int i = 0; i < Soundcards_Available.Count; i++)
            {
                if (Soundcards_Available[i].Text == Soundcard_Selected.Text)
                {
                    SoundcardAvailableSelectedIndex = i;
                    break;
                }
            }

            Soundcard_Selected = newSoundcardSelected;
 
            PreviousCommand.RaiseCanExecuteChanged();
            NextCommand.RaiseCanExecuteChanged();
        }


        private bool CanSaveSoundcard()
        {
            return true;
        }

        private void SaveSoundcard()
        {
            _soundcard_selected = new Soundcard(_soundcard_selected); //User might have changed the soundcard without saving it with OK /Close
            // The current page is written into the list before sending, so its latest choice is
            // included along with every other page.
            _soundcards_selected[SourceTitleIndex] = _soundcard_selected;
            updateSoundcardMessage = new UpdateSoundcardMessage(_soundcards_selected);
            Messenger.Default.Send<UpdateSoundcardMessage>(updateSoundcardMessage);

        }

        /// <summary>
        /// Resends the one cancel message built in LoadServices.
        /// </summary>
        private void Cancel()
        {
            Messenger.Default.Send<CancelSoundcardSetupMessage>(cancelSoundcardSetupMessage);
        }


        /// <summary>
        /// Setting SourceTitleIndex runs before sources is replaced, so its setter builds the title
        /// from the earlier list; the title is therefore built again once sources is assigned.
        /// </summary>
        private void OnSoundcardReceived(SetupSoundcardSelectedSoundcardMessage obj)
        {
             _soundcards_selected = obj.SoundcardForSources;
            
            SourceTitleIndex = obj.Index;
            sources = obj.Sources;

            if(sources != null && sources.Count > SourceTitleIndex)
                SourceIndexAndTitle = "Soundcard For Source " + (SourceTitleIndex + 1).ToString() + " - " + sources[SourceTitleIndex].SourceName;

            // The list is swapped for a repository copy, and page edits then go to that copy
            // rather than to the list the sender passed.
            if(_soundcards_selected != null)    _soundcards_selected = soundcardRepository.GetSoundcardsSelectedCopy(_soundcards_selected);
            if (_soundcards_selected != null) Soundcard_Selected = _soundcards_selected[sourceTitleIndex];
            // The opening page decides whether Previous and Next can run.
            PreviousCommand.RaiseCanExecuteChanged();
            NextCommand.RaiseCanExecuteChanged();

        }

        /// <summary>
        /// Marks the end of the device scan that GetAvailableSoundcards started.
        /// </summary>
        private void OnSoundcardsAvailableTaskCompleted(SoundcardsAvailableTaskCompletedMessage obj)
        {
            IsVisible_Wait = Visibility.Hidden;
        }












        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
