/*
 * Backs the window that edits the remote event assignments of one GPIO device. The constructor
 * wires the commands and registers for the window-opened message. That message supplies
 * GPIODevice, the device's stored events and the labels for its type. The view's code-behind
 * pushes selections in through NewRemoteEventsFromView, which decides whether DeleteCommand can
 * run. Closing with "true" rewrites EventReceived for WHEATNET_IP devices, saves the events and
 * hands the saved ones to the rack service; closing either way broadcasts the list and a saved
 * flag.
 */
using static EW.Enums;
using static EW.Errors;
using EW_Server.Messages.GPIOMessages;
using EW_Server.Services;
using EW_Server.Services.SourceServices;
using DAL;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Model;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;


namespace EW_Server.ViewModels.GPIOViewModels
{
  public class RemoteEventAssignmentsViewModel : ViewModelBase
  {
    private SourceParameterService sourceParameterService;
    private ObservableCollection<RemoteEvent> remoteEvents;
    /// <summary>
    /// Starts as an empty collection rather than null, so CanDeleteSelectedRemoteEvents can read
    /// Count before the view supplies a selection.
    /// </summary>
    private ObservableCollection<RemoteEvent> selectedRemoteEvents = new ObservableCollection<RemoteEvent>();
    private RemoteEvent selectedRemoteEvent = new RemoteEvent();
    private ObservableCollection<Source> sources_AllAvailable;
    private Source selectedSource;
    /// <summary>
    /// Set only in OnCustomMessage_WindowOpened. AddRemoteEvent returns early while it is still
    /// null.
    /// </summary>
    private GPIO GPIODevice;


    
    /// <summary>
    /// LoadCommands must run before anything calls DeleteCommand.RaiseCanExecuteChanged.
    /// LoadServices creates sourceParameterService, which LoadModels needs.
    /// </summary>
    public RemoteEventAssignmentsViewModel()
    {
      LoadCommands();
      LoadServices();
      LoadModels();
    }




    #region ICOMMANDs
    public RelayCommand AddCommand { get; private set; }
    public RelayCommand<string> CloseCommand { get; private set; }
    public RelayCommand DeleteCommand { get; private set; }
    #endregion ICOMMANDs




    #region Models

    /// <summary>
    /// Options built by SourceParameterService from the REMOTE_EVENT_ACTION enum.
    /// </summary>
    public ObservableCollection<Option> RemoteEventAction { get; set; }
    public ObservableCollection<string> RemoteEvent_AvailableEvents { get; set; }
    /// <summary>
    /// This setter raises no change notice, and neither does the one for
    /// RemoteEvent_AvailableEvents. Both are raised by hand at the end of
    /// OnCustomMessage_WindowOpened.
    /// </summary>
    public string Subtitle { get; set; }
    public ObservableCollection<RemoteEvent> RemoteEvents
    {
      get { return remoteEvents; }
      set
      {
        remoteEvents = value;
        RaisePropertyChanged(() => RemoteEvents);
      }
    }
    /// <summary>
    /// Only replacing the collection re-checks DeleteCommand. Changes made inside the existing
    /// collection do not.
    /// </summary>
    public ObservableCollection<RemoteEvent> SelectedRemoteEvents
    {
      get { return selectedRemoteEvents; }
      set
      {
        selectedRemoteEvents = value;
        RaisePropertyChanged(() => SelectedRemoteEvents);
        DeleteCommand.RaiseCanExecuteChanged();
      }
    }
    public RemoteEvent SelectedRemoteEvent
    {
      get { return selectedRemoteEvent; }
      set
      {
        selectedRemoteEvent = value;
        RaisePropertyChanged(() => SelectedRemoteEvent);
        DeleteCommand.RaiseCanExecuteChanged();
      }
    }
    public ObservableCollection<Source> Sources_AllAvailable
    {
      get { return sources_AllAvailable; }
      set
      {
        sources_AllAvailable = value;
        RaisePropertyChanged(() => Sources_AllAvailable);
      }
    }
    public Source SelectedSource
    {
      get { return selectedSource; }
      set
      {
        selectedSource = value;
        RaisePropertyChanged(() => SelectedSource);
      }
    }




    #endregion Models




    #region Region - ViewModel Method Definitions (Private)
    private void LoadCommands()
    {


      // GPIODevice is captured by reference through the view model, so the command uses the device
      // set by the window-opened message.
      AddCommand = new RelayCommand(() => AddRemoteEvent(GPIODevice));
      CloseCommand = new RelayCommand<string>((string save) => CloseRemoteEvent(save));
      DeleteCommand = new RelayCommand(() => DeleteSelectedRemoteEvents(SelectedRemoteEvents), () => CanDeleteSelectedRemoteEvents());
    }
    private void LoadServices()
    {
      sourceParameterService = new SourceParameterService();

      //Subcribe this viewmodel to the parent viewmodel
      Messenger.Default.Register<RemoteEventAssignmentsWindowOpenedMessage>(this, OnCustomMessage_WindowOpened);
    }
    private void LoadModels()
    {

      RemoteEventAction = sourceParameterService.GetOptionParameters<REMOTE_EVENT_ACTION>();
      RemoteEvents = new ObservableCollection<RemoteEvent>();
      RemoteEvent_AvailableEvents = new ObservableCollection<string>();

      //Remote Events
      for (int i = 0; i < 128; i++)
      {
        // Placeholder labels "1" to "128". They are replaced once the window-opened message
        // arrives.
        RemoteEvent_AvailableEvents.Add((i + 1).ToString());
      }

    }





