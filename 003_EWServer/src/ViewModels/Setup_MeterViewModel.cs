/*
 * Edits the SD settings of one meter at a time, paired with the source at the same index. A
 * SetupMeterSelectedMeterMessage delivers the meter and source collections and a start index; the
 * meters are replaced by the result of GetMetersCopy. Previous and Next move MeterTitleIndex,
 * reselect Meter and Source, and refresh the combined left/right fields. Threshold and delay are
 * edited through a number picker: a NumberPickerMessage fills it, the dialog is shown, and the
 * NumberPickerApplyMessage reply is written into Meter before the dialog closes. Save and Cancel
 * both send the working meter collection in an UpdateMetersMessage, flagged true or false.
 */
using DAL;
using static EW.Enums;
using EW_Server.Commands;
using EW_Server.IOC;
using EW_Server.Messages;
using EW_Server.Messages.TopRackPanelMessages;
using EW_Server.Services;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace EW_Server.ViewModels
{
    class Setup_MeterViewModel : INotifyPropertyChanged
    {
        #region Local Properties
        int _id { get; set; }

  

        Meter _meter { get; set; }
        Source _source { get; set; }

        ObservableCollection<Meter> _meters { get; set; }
        ObservableCollection<Source> _sources { get; set; }

        DialogService_NumberPicker dialogService_NumberPicker;

        IMeterRepository meterRepository;

        UpdateMetersMessage updateMetersMessage;

        private Messenger Messenger;
        
        /// <summary>
        /// The last index reachable with Next is numSources - 1. Only OnMeterReceived sets this
        /// field; LoadModels reads the count into a local of the same name, so the field is 0 until
        /// a message arrives.
        /// </summary>
        int numSources = 0;

        #region SD Properties and Functions


        /// <summary>
        /// Combined values shown for a source that is not in dual mono left or right mode. Each
        /// matching setter writes its value into both channels of Meter.
        /// </summary>
        bool sdEnabled_LR = false;
        int sdThreshold_LR;
        int sdDelay_LR;


        #endregion


        #region Meter Title Properties and Functions
        string meterTitle;
   

        #endregion
        #endregion
        #region Commands
        public ICommand cmdSave { get; set; }
        public ICommand cmdCancel { get; set; }
        public ICommand cmdPrevious { get; set; }
        public ICommand cmdNext { get; set; }
        public ICommand cmdNP_Threshold { get; set; }
        public ICommand cmdNP_Delay { get; set; }
        #endregion

        #region Public Properties
        public string MeterTitle { get { return meterTitle; } set { meterTitle = value; RaisePropertyChanged("MeterTitle"); } }

        int meterTitleIndex;
        /// <summary>
        /// Setting the index also sets a one-based title: index 0 gives "Meter 1" and index 3 gives
        /// "Meter 4".
        /// </summary>
        public int MeterTitleIndex
        {
            get { return meterTitleIndex; }
            set
            {
                meterTitleIndex = value;
             
                MeterTitle = "Meter " + (MeterTitleIndex + 1).ToString();
                RaisePropertyChanged("MeterTitleIndex");
            }
        }

        public Meter Meter
        {
            get { return _meter; }
            set { _meter = value; RaisePropertyChanged("Meter"); }
        }

        public Source Source
        {
            get { return _source; }
            set { _source = value; RaisePropertyChanged("Source"); }
        }

        /// <summary>
        /// These setters write both the left and right members of Meter, so Meter must be non-null
        /// when they are set. UpdateSD_LRParams sets them only after checking that.
        /// </summary>
        public bool SDEnabled_LR { get { return sdEnabled_LR; } set { sdEnabled_LR = value; RaisePropertyChanged("SDEnabled_LR"); Meter.SDEnabled_Left = SDEnabled_LR; Meter.SDEnabled_Right = SDEnabled_LR; }  }
        public int SDThreshold_LR { get { return sdThreshold_LR; } set { sdThreshold_LR = value; RaisePropertyChanged("SDThreshold_LR"); Meter.SDThreshold_Left = SDThreshold_LR; Meter.SDThreshold_Right = SDThreshold_LR; } }
        public int SDDelay_LR { get { return sdDelay_LR; } set { sdDelay_LR = value; RaisePropertyChanged("SDDelay_LR"); Meter.SDDelay_Left = SDDelay_LR; Meter.SDDelay_Right = SDDelay_LR; }  }

        #endregion


        #region Constuctor

        public Setup_MeterViewModel()
        {
            _id = 0;
           
           
          

            // The index setter on the next line replaces this placeholder with "Meter 1".
            MeterTitle = "Meter";
            MeterTitleIndex = 0;
            LoadServices();
            LoadCommands();
            // LoadServices must run before LoadModels, because LoadModels uses meterRepository,
            // which LoadServices creates.
            LoadModels();

         



          
        }
        #endregion

        #region Private Methods

        private void LoadServices()
        {
            Messenger = new Messenger();
            Messenger.Default.Register<SetupMeterSelectedMeterMessage>(this, OnMeterReceived);
         
            // Every NumberPickerApplyMessage on the default messenger reaches
            // OnNumberPickerApplyReceived, whichever view opened the picker. Only the Parameter
            // text decides what changes.
            Messenger.Default.Register<NumberPickerApplyMessage>(this, OnNumberPickerApplyReceived);

            dialogService_NumberPicker = new DialogService_NumberPicker();

            meterRepository = new MeterRepository();
        }
        private void LoadCommands()
        {
            cmdSave = new CustomCommand(this.SaveMeter, this.CanSaveMeter);
            cmdCancel = new CustomCommand(this.Cancel, this.CanCancel);

            cmdPrevious = new CustomCommand(this.GoToPrevious, this.CanGoToPrevious);
            cmdNext = new CustomCommand(this.GoToNext, this.CanGoToNext);
            cmdNP_Threshold = new CustomCommand(this.ShowNumberPicker_Threshold, this.CanShowNumberPicker_Threshold);
            cmdNP_Delay = new CustomCommand(this.ShowNumberPicker_Delay, this.CanShowNumberPicker_Delay);
        }

        private void LoadModels()
        {
            // _meter is still null at construction, so this loads the meter list for the
            // configured number of sources. Meter itself stays null until a message or navigation
            // selects one.
            if (_meter == null)
            {
                IAppConfigService appConfigService = SimpleIoc.Default.GetInstance<IAppConfigService>();
                var numSources = appConfigService.GetNumberOfSources();
            
                _meters = meterRepository.GetMeters(numSources);
            }
        }

        private bool CanGoToPrevious(object obj)
        {
            if (meterTitleIndex == 0) return false;
            return true;

        }
        private void GoToPrevious(object obj)
        {
            // The title changes first. Meter and Source are replaced only when their collection is
            // present and long enough; otherwise the earlier selection stays while the title moves
            // on.
            MeterTitleIndex -= 1;

            if (_meters != null)
            {
                if (_meters.Count > meterTitleIndex)
                    Meter = _meters[meterTitleIndex];

            }
            if (_sources != null)
            {
                if (_sources.Count > meterTitleIndex)
                    Source = _sources[meterTitleIndex];

            }

            // Refreshes the combined fields from the new meter. Unless the source is dual mono
            // left or right, this also writes the meter's left values into its right channel.
            UpdateSD_LRParams();
        }
        private bool CanGoToNext(object obj)
        {
            // Next is disabled at the last source: with 4 sources it stops at index 3, shown as
            // "Meter 4".
            if (meterTitleIndex == numSources - 1) return false;
            return true;
        }



        private void GoToNext(object obj)
        {
            MeterTitleIndex += 1;

            if (_meters != null)
            {
                if (_meters.Count > meterTitleIndex)
                    Meter = _meters[meterTitleIndex];

            }
            if (_sources != null)
            {
                if (_sources.Count > meterTitleIndex)
                    Source = _sources[meterTitleIndex];

            }

            UpdateSD_LRParams();
        }


        private bool CanShowNumberPicker_Threshold(object obj)
        {
            return true;
        }

        private void ShowNumberPicker_Threshold(object obj)
        {
            NumberPickerMessage numberPickerMessage;

            // Control.MousePosition is the cursor in screen coordinates, and the picker is placed
            // 20 to the right of it and 150 above it.
            var p = System.Windows.Forms.Control.MousePosition;
            dialogService_NumberPicker.Init_NumberPicker(p.X + 20, p.Y - 150);

            // A "Right" command parameter edits the right channel; null or any other parameter
            // edits the left. The range is -100 to 0 dB with steps of 5 and 1, starting from the
            // current channel value.
            if (obj == null) numberPickerMessage = new NumberPickerMessage("", "Threshold", "dB", -100, 0, 5, 1, Meter.SDThreshold_Left);
            else if (obj.ToString()=="Right") numberPickerMessage = new NumberPickerMessage("", "Threshold_Right", "dB", -100, 0, 5, 1, Meter.SDThreshold_Right);
            else numberPickerMessage = new NumberPickerMessage("", "Threshold", "dB", -100, 0, 5, 1, Meter.SDThreshold_Left);
            
            // The request goes out after Init_NumberPicker and before ShowDialog_NumberPicker, so
            // a picker view model registered by then receives it before the dialog shows.
            Messenger.Default.Send<NumberPickerMessage>(numberPickerMessage);
            dialogService_NumberPicker.ShowDialog_NumberPicker();

        }

        private bool CanShowNumberPicker_Delay(object obj)
        {
            return true;
        }

        private void ShowNumberPicker_Delay(object obj)
        {
            NumberPickerMessage numberPickerMessage;

            var p = System.Windows.Forms.Control.MousePosition;
            dialogService_NumberPicker.Init_NumberPicker(p.X + 20, p.Y - 150);

            // Follows the threshold picker's pattern with 0 to 600 seconds, steps of 10 and 1, and
            // "Delay_Right" for the right channel.
            if (obj == null) numberPickerMessage = new NumberPickerMessage("", "Delay", "Seconds", 0, 600, 10, 1, Meter.SDDelay_Left);
            else if (obj.ToString() == "Right") numberPickerMessage = new NumberPickerMessage("", "Delay_Right", "Seconds", 0, 600, 10, 1, Meter.SDDelay_Right);
            else numberPickerMessage = new NumberPickerMessage("", "Delay", "Seconds", 0, 600, 10, 1, Meter.SDDelay_Left);

            Messenger.Default.Send<NumberPickerMessage>(numberPickerMessage);
            dialogService_NumberPicker.ShowDialog_NumberPicker();

        }

        private bool CanCancel(object obj)
        {
            return true;
        }
        private void Cancel(object obj)
        {

            // Cancel also sends the working collection, which may already hold picker edits; only
            // the flag differs from SaveMeter.
            updateMetersMessage = new UpdateMetersMessage(_meters, false);

            Messenger.Default.Send<UpdateMetersMessage>(updateMetersMessage);
        }

        private bool CanSaveMeter(object obj)
        {
            return true;
        }

        private void SaveMeter(object obj)
        {
            updateMetersMessage = new UpdateMetersMessage(_meters, true);

            Messenger.Default.Send<UpdateMetersMessage>(updateMetersMessage);
        }

     
        #endregion

        #region update left right parameters
        private void UpdateSD_LRParams()
        {
            // For dual mono left or right sources the combined fields are left alone, so the two
            // channels keep separate values. Otherwise the left values go into the combined
            // fields, whose setters write them into both channels: a left threshold of -40 and a
            // right of -30 both become -40.
            if ((Source != null) && ((Source.DualMonoMode == DUAL_MONO_MODE.DUAL_MONO_LEFT) || (Source.DualMonoMode == DUAL_MONO_MODE.DUAL_MONO_RIGHT))) return;
            if ((Meter != null) && (Source != null))
            {


                SDEnabled_LR = Meter.SDEnabled_Left;

                SDThreshold_LR = Meter.SDThreshold_Left;
                SDDelay_LR = Meter.SDDelay_Left;
                
                
            }
        }
        #endregion

        #region Messaging Functions


        private void OnMeterReceived(SetupMeterSelectedMeterMessage obj)
        {
            _meters = obj.Meters;
            _sources = obj.Sources;
            MeterTitleIndex = obj.Index;
            IAppConfigService appConfigService = SimpleIoc.Default.GetInstance<IAppConfigService>();
            // The source count is read again on each message and sets the limit for Next.
            numSources = appConfigService.GetNumberOfSources();

            if (_meters != null)
            {
                // Work continues on the collection from GetMetersCopy. Save and Cancel send this
                // collection, not the one in the message.
                _meters = meterRepository.GetMetersCopy(_meters, false);
              
                if (_meters.Count > meterTitleIndex)
                    Meter = _meters[meterTitleIndex];
            }

            if (_sources != null)
            {
                _sources = obj.Sources;
                if (_sources.Count > meterTitleIndex)
                    Source = _sources[meterTitleIndex];
            }

            UpdateSD_LRParams();
        }

        private void OnNumberPickerApplyReceived(NumberPickerApplyMessage obj)
        {

            // A Parameter text not listed changes nothing, but the handler still raises Meter,
            // refreshes and closes the dialog. After a left-channel apply on a source that is not
            // dual mono, UpdateSD_LRParams copies the new left value into the right channel too.
            if (obj.Parameter == "Threshold") Meter.SDThreshold_Left = obj.Value;
            else if (obj.Parameter == "Delay") Meter.SDDelay_Left = obj.Value;
            else if (obj.Parameter == "Threshold_Right") Meter.SDThreshold_Right = obj.Value;
            else if (obj.Parameter == "Delay_Right") Meter.SDDelay_Right = obj.Value;
            // The dual mono controls show Meter's own members, which do not notify.
            RaisePropertyChanged("Meter");

            UpdateSD_LRParams();
            // The dialog closes only after the value is stored and the combined fields are
            // refreshed.
            dialogService_NumberPicker.CloseDialog_NumberPicker();
        }


        #endregion


        #region Property Changed Functions and event handler




        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }
}
