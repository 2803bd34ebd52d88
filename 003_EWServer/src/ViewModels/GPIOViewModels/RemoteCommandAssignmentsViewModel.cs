/*
 * Backs the window that edits the remote command assignments of one GPIO device. The constructor
 * wires the commands, registers for the window-opened message and fills placeholder lists. The
 * real state arrives in OnCustomMessage_WindowOpened, which sets GPIODevice, loads that device's
 * stored commands and builds the label list for its type. Add, delete and test act on
 * RemoteCommands and on the selection that the view's code-behind pushes in through
 * NewRemoteCommandsFromView. Closing can rewrite CommandToSend, save the list and hand it to the
 * rack service; either way it then broadcasts the list and a saved flag.
 */
using static EW.Enums;
using static EW.Errors;
using EW_Server.Messages.GPIOMessages;
using EW_Server.Services;
using EW_Server.Services.GPIO_Services;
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
using NetworkClientLib.Messages;


namespace EW_Server.ViewModels.GPIOViewModels
{
  public class RemoteCommandAssignmentsViewModel : ViewModelBase
  {
    private SourceParameterService sourceParameterService;
    private ObservableCollection<RemoteCommand> remoteCommands;
    /// <summary>
    /// Starts as an empty collection rather than null, so CanDeleteSelectedRemoteCommands and
    /// CanSendTest can read Count before the view supplies a selection.
    /// </summary>
    private ObservableCollection<RemoteCommand> selectedRemoteCommands = new ObservableCollection<RemoteCommand>();
    private RemoteCommand selectedRemoteCommand = new RemoteCommand();
    private ObservableCollection<Source> sources_AllAvailable;
    private Source selectedSource;
    /// <summary>
    /// Set only in OnCustomMessage_WindowOpened. AddRemoteCommand returns early while it is still
    /// null.
    /// </summary>
    private GPIO GPIODevice;


    
    /// <summary>
    /// LoadCommands runs first so that DeleteCommand and SendTestCommand exist before the selection
    /// setters call RaiseCanExecuteChanged on them. LoadServices must come before LoadModels
    /// because it creates sourceParameterService, which LoadModels reads.
    /// </summary>
    public RemoteCommandAssignmentsViewModel()
    {
      LoadCommands();
      LoadServices();
      LoadModels();
    }




    #region ICOMMANDs
    public RelayCommand AddCommand { get; private set; }
    public RelayCommand<string> CloseCommand { get; private set; }
    public RelayCommand DeleteCommand { get; private set; }
    /// <summary>
    /// The argument is compared with "ON" and "OFF" in the send paths. For WHEATNET_IP any other
    /// value sends the bare command; for NORROTEC it sends a false relay value.
    /// </summary>
    public RelayCommand<string> SendTestCommand { get; private set; }
    #endregion ICOMMANDs




    #region Models

