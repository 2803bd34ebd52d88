/*
 * Backs the dialog that creates or edits one GPIO device. The parent sends a window-opened message
 * carrying the device and an edit flag. The handler then loads the active sources and, for an
 * edited NORROTEC device, the card list with the device's own card selected. While a device is
 * being created, a type-changed message fills in defaults for the chosen type; in edit mode those
 * defaults are skipped. Save copies the chosen source and card details onto the device and writes
 * it as a new or updated record. After saving, and also on cancel, the dialog broadcasts the
 * device and whether it was saved.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.ObjectModel;
using Model;
using System.Windows;
using System.Windows.Forms;
using EW_Server.Messages;
using static EW.Enums;
using EW_Server.Services;
using EW_Server.Messages.GPIOMessages;
using EW_Server.Services.GPIO_Services;
using EW_Server.Services.SourceServices;
using DAL;
using static EW.Errors;
using Microsoft.WindowsAPICodePack.Dialogs;






namespace EW_Server.ViewModels.GPIOViewModels
{
  public class Setup_GPIOViewModel : ViewModelBase
  {

    private SourceParameterService sourceParameterService;

    private GPIO gpioDevice;
    private Source selectedSource;
    private ObservableCollection<Source> sources;
    private ObservableCollection<GPIO> norrotecDevices;
    private GPIO selectedNorrotecDevice;
    /// <summary>
    /// Heading shown until the window-opened handler sets its own.
    /// </summary>
    private string title = "New GPIO Device";

    /// <summary>
    /// True only while the constructor runs, so a type-changed message arriving during construction
    /// applies no defaults.
    /// </summary>
    bool IsInStartupMode = true;



    /// <summary>
    /// LoadServices must run before LoadModels, which reads sourceParameterService.
    /// </summary>
    public Setup_GPIOViewModel()
    {

      //Load functions
      LoadCommands();
      LoadServices();
      LoadModels();



      IsInStartupMode = false;
    }


    #region ICommands
    public RelayCommand SaveCommand { get; private set; }
    public RelayCommand CancelCommand { get; private set; }
    /// <summary>
    /// Picks the export folder used by the file-based device types.
    /// </summary>
    public RelayCommand BrowseFolderCommand { get; private set; }

    #endregion ICommands


    #region Models
    /// <summary>
    /// Options built from the GPIO_TYPE enum by SourceParameterService.
    /// </summary>
    public ObservableCollection<Option> GPIOType { get; set; }
    /// <summary>
    /// Plain property with no change notice. Set from the window-opened message; it chooses update
    /// over insert on save and blocks type defaults.
    /// </summary>
    public bool IsInEditMode { get; set; }
    public string Title
    {
      get { return title; }
      set
      {
        title = value;
        RaisePropertyChanged(() => Title);
      }
    }
    public GPIO GPIODevice
    {
      get { return gpioDevice; }
      set
      {
        gpioDevice = value;
        RaisePropertyChanged(() => GPIODevice);
      }
    }
    public ObservableCollection<Source> Sources
    {
      get { return sources; }
      set
      {
        sources = value;
        RaisePropertyChanged(() => Sources);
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
    public ObservableCollection<GPIO> NorrotecDevices
    {
      get { return norrotecDevices; }
      set
      {
        norrotecDevices = value;
        RaisePropertyChanged(() => NorrotecDevices);
      }
    }
    public GPIO SelectedNorrotecDevice
    {
      get { return selectedNorrotecDevice; }
      set
      {
        selectedNorrotecDevice = value;
        RaisePropertyChanged(() => SelectedNorrotecDevice);
      }
    }

    #endregion Models




    #region ViewModelServices Private Methods

    private void LoadCommands()
    {
      // Save and Cancel share Save_GPIO. The flag decides whether anything is written, and the
      // update message is sent either way.
      SaveCommand = new RelayCommand(() => Save_GPIO(true));
      CancelCommand = new RelayCommand(() => Save_GPIO(false));
      BrowseFolderCommand = new RelayCommand(() => BrowseFolder());


    }
    private void LoadServices()
    {
      //Messages
      Messenger.Default.Register<GPIOEditorWindowOpenedMessage>(this, OnCustomMessage_WindowOpened);
      Messenger.Default.Register<SetupGPIO_DeviceTypeChangedMessage>(this, OnMessageReceived_DeviceTypeChanged);




      //Services
      sourceParameterService = new SourceParameterService();
    }
    private void LoadModels()
    {
      //Load the Combo box models
      this.GPIOType = sourceParameterService.GetOptionParameters<GPIO_TYPE>();
    }

    #endregion ViewModelServices Methods





    private void BrowseFolder()
    {
      CommonOpenFileDialog dlg = new CommonOpenFileDialog();
      // Opens at the device's current FileLocation. On Ok the chosen folder replaces it; otherwise
      // it stays unchanged.
      dlg.InitialDirectory = GPIODevice.FileLocation;
      dlg.IsFolderPicker = true;
      dlg.Title = "Select Export Folder Location";

      if (dlg.ShowDialog() == CommonFileDialogResult.Ok)
      {
        GPIODevice.FileLocation = dlg.FileName;
      }
    }
    private void Save_GPIO(bool save)
    {
      // On save, the source ID is first taken from SelectedSource and then forced to -1 for
      // WHEATNET_IP and NORROTEC. Only the other types keep a chosen source.
      if(save)
      {
        // SelectedSource is set only when at least one active source exists; without one the
        // device keeps its source ID.
        if (SelectedSource != null) GPIODevice.SourceID = SelectedSource.SourceID;

        //Norrotec device
        if(GPIODevice.GPIOType == GPIO_TYPE.WHEATNET_IP || GPIODevice.GPIOType == GPIO_TYPE.NORROTEC ) GPIODevice.SourceID = -1;
        // Copies the card's index, handle, manufacturer, opto and relay counts, and port onto the
        // device. The card's port replaces the -1 set by the type-change defaults.
        if (GPIODevice.GPIOType == GPIO_TYPE.NORROTEC)
        {
          // Requires a chosen Norrotec device. That list is filled when the type changes to
          // Norrotec and when an existing Norrotec device is opened for edit.
          GPIODevice.Index = SelectedNorrotecDevice.Index;
          GPIODevice.hDevice = SelectedNorrotecDevice.hDevice;
          GPIODevice.Manufacturer = SelectedNorrotecDevice.Manufacturer;
          GPIODevice.NumOptos = SelectedNorrotecDevice.NumOptos;
          GPIODevice.NumRelays = SelectedNorrotecDevice.NumRelays;
          GPIODevice.Port = SelectedNorrotecDevice.Port;
        }




        IGPIORepository repository = new GPIORepository();

        // IsInEditMode comes from the window-opened message and chooses updating an existing
        // record over inserting a new one.
        if (IsInEditMode)
        {
          var error = repository.UpdateExistingGPIODevice(GPIODevice);
        }
        else
        {
          var error = repository.SaveNewGPIODevice(GPIODevice);
        }
      }

      //Change the subscription over to GPIO_ModelView
      UpdateGPIODevicesMessage message = new UpdateGPIODevicesMessage(GPIODevice, save);
      // Sent on both save and cancel with the same device object. That object may carry changes
      // from the type-change defaults even when save is false.
      Messenger.Default.Send(message);





    }







    private void OnCustomMessage_WindowOpened(GPIOEditorWindowOpenedMessage obj)
    {

      // Set first: the view's type combo sends the type change as soon as it gets the device.
      IsInEditMode = obj.EditMode;
      GPIODevice = obj.GPIODevice;


      Title = "New GPIO Device ";


      if(IsInEditMode)
      {
        GPIODevice = obj.GPIODevice;
        Title = "Edit GPIO Device";

        // The card list is filled here too, with the device's own card selected.
        if (GPIODevice.GPIOType == GPIO_TYPE.NORROTEC)
        {
          NorrotecService norrotecService = new NorrotecService();
          NorrotecDevices = norrotecService.GetSeaIODevices();
          foreach (GPIO card in NorrotecDevices)
            if (card.Index == GPIODevice.Index) SelectedNorrotecDevice = card;
        }
      }

      SourceService sourceService = new SourceService();
      this.Sources = sourceService.GetAllActiveSources();
      // With no active sources, SelectedSource keeps whatever value it already had, which is null
      // on the first opening.
      if (Sources.Count > 0)
      {
        // Defaults to the first source. In edit mode the loop then picks the source whose SourceID
        // matches the device, or stays on the first if none matches.
        SelectedSource = Sources[0];
        // An edited device keeps its own source.
        foreach (Source source in Sources)
          if (IsInEditMode && source.SourceID == GPIODevice.SourceID) SelectedSource = source;
      }

      RaisePropertyChanged(() => GPIODevice);
    }
    private void OnMessageReceived_DeviceTypeChanged(SetupGPIO_DeviceTypeChangedMessage obj)
    {
      // Defaults apply only when creating a new device, after construction has finished, and once
      // a device has arrived.
      if (IsInEditMode) return;
      if (IsInStartupMode) return;
      if (GPIODevice == null) return;


      // Each listed type overwrites Name and Port, plus IP or file fields where set. Types not
      // listed here leave the device unchanged.
      if (GPIODevice.GPIOType == GPIO_TYPE.WHEATNET_IP)
      {
        GPIODevice.Name = "WheatNet-IP Remote Device";
        GPIODevice.Port = 55776;
      }

      if (GPIODevice.GPIOType == GPIO_TYPE.NEXGEN)
      {
        GPIODevice.Name = "NexGen Remote Device";
        GPIODevice.Port = 52112;
      }

      if (GPIODevice.GPIOType == GPIO_TYPE.NORROTEC)
      {
        GPIODevice.Name = "Norrotec Remote Device";
        // This type works through a card rather than the network, so IP is cleared and Port is -1
        // until Save_GPIO copies the card's port.
        GPIODevice.IP = "";
        GPIODevice.Port = -1;

 
        NorrotecService norrotecService = new NorrotecService();
        NorrotecDevices = norrotecService.GetSeaIODevices();
      }

      if (GPIODevice.GPIOType == GPIO_TYPE.TEXT_FILE)
      {
        GPIODevice.Name = "Text File";
        // File types write to a folder and file name instead of a network endpoint, so IP and Port
        // are cleared.
        GPIODevice.FileLocation = @"C:\Export";
        GPIODevice.IP = "";
        GPIODevice.Port = -1;


        //Filename
        var FileName = "Source";
        // Example: a selected source named "Studio" gives "Studio.txt". A null selection or an
        // empty name gives "Source.txt".
        if (SelectedSource != null)
        {
          if (SelectedSource.SourceName != "") FileName = SelectedSource.SourceName;
        }
        GPIODevice.FileName = FileName + ".txt";
      }
      else if (GPIODevice.GPIOType == GPIO_TYPE.XML_FILE)
      {
        GPIODevice.Name = "xml File";
        GPIODevice.FileLocation = @"C:\Export";
        GPIODevice.IP = "";
        GPIODevice.Port = -1;


        //Filename
        var FileName = "Source";
        // Same naming rule as the text-file case, with ".xml": "Studio" gives "Studio.xml".
        if (SelectedSource != null)
        {
          if (SelectedSource.SourceName != "") FileName = SelectedSource.SourceName;
        }
        GPIODevice.FileName = FileName + ".xml";
      }

    }
  }
}
