/*
 * Adds or edits one message recipient and the sources it is linked to. Active sources are wrapped
 * in Source_Selected items, checked where their ID appears in the recipient's SourceIDs. An
 * EditMessageRecipientMessage switches the instance into edit mode, takes that recipient, changes
 * the titles, and rebuilds the checkmarks. Save rebuilds SourceIDs from the checked items and
 * writes through the repository's add or edit call. It then sends a CloseWindowMessage named
 * "Setup_MessagingAddRecipientsAdd", which Setup_MessagingRecipientsViewModel uses to reload its
 * list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DAL;
using EW;
using static EW.Enums;
using EW_Server.Messages;
using EW_Server.Messages.MessagingMessages;
using EW_Server.Models.SourceModels;
using EW_Server.Services.SourceServices;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Model;

namespace EW_Server.ViewModels.Setup_Email
{
    public class Setup_MessagingRecipientAddViewModel:ViewModelBase
    {
        #region CTORS

        public Setup_MessagingRecipientAddViewModel()
        {
            // LoadModels must precede LoadSources_Selected, which enumerates
            // SelectedMessageRecipient.SourceIDs and needs a recipient to be set.
            LoadCommands();
            LoadServices();
            LoadModels();
            LoadSources_Selected();
            
        }
        #endregion

        #region COMMANDS
        #region PROPERTIES (Commands)
        public RelayCommand Save { get; private set; }
        #endregion

        private void LoadCommands()
        {
            Save = new RelayCommand(() => AddMessageRecipient());
            AddSaveButtonTitle = "Add";      
        }

        #endregion

        #region SERVICES
        #endregion
        private void LoadServices()
        {

            // Registered during construction, so an edit message only reaches this instance after
            // it exists; until then it works in add mode.
            Messenger.Default.Register<EditMessageRecipientMessage>(this, (obj) => OnCustomMessage_EditRecipient(obj));
           
        }

        #region MODELS

        void LoadModels()
        {

            SelectedMessageRecipient = new MessageRecipient();
             
        }

        private void LoadSources_Selected()
        {

            SourceService _sourceService = new SourceService();
            // A new collection is built on every call, replacing earlier checkmarks. A source is
            // checked when its SourceID appears in SourceIDs: SourceIDs [2, 5] with sources 1, 2
            // and 3 checks only source 2. A duplicate ID in the list changes nothing.
            ObservableCollection<Source> souces = _sourceService.GetAllActiveSources();

            Sources_Selected = new ObservableCollection<Source_Selected>();
            foreach (Source s in souces)
            {

                Source_Selected src = new Source_Selected();
                src.Source = s;
                src.Selected = false;

                //Select the added sources
                foreach(int i in SelectedMessageRecipient.SourceIDs)
                {
                    if (i == src.Source.SourceID)
                        src.Selected = true;
                }
                Sources_Selected.Add(src);
            }

        }


        #endregion
        #region PROPERTIES (Model)

        private ObservableCollection<Source_Selected> sources_selected = new ObservableCollection<Source_Selected>();

        public ObservableCollection<Source_Selected> Sources_Selected
        {
            get { return sources_selected; }
            set
            {
                sources_selected = value;

                RaisePropertyChanged(() => Sources_Selected);
            }
        }

        private List<Source> sourcesSelected = new List<Source>();


        private string addSaveButtonTitle = "Add";
        public string AddSaveButtonTitle
        {
            get { return addSaveButtonTitle; }
            set
            {
                addSaveButtonTitle = value;
                RaisePropertyChanged(() => AddSaveButtonTitle);
            }
        }

        private string addSaveViewTitle = "Add Message Recipient";
        public string AddSaveViewTitle
        {
            get { return addSaveViewTitle; }
            set
            {
                addSaveViewTitle = value;
                RaisePropertyChanged(() => AddSaveViewTitle);
            }
        }




        private MessageRecipient selectedMessageRecipient;
        public MessageRecipient SelectedMessageRecipient
        {
            get { return selectedMessageRecipient; }
            set
            {
                selectedMessageRecipient = value;

                RaisePropertyChanged(() => SelectedMessageRecipient);
            }
        }


        #endregion



        #region METHODS
        private void AddMessageRecipient()
        {

            // A fresh list replaces the old one, so unchecked sources are removed. Only IDs of
            // listed active sources are kept, in list order; IDs of sources not returned as active
            // are not carried over.
            SelectedMessageRecipient.SourceIDs = new List<int>();
            foreach (var s_Selected in Sources_Selected)
            {
                if(s_Selected.Selected)
                SelectedMessageRecipient.SourceIDs.Add(s_Selected.Source.SourceID);
            }

            IMessagingRepository _messagingRepository = new MessagingRepository();
            // Edit mode calls EditMessageRecipient on the object received in the message;
            // otherwise the new recipient is added.
            if (IsInEditMode)
                _messagingRepository.EditMessageRecipient(SelectedMessageRecipient);
            else
            _messagingRepository.AddMessageRecipient(SelectedMessageRecipient);

            // This name must match the string checked in
            // Setup_MessagingRecipientsViewModel.OnCustomMessage_CloseWindow, which reloads the
            // list and passes it to the rack service.
            CloseWindowMessage msg = new CloseWindowMessage("Setup_MessagingAddRecipientsAdd");
            Messenger.Default.Send(msg);
           
        }

        #endregion
        #region EVENTS
        /// <summary>
        /// Starts false for add mode; only the edit message sets it, and nothing in this class sets
        /// it back.
        /// </summary>
        bool IsInEditMode = false;
        void OnCustomMessage_EditRecipient(EditMessageRecipientMessage obj)
        {
            IsInEditMode = true;
            // The bound view edits this same object, and Save later replaces its SourceIDs.
            SelectedMessageRecipient = obj.MessageRecipient;

            AddSaveButtonTitle = "Save";

            AddSaveViewTitle = "Edit Message Recipient";
            // Rebuilt so the checkmarks reflect the edited recipient's SourceIDs instead of the
            // blank recipient created at construction.
            LoadSources_Selected();

        }
        #endregion

    }
}