    /// <summary>
    /// Options built by SourceParameterService from the REMOTE_COMMAND_TRIGGER enum.
    /// </summary>
    public ObservableCollection<Option> RemoteCommandTrigger { get; set; }
    /// <summary>
    /// This setter and the Subtitle setter raise no change notice. OnCustomMessage_WindowOpened
    /// raises both by hand after assigning them.
    /// </summary>
    public ObservableCollection<string> RemoteCommand_AvailableCommands { get; set; }
    public string Subtitle { get; set; }
    public ObservableCollection<RemoteCommand> RemoteCommands
    {
      get { return remoteCommands; }
      set
      {
        remoteCommands = value;
        RaisePropertyChanged(() => RemoteCommands);
      }
    }
    /// <summary>
    /// Replacing the whole collection re-checks whether delete and test can run. Adding or removing
    /// items inside the existing collection does not trigger that re-check.
    /// </summary>
    public ObservableCollection<RemoteCommand> SelectedRemoteCommands
    {
      get { return selectedRemoteCommands; }
      set
      {
        selectedRemoteCommands = value;
        RaisePropertyChanged(() => SelectedRemoteCommands);
        DeleteCommand.RaiseCanExecuteChanged();
        SendTestCommand.RaiseCanExecuteChanged();
      }
    }
    public RemoteCommand SelectedRemoteCommand
    {
      get { return selectedRemoteCommand; }
      set
      {
        selectedRemoteCommand = value;
        RaisePropertyChanged(() => SelectedRemoteCommand);
        DeleteCommand.RaiseCanExecuteChanged();
        SendTestCommand.RaiseCanExecuteChanged();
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


      // GPIODevice is read when the command runs, not when the lambda is created. The command
      // therefore sees the device that the window-opened message sets later.
      AddCommand = new RelayCommand(() => AddRemoteCommand(GPIODevice));
      CloseCommand = new RelayCommand<string>((string save) => CloseRemoteCommand(save));
      DeleteCommand = new RelayCommand(() => DeleteSelectedRemoteCommands(SelectedRemoteCommands), () => CanDeleteSelectedRemoteCommands());
      SendTestCommand = new RelayCommand<string>((string status) => SendTest(status), (string status) => CanSendTest(status));
    }
    private void LoadServices()
    {
      sourceParameterService = new SourceParameterService();

      //Subcribe this viewmodel to the parent viewmodel
      Messenger.Default.Register<RemoteCommandAssignmentsWindowOpenedMessage>(this, OnCustomMessage_WindowOpened);
    }
    private void LoadModels()
    {

      RemoteCommandTrigger = sourceParameterService.GetOptionParameters<REMOTE_COMMAND_TRIGGER>();
      RemoteCommands = new ObservableCollection<RemoteCommand>();
      RemoteCommand_AvailableCommands = new ObservableCollection<string>();

      //Remote Commands
      for (int i = 0; i < 128; i++)
      {
        // Produces "1" through "128". OnCustomMessage_WindowOpened later replaces the whole
        // collection with labels for the device's type.
        RemoteCommand_AvailableCommands.Add((i + 1).ToString());
      }

    }





    private void AddRemoteCommand(GPIO gpioDevice)
    {
      if (gpioDevice == null) return;

      // Builds a command seeded from the device, then copies it twice through the copy
      // constructor. The list receives the second copy, not the object built from gpioDevice.
      RemoteCommand remoteCommand = new RemoteCommand(gpioDevice);
      RemoteCommand defaultRemoteCommand = new RemoteCommand(remoteCommand);
      RemoteCommands.Add(new RemoteCommand(defaultRemoteCommand));

    }
    private bool CanDeleteSelectedRemoteCommands()
    {
      if (SelectedRemoteCommands.Count > 0) return true;
      else return false;
    }
    private void DeleteSelectedRemoteCommands(ObservableCollection<RemoteCommand> selectedRemoteCommands)
    {
      //Make sure the user meant to do this
      var messageText = "Are you sure you want to delete " + selectedRemoteCommands.Count + " Remote Command Assignments?";
      // Singular wording when exactly one item is selected. Zero items cannot reach this point
      // through DeleteCommand, because its CanExecute requires a count above zero.
      if (selectedRemoteCommands.Count == 1) messageText = "Are you sure you want to delete " + selectedRemoteCommands.Count + " Remote Command Assignment?";
      MessageBoxResult result = System.Windows.MessageBox.Show(messageText, "Are You Sure?", MessageBoxButton.YesNo, MessageBoxImage.Question);

      //If they clicked no, break
      if (result == MessageBoxResult.No) return;

      // After the delete, RemoteCommands is reloaded from the database for GPIODevice. That reload
      // drops any unsaved additions or edits in the list.
      IGPIORepository repository = new GPIORepository();

      //Delete from the database
      ERROR error = repository.DeleteRemoteCommands(selectedRemoteCommands);

      //Refresh the from the local and repository
      RemoteCommands = repository.GetRemoteCommandsByGPIODeviceID(GPIODevice.ID);
    }
    private void CloseRemoteCommand(string save)
    {
      bool updatedSucessfully = false;

      // The view passes a string. Any value other than exactly "true" skips saving, but the update
      // message is still sent.
      if (save == "true")
      {
        // Only these two types derive CommandToSend from SLIO and have the device type stamped on
        // each entry before saving.
        if (GPIODevice.GPIOType == GPIO_TYPE.WHEATNET_IP || GPIODevice.GPIOType == GPIO_TYPE.NORROTEC)
        {
          foreach (var remote in RemoteCommands)
          {
            SetCommandToSend(remote);
            remote.GPIOType = GPIODevice.GPIOType;
          }
        }


        //If they chose save, actually save the RemoteCommand to the database and local rack
        updatedSucessfully = true;

        IGPIORepository repository = new GPIORepository();

        // The repository returns the saved commands. Those returned objects, not RemoteCommands
        // itself, are what the rack service receives.
        var gpiRemoteCommands = repository.SaveRemoteCommands(RemoteCommands, GPIODevice.ID);

        //Adds/Updates GPI remote commands to local rack
        var RackServices = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<EW_Server.IOC.IRackService>();
        RackServices.SetRemoteCommands(gpiRemoteCommands);
      }

      //Change the subscription over to GPIO_ModelView
      UpdateRemoteCommandAssignmentMessage message = new UpdateRemoteCommandAssignmentMessage(RemoteCommands, updatedSucessfully);
      // Sent on both save and cancel. The flag tells the receiver whether the list was persisted.
      Messenger.Default.Send(message);
    }

    //Called from view code behind
    public void NewRemoteCommandsFromView(ObservableCollection<RemoteCommand> selectedRemoteCommands)
    {
      SelectedRemoteCommands = selectedRemoteCommands;
    }
    private void SetCommandToSend(RemoteCommand remote)
    {
      int result;
      // For WheatNet and Norrotec, SLIO holds a zero-based index and CommandToSend is
      // one-based. For example, SLIO "0" becomes "SLIOEVENT:1". If SLIO does not parse, the
      // old CommandToSend is kept.
      bool success = Int32.TryParse(remote.SLIO, out result);
      if (success) remote.CommandToSend = "SLIOEVENT:" + (result + 1);
    }
    private bool CanSendTest(string status)
    {
      if (SelectedRemoteCommands.Count > 0) return true;
      else return false;
    }
    private void SendTest(string status)
    {

      // Only the first selected command is tested, with the relay it shows, saved or not. Its
      // device is looked up by ID_GPIO rather than taken from GPIODevice.
      if (SelectedRemoteCommands.Count < 1) return;
      GPIOService gpioService = new GPIOService();
      GPIO gpioDevice = gpioService.GetGPIDeviceByID(SelectedRemoteCommands[0].ID_GPIO);
      if (gpioDevice == null) return;
      SetCommandToSend(SelectedRemoteCommands[0]);

      //Wheatstone device
      if (gpioDevice.GPIOType == GPIO_TYPE.WHEATNET_IP)  SendTest_Wheatstone(gpioDevice, status);

      //Seavlevel device
      if (gpioDevice.GPIOType == GPIO_TYPE.NORROTEC) SendTest_Norrotec(gpioDevice, status);
    }
    private void SendTest_Wheatstone(GPIO gpioDevice, string status)
    {

      string tempCommandToSend = SelectedRemoteCommands[0].CommandToSend;
      // Example: CommandToSend "SLIOEVENT:3" with status "ON" gives "<SLIOEVENT:3|LVL:1>", and
      // with "OFF" gives "<SLIOEVENT:3|LVL:0>". Any other status sends "SLIOEVENT:3" unwrapped.
      if (status == "ON") tempCommandToSend = "<" + SelectedRemoteCommands[0].CommandToSend + "|LVL:1>";
      else if (status == "OFF") tempCommandToSend = "<" + SelectedRemoteCommands[0].CommandToSend + "|LVL:0>";

      // Delivery is left to whichever recipient is registered for NetworkClientSendMessage. The
      // message carries the text and the looked-up device.
      NetworkClientSendMessage message = new NetworkClientSendMessage(tempCommandToSend, gpioDevice);
      Messenger.Default.Send(message);
    }
    private void SendTest_Norrotec(GPIO gpioDevice, string status)
    {
      // Turns the one-based command back into a zero-based relay index: "SLIOEVENT:3" gives 3 - 1
      // = 2. uint.Parse needs a plain number after the prefix is removed.
      uint relayIndexToSend = uint.Parse(SelectedRemoteCommands[0].CommandToSend.Replace("SLIOEVENT:", "")) -1;
      bool value = false;
      // Only exactly "ON" sets the relay value to true. Every other status sends false.
      if (status == "ON") value = true;

      // The relay is addressed by the looked-up device's hDevice handle, not by IP or port.
      SeaIO_SendRelayMessage message = new SeaIO_SendRelayMessage(gpioDevice.hDevice, relayIndexToSend, value);
      Messenger.Default.Send(message);
    }
    private void OnCustomMessage_WindowOpened(RemoteCommandAssignmentsWindowOpenedMessage obj)
    {

      SourceService sourceService = new SourceService();
      // The source list is fetched again each time the window opens.
      Sources_AllAvailable = sourceService.GetAllActiveSources();


      GPIODevice = obj.GPIODevice;
      Subtitle = obj.GPIODevice.Name;

      //Get any remote commands from the database
      IGPIORepository gpioRepository = new GPIORepository();
      // Replaces any list from an earlier opening with the stored commands for this device.
      RemoteCommands = gpioRepository.GetRemoteCommandsByGPIODeviceID(obj.GPIODevice.ID);

      //Remote Commands
      RemoteCommand_AvailableCommands = new ObservableCollection<string>();
      // WheatNet gets 128 "SLIO n" labels and Norrotec gets 16 "Relay n" labels. Any other type
      // leaves the list empty.
      if (GPIODevice.GPIOType == GPIO_TYPE.WHEATNET_IP)
      {
        for (int i = 0; i < 128; i++)
        {
          RemoteCommand_AvailableCommands.Add("SLIO " + (i + 1));
        }
      }
      else if (GPIODevice.GPIOType == GPIO_TYPE.NORROTEC)
      {
        for (int i = 0; i < 16; i++)
        {
          RemoteCommand_AvailableCommands.Add("Relay " + (i + 1));
        }
      }
      // Subtitle and RemoteCommand_AvailableCommands have plain setters, so their change notices
      // are raised here once both have been assigned.
      RaisePropertyChanged(() => Subtitle);
      RaisePropertyChanged(() => RemoteCommand_AvailableCommands);

    }






    #endregion


  }
}
