/*
 * Edits one bin at a time out of a set of bins passed in by another view. A
 * SetupBinSelectedBinMessage supplies the bin collection and a start index, and OnBinReceived
 * keeps the collection returned by the repository's GetBinsCopy and selects the bin at that index.
 * Previous and Next step BinTitleIndex, which rebuilds the title and selects the matching bin.
 * Browse sets the current bin's folder, Save sends the working collection in an UpdateBinsMessage,
 * and Cancel sends a CancelBinSetupMessage. Until a message arrives, Bin is the logger bin with id
 * 0 loaded from the repository.
 */
using DAL;
using static EW.Enums;
using EW_Server.Commands;
using EW_Server.IOC;
using EW_Server.Messages;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.WindowsAPICodePack.Dialogs;
using Model;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace EW_Server.ViewModels
{
    class Setup_BinViewModel: INotifyPropertyChanged
    {
        #region Local Properties
        int _id { get; set; }

        BIN_TYPE _type { get; set; }

        Bin _bin { get; set; }

        IBinRepository binRepository;

        CancelBinSetupMessage cancelBinSetupMessage;
        UpdateBinsMessage updateBinsMessage;

        private Messenger Messenger;

        ObservableCollection<Bin> _bins { get; set; }

        #region Bin Title Properties and Functions
        string binTitle;
        public string BinTitle { get { return binTitle; } set { binTitle = value; RaisePropertyChanged("BinTitle"); } }

        int binTitleIndex;
        /// <summary>
        /// Maps the flat index to a typed title. Indexes 0–3 give Logger Bin 1–4, 4–7 give Remote
        /// Bin 1–4, and 8 and above give Archive Bin index-7. For example, 5 gives "Remote Bin 2"
        /// and 9 gives "Archive Bin 2".
        /// </summary>
        public int BinTitleIndex { get { return binTitleIndex; } set { binTitleIndex = value;
                if (binTitleIndex < 4) BinTitle = "Logger Bin " + (binTitleIndex + 1).ToString();
                else if (binTitleIndex < 8) BinTitle = "Remote Bin " + ((binTitleIndex-4) + 1).ToString();
                else BinTitle = "Archive Bin " + ((binTitleIndex - 8) + 1).ToString();
                RaisePropertyChanged("BinTitleIndex"); } }
        #endregion

        #endregion

        #region Commands
        public ICommand cmdSave { get; set; }
        public ICommand cmdCancel { get; set; }
        public RelayCommand cmdBrowse { get; set; }
        public ICommand cmdPrevious { get; set; }
        public ICommand cmdNext { get; set; }
        #endregion

        #region Public Properties

   
        public Bin Bin
        {
            get { return _bin; }
            set { _bin = value; RaisePropertyChanged("Bin"); }
        }
      
        #endregion

        #region Constuctor

        public Setup_BinViewModel()
        {
            _id = 0;
            _type = BIN_TYPE.Logger;

            BinTitle = "Logger Bin 1";
            BinTitleIndex = 0;
            
            LoadServices();
            LoadCommands();
            LoadModels();

          
        }
        #endregion

        #region Private Methods

        private void LoadServices()
        {
            Messenger = new Messenger();
            Messenger.Default.Register<SetupBinSelectedBinMessage>(this, OnBinReceived);
            binRepository = new BinRepository();
            cancelBinSetupMessage = new CancelBinSetupMessage(true);
        }

        private void LoadCommands()
        {
            cmdSave = new CustomCommand(this.SaveBin, this.CanSaveBin);
            cmdCancel = new CustomCommand(this.Cancel, this.CanCancel);
            cmdBrowse = new RelayCommand(() => this.ShowBrowseFolderDialog());
            cmdPrevious = new CustomCommand(this.GoToPrevious, this.CanGoToPrevious);
            cmdNext = new CustomCommand(this.GoToNext, this.CanGoToNext);
        }

        private void LoadModels()
        {

            if (_bin == null)
            {
                IBinRepository binRepository = new BinRepository();
                // With _id 0 and BIN_TYPE.Logger set by the constructor, this loads the first
                // logger bin so the view has a bin to show before any message arrives.
                _bin = binRepository.GetBinBy_ID_Type(_id, _type);
            }
        }

        private bool CanGoToPrevious(object obj)
        {
            if (binTitleIndex == 0) return false;
            return true;
        }
        private void GoToPrevious(object obj)
        {
            // BinTitleIndex changes first, which updates the title, and the selected bin follows
            // only if a collection has been received. _bins is indexed directly, so it must hold
            // an entry at every reachable index.
            BinTitleIndex -= 1;

            if (_bins != null)
            {
                Bin = _bins[binTitleIndex];
            }
        }
        private bool CanGoToNext(object obj)
        {
            // Previous is disabled at index 0 and Next at index 7, so the buttons move only across
            // the eight logger and remote bins. An archive index is reached only through a
            // received message.
            if (binTitleIndex == 7) return false;
            return true;
        }
        private void GoToNext(object obj)
        {
            BinTitleIndex += 1;

            if (_bins != null)
            {
                Bin = _bins[binTitleIndex];
            }
        }
        private bool CanCancel(object obj)
        {
            return true;
        }
        private void Cancel(object obj)
        {
            // Sends the same CancelBinSetupMessage instance built in LoadServices every time.
            Messenger.Default.Send<CancelBinSetupMessage>(cancelBinSetupMessage);
        }
        private bool CanShowBrowse(object obj)
        {
            return true;
        }

        private void ShowBrowseFolderDialog()
        {
            // The folder picker opens at the current bin's location. On OK it writes the chosen
            // path straight into Bin.Location; otherwise the location is unchanged.
            CommonOpenFileDialog cofd = new CommonOpenFileDialog();
            cofd.InitialDirectory = Bin.Location;
            cofd.IsFolderPicker = true;
            cofd.Title = "Select Logger Bin Location";

            if (cofd.ShowDialog() == CommonFileDialogResult.Ok)
            {
                Bin.Location = cofd.FileName;
            }
        }

        private bool CanSaveBin(object obj)
        {
            return true;
        }

        private void SaveBin(object obj)
        {
            // Sends the whole working collection, including edits to bins other than the one
            // shown. Before any SetupBinSelectedBinMessage arrives, _bins is null and that null is
            // sent.
            updateBinsMessage = new UpdateBinsMessage(_bins);
    
            Messenger.Default.Send<UpdateBinsMessage>(updateBinsMessage);
        }

        

        #endregion

        #region Messaging functions
        private void OnBinReceived(SetupBinSelectedBinMessage obj)
        {
            _bins = obj.Bins;
            // The index is set before the collection is checked, so the title updates even when
            // the message carries no bins. With a null collection, Bin keeps its earlier value.
            BinTitleIndex = obj.Index;
            if (_bins != null)
            {
                // From here on, edits go to the collection returned by GetBinsCopy rather than the
                // one in the message, and SaveBin sends that collection.
                _bins = binRepository.GetBinsCopy(_bins);
                Bin = _bins[binTitleIndex];
            }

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
