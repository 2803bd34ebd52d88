/*
 * Connects configured GPIO devices to their I/O paths. WHEATNET_IP devices get a TCP client fed
 * with their remote events from the repository, and NEXGEN devices get a listener. NORROTEC
 * devices are polled by one shared input timer through a single SeaIOClassic instance, which the
 * relay-write handler also uses. Two Messenger messages rebuild this state: a device update shuts
 * down every network client and the received-message service and starts them again from the rack
 * service's device list. A remote-event update recreates the received-message service and restarts
 * the input timer on the stored device list.
 */
using DAL;
using static EW.Enums;
using EW_Server.IOC;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;
using Norrotec;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace EW_Server.Services
{
    public class GPIOControlService
    {
        #region Class Level Variables
        /// <summary>
        /// Device list the input timer is restarted from. It is replaced from the rack service on a
        /// device update.
        /// </summary>
        private ObservableCollection<GPIO> GPIODevices;
        /// <summary>
        /// One board handle shared by the input timer and relay writes. It is created once in the
        /// constructor and kept across both kinds of update.
        /// </summary>
        private SeaIOClassic Sea;
        private List<NetworkClientLib.WheatNetTCPClient> WheatnetTCPClients = new List<NetworkClientLib.WheatNetTCPClient>();
        private List<NetworkClientLib.NexGenListener> NexGenListeners = new List<NetworkClientLib.NexGenListener>();

        /// <summary>
        /// Stays null when the driver DLL is absent or no NORROTEC device has remote events, which
        /// is why the remote-event handler checks it before stopping it.
        /// </summary>
        private EW_Server.Timers.GPIOInputTimer GPIOInputTimer;
        private EW_Server.Services.NetworkClientServices.NetworkClientReceivedMessageService networkClientReceivedMessageService;

        #endregion

        public GPIOControlService(ObservableCollection<GPIO> gpioDevices)
        {
            // Handlers are registered before any client, service or timer is started.
            Messenger.Default.Register<EW_Server.Messages.IOCMessages.GPIODevices_UpdateAvailableMessage>(this, OnMessageReceived_GPIOPDevicesUpdateAvailable);
            Messenger.Default.Register<EW_Server.Messages.IOCMessages.RemoteEvents_UpdateAvailableMessage>(this, OnMessageReceived_RemoteEventsUpdateAvailable);
            Messenger.Default.Register<EW_Server.Messages.GPIOMessages.SeaIO_SendRelayMessage>(this, OnMessage_SeaIOSendRelay);

            Sea = new SeaIOClassic();
            GPIODevices = gpioDevices;

            StartNetworkClients(gpioDevices);
            StartNetworkClientReceivedMessageService();
            StartGPIOInputTimer(gpioDevices);
        }

        /// <summary>
        /// Only WHEATNET_IP and NEXGEN devices get a network client; other device types are
        /// skipped. Each client is kept in a list so that a device update can shut it down.
        /// </summary>
        private void StartNetworkClients(ObservableCollection<GPIO> gpioDevices)
        {
            foreach (GPIO gpio in gpioDevices)
            {
                if (gpio.GPIOType == GPIO_TYPE.WHEATNET_IP)
                {
                    IGPIORepository ioRepo = new GPIORepository();
                    // A fresh repository per device. Its remote events are copied into a new list,
                    // so a running client keeps the events it was started with until a device
                    // update rebuilds it.
                    List<RemoteEvent> lstRemoteEvents = new List<RemoteEvent>(ioRepo.GetRemoteEventsByGPIODeviceID(gpio.ID));
                    NetworkClientLib.WheatNetTCPClient tcpClient = new NetworkClientLib.WheatNetTCPClient();
                    tcpClient.StartClient(gpio, lstRemoteEvents);
                    WheatnetTCPClients.Add(tcpClient);
                }

                if (gpio.GPIOType == GPIO_TYPE.NEXGEN)
                {
                    NetworkClientLib.NexGenListener nexgenListener = new NetworkClientLib.NexGenListener();
                    nexgenListener.StartListener(gpio);
                    NexGenListeners.Add(nexgenListener);
                }
            }
        }

        private void StartNetworkClientReceivedMessageService()
        {
            networkClientReceivedMessageService = new EW_Server.Services.NetworkClientServices.NetworkClientReceivedMessageService();
        }

        private void StartGPIOInputTimer(ObservableCollection<GPIO> gpioDevices)
        {
            ObservableCollection<GPIO> gpioDevices_SeaIO = new ObservableCollection<GPIO>();

            string systemFolderx86 = Environment.GetFolderPath(Environment.SpecialFolder.SystemX86);
            // SeaIO polling needs seaio32.dll in the 32-bit system folder. Without it, the method
            // returns before building any device list, and GPIOInputTimer keeps whatever reference
            // it already held.
            if (!File.Exists(systemFolderx86 + "\\seaio32.dll")) return;

            List<RemoteEvent> lstAllRemoteEventsForAllSeaIODevices = new List<RemoteEvent>();
            foreach (GPIO gpio in gpioDevices)
            {
                if (gpio.GPIOType == GPIO_TYPE.NORROTEC)
                {
                    IGPIORepository ioRepo = new GPIORepository();
                    List<RemoteEvent> lstRemoteEvents = new List<RemoteEvent>(ioRepo.GetRemoteEventsByGPIODeviceID(gpio.ID));
                    gpioDevices_SeaIO.Add(gpio);
                    lstAllRemoteEventsForAllSeaIODevices.AddRange(lstRemoteEvents);
                }
            }

            // Both counts must be non-zero. For example, two NORROTEC devices with no remote
            // events between them start no timer, while one device with three events starts one
            // timer for that device.
            if (gpioDevices_SeaIO.Count > 0 && lstAllRemoteEventsForAllSeaIODevices.Count > 0)
            {
                // The timer takes a List, so the collection of matching devices is copied into
                // one.
                List<GPIO> list_gpioDevices_SeaIO = new List<GPIO>(gpioDevices_SeaIO);
                GPIOInputTimer = new Timers.GPIOInputTimer();
                GPIOInputTimer.StartTimer(list_gpioDevices_SeaIO, lstAllRemoteEventsForAllSeaIODevices, Sea);
            }
        }
        #region Messenger
        /// <summary>
        /// Writes one bit on the board given by the message's device handle, with relative
        /// access.
        /// </summary>
        private void OnMessage_SeaIOSendRelay(EW_Server.Messages.GPIOMessages.SeaIO_SendRelayMessage obj)
        {
            SeaIOClassic.Error output = default(SeaIOClassic.Error);

            output = Sea.WriteBit(obj.HDevice, obj.BitNumber, obj.State, SeaIOClassic.AccessMode.Relative);

        }
        #endregion
        #region Messenger OnMessageReceived

        private void OnMessageReceived_GPIOPDevicesUpdateAvailable(EW_Server.Messages.IOCMessages.GPIODevices_UpdateAvailableMessage obj)
        {
            #region Shutdown / Reset
            // Walks backwards so RemoveAt(i) never shifts an item not yet visited. Each client is
            // shut down before its slot is dropped.
            for (int i = WheatnetTCPClients.Count - 1; i >= 0; i--)
            {
                WheatnetTCPClients[i].Shutdown();
                WheatnetTCPClients[i] = null;
                WheatnetTCPClients.RemoveAt(i);
            }

            for (int i = NexGenListeners.Count - 1; i >= 0; i--)
            {
                NexGenListeners[i].Shutdown();
                NexGenListeners[i] = null;
                NexGenListeners.RemoveAt(i);
            }

            // Unregister removes every Messenger registration held by the old service, so it stops
            // handling messages before its replacement is built.
            Messenger.Default.Unregister(networkClientReceivedMessageService);
            networkClientReceivedMessageService = null;
            WheatnetTCPClients = new List<NetworkClientLib.WheatNetTCPClient>();
            NexGenListeners = new List<NetworkClientLib.NexGenListener>();
            GPIODevices = null;
            #endregion

            //Reseed
            IRackService ioc_rack = SimpleIoc.Default.GetInstance<IRackService>();
            // The new device list comes from the rack service, not from the message. The SeaIO
            // input timer and the Sea handle are left as they are.
            GPIODevices = ioc_rack.GetGPIODevices();
            StartNetworkClients(GPIODevices);
            networkClientReceivedMessageService = new EW_Server.Services.NetworkClientServices.NetworkClientReceivedMessageService();
        }

        /// <summary>
        /// The received-message service is recreated, the old one unregistered, and the SeaIO input
        /// timer restarted on the stored remote events. Running network clients keep the remote
        /// events they were started with.
        /// </summary>
        private void OnMessageReceived_RemoteEventsUpdateAvailable(EW_Server.Messages.IOCMessages.RemoteEvents_UpdateAvailableMessage obj)
        {
            //Shutdown / Reset
            Messenger.Default.Unregister(networkClientReceivedMessageService);
            networkClientReceivedMessageService = null;
            networkClientReceivedMessageService = new EW_Server.Services.NetworkClientServices.NetworkClientReceivedMessageService();

            // StopTimer is called only when a timer was created. StartGPIOInputTimer then builds a
            // new timer, or none if no NORROTEC device has remote events.
            if (GPIOInputTimer != null) GPIOInputTimer.StopTimer();
            StartGPIOInputTimer(GPIODevices);
        }
        #endregion
    }
}