    private void AddRemoteEvent(GPIO gpioDevice)
    {
      if (gpioDevice == null) return;

      // The list receives a copy of a copy of the event built from gpioDevice, not the built
      // object itself.
      RemoteEvent remoteEvent = new RemoteEvent(gpioDevice);
      RemoteEvent defaultRemoteEvent = new RemoteEvent(remoteEvent);
      RemoteEvents.Add(new RemoteEvent(defaultRemoteEvent));

    }
    private bool CanDeleteSelectedRemoteEvents()
    {
      if (SelectedRemoteEvents.Count > 0) return true;
      else return false;
    }
    private void DeleteSelectedRemoteEvents(ObservableCollection<RemoteEvent> selectedRemoteEvents)
    {
      //Make sure the user meant to do this
      var messageText = "Are you sure you want to delete " + selectedRemoteEvents.Count + " Remote Event Assignments?";
      // Singular wording when exactly one event is selected. DeleteCommand cannot run with zero
      // selected.
      if (selectedRemoteEvents.Count == 1) messageText = "Are you sure you want to delete " + selectedRemoteEvents.Count + " Remote Event Assignment?";
      MessageBoxResult result = System.Windows.MessageBox.Show(messageText, "Are You Sure?", MessageBoxButton.YesNo, MessageBoxImage.Question);

      //If they clicked no, break
      if (result == MessageBoxResult.No) return;

      // After the delete, RemoteEvents is reloaded from the database for GPIODevice, so unsaved
      // edits in the list are dropped.
      IGPIORepository repository = new GPIORepository();

      //Delete from the database
      ERROR error = repository.DeleteRemoteEvents(selectedRemoteEvents);

      //Refresh the from the local and repository
      RemoteEvents = repository.GetRemoteEventsByGPIODeviceID(GPIODevice.ID);
    }
    private void CloseRemoteEvent(string save)
    {
      bool updatedSucessfully = false;

      // Any value other than exactly "true" skips saving, but the update message is still sent.
      if (save == "true")
      {
        // Only WHEATNET_IP is rewritten here. NORROTEC events are saved with their EventReceived
        // and GPIOType untouched.
        if (GPIODevice.GPIOType == GPIO_TYPE.WHEATNET_IP)
        {
          int result;
          foreach (var remote in RemoteEvents)
          {
            // SLIO is zero-based and EventReceived is one-based: SLIO "4" gives "SLIOEVENT:5". An
            // SLIO that does not parse keeps its old EventReceived but still gets the device type.
            bool success = Int32.TryParse(remote.SLIO, out result);
            if (success) remote.EventReceived = "SLIOEVENT:" + (result + 1);
            remote.GPIOType = GPIODevice.GPIOType;
          }
        }

        //If they chose save, actually save the RemoteEvent to the database and local rack
        updatedSucessfully = true;

        IGPIORepository repository = new GPIORepository();

        // The saved events returned by the repository, not RemoteEvents itself, go to the rack
        // service.
        var remoteEvents = repository.SaveRemoteEvents(RemoteEvents, GPIODevice.ID);

        //Adds/Updates remote events to local rack
        var RackServices = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<EW_Server.IOC.IRackService>();
        RackServices.SetRemoteEvents(remoteEvents);
      }
      

      //Change the subscription over to GPIO_ModelView
      UpdateRemoteEventAssignmentMessage message = new UpdateRemoteEventAssignmentMessage(RemoteEvents, updatedSucessfully);
      // Sent on both save and cancel. The flag says whether the events were persisted.
      Messenger.Default.Send(message);
    }

    //Called from view code behind
    public void NewRemoteEventsFromView(ObservableCollection<RemoteEvent> selectedRemoteEvents)
    {
      SelectedRemoteEvents = selectedRemoteEvents;
    }




    private void OnCustomMessage_WindowOpened(RemoteEventAssignmentsWindowOpenedMessage obj)
    {

      SourceService sourceService = new SourceService();
      Sources_AllAvailable = sourceService.GetAllActiveSources();


      GPIODevice = obj.GPIODevice;
      Subtitle = obj.GPIODevice.Name;

      //Get any remote events from the database
      IGPIORepository gpioRepository = new GPIORepository();
      // Replaces any list from an earlier opening with this device's stored events.
      RemoteEvents = gpioRepository.GetRemoteEventsByGPIODeviceID(obj.GPIODevice.ID);


      //Remote Events
      RemoteEvent_AvailableEvents = new ObservableCollection<string>();
      // WheatNet gets 128 "SLIO n" labels and Norrotec gets 16 "Opto n" inputs. Other types get an
      // empty list.
      if(GPIODevice.GPIOType == GPIO_TYPE.WHEATNET_IP)
      {
        for (int i = 0; i < 128; i++)
        {
          RemoteEvent_AvailableEvents.Add("SLIO " + (i + 1));
        }
      }
      else if (GPIODevice.GPIOType == GPIO_TYPE.NORROTEC)
      {
        for (int i = 0; i < 16; i++)
        {
          RemoteEvent_AvailableEvents.Add("Opto " + (i + 1));
        }
      }
      // Both properties have plain setters, so their notices are raised here after assignment.
      RaisePropertyChanged(() => Subtitle);
      RaisePropertyChanged(() => RemoteEvent_AvailableEvents);

    }






    #endregion


  }
}
