using static EW.Enums;
using EW_Server.IOC;
using EW_Server.Messages.EventLoggingMessages;
using EW_Server.Messages.RecordMessages;

using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;

using Model;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EW_Server.Services.NetworkClientServices
{
    /// <summary>
    /// Turns network client messages into remote record commands and event log entries. WheatNet IP
    /// contact changes can start or stop recordings; messages from NexGen devices are only
    /// logged as now-playing notices.
    /// </summary>
    public class NetworkClientReceivedMessageService
    {
        /// <summary>
        /// Copied once from the rack service when the service is built, so remote events changed in
        /// the rack afterwards are not seen here.
        /// </summary>
        private List<RemoteEvent> RemoteEvents;
        private RecordStateChangedMessage recordStateChangedMessage;

        public NetworkClientReceivedMessageService()
        {
            IRackService _rackService = SimpleIoc.Default.GetInstance<IRackService>(); //Get the Rack Service

            ObservableCollection<RemoteEvent> _remoteEvents = _rackService.GetRemoteEvents();
            RemoteEvents = new List<RemoteEvent>(_remoteEvents);

            Messenger.Default.Register<NetworkClientLib.Messages.NetworkClientReceivedMessage>(this, OnCustomMessage_MessageReceived);
        }

        private void OnCustomMessage_MessageReceived(NetworkClientLib.Messages.NetworkClientReceivedMessage msg)
        {
            // Devices of any other GPIO type are ignored and nothing is logged for them.
            if (msg.GPIODevice.GPIOType == GPIO_TYPE.WHEATNET_IP)
            {
                // One received message can hold several lines. Empty lines are dropped and "<OK>"
                // acknowledgements are skipped. Every other line sends its own log message.
                var strings = msg.Message.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var line in strings)
                {
                    if (line == "<OK>")
                        continue;

                    // Each line gets its own report item. Message is always the whole received
                    // text, not the single line.
                    RemoteEventReportItem reh = new RemoteEventReportItem();
                    reh.DateTimeStamp = DateTime.Now;
                    reh = WheatnetMessageRecieved(line, msg.GPIODevice, reh);
                    reh.Message = msg.Message;
                    reh.Type = "IO Event Received";
                    reh.SentFrom = "WheatNet IP";
                    RemoteEventLoggingMessage remoteevent = new RemoteEventLoggingMessage(reh);
                    Messenger.Default.Send<RemoteEventLoggingMessage>(remoteevent);
                }
            }
            else if (msg.GPIODevice.GPIOType == GPIO_TYPE.NEXGEN)
            {
                RemoteEventReportItem reh = new RemoteEventReportItem();
                reh = new RemoteEventReportItem();
                reh.DateTimeStamp = DateTime.Now;
                reh.Message = msg.Message;
                reh.Source = msg.GPIODevice.SourceID;
                reh.Type = "Now Playing Event Received";
                reh.SentFrom = "NexGen - Port:" + msg.GPIODevice.Port;                

                RemoteEventLoggingMessage remoteevent = new RemoteEventLoggingMessage(reh);
                Messenger.Default.Send<RemoteEventLoggingMessage>(remoteevent);
            }
        }

        /// <summary>
        /// Reads the IO number between the first character and the first '|'. For example,
        /// "&lt;12|LVL:1&gt;" has '|' at index 3, so the length is 2 and iono is "12". A line with
        /// no '|', or with '|' at index 0, returns the item unchanged. Record messages are sent from
        /// here as a side effect.
        /// </summary>
        private RemoteEventReportItem WheatnetMessageRecieved(string message, GPIO gpioDevice, RemoteEventReportItem remoteEventReportItem)
        {
            bool startRecord = true;
            string iono = "";

            if (message.IndexOf('|') < 1)
                return remoteEventReportItem;

            iono = message.Substring(1, message.IndexOf('|') - 1);

            // "LVL:1" is tested before "LVL:0". A line with neither level returns the item
            // unchanged and triggers no record action.
            if (message.Contains("LVL:1"))
            {
                startRecord = true;
                remoteEventReportItem.Status = "On";
            }
            else if (message.Contains("LVL:0"))
            {
                startRecord = false;
                remoteEventReportItem.Status = "Off";
            }
            else
                return remoteEventReportItem;

            // Every remote event matching both the device and the IO number acts, so one contact
            // can drive several sources.
            foreach (RemoteEvent remoteEvent in RemoteEvents)
            {
                if (gpioDevice.ID == remoteEvent.ID_GPIO) //GPIO devices match
                {
                    if (remoteEvent.EventReceived == iono) //EventReceived matches
                    {
                        // Level 1 records on START or START_STOP and stops on START_STOP_INVERT.
                        // Level 0 stops on STOP or START_STOP and records on START_STOP_INVERT.
                        // Any other pairing, such as START on level 0, sends nothing but still
                        // sets Source and Event below.
                        if (startRecord && (remoteEvent.Action == REMOTE_EVENT_ACTION.START || remoteEvent.Action == REMOTE_EVENT_ACTION.START_STOP))
                        {
                            System.Console.WriteLine("REMOTE Record on Source: " + remoteEvent.SourceID.ToString());
                            recordStateChangedMessage = new RecordStateChangedMessage(remoteEvent.SourceID, RECORD_TYPE.Remote, DUAL_MONO_MODE.DUAL_MONO_NONE, CHANNEL_MODE.MONO_L_PLUS_R, RECORD_ACTION.START, true);
                            Messenger.Default.Send<RecordStateChangedMessage>(recordStateChangedMessage);
                        }
                        else if (startRecord && remoteEvent.Action == REMOTE_EVENT_ACTION.START_STOP_INVERT)
                        {
                            System.Console.WriteLine("STOP (Invert) REMOTE Record on Source: " + remoteEvent.SourceID.ToString());
                            recordStateChangedMessage = new RecordStateChangedMessage(remoteEvent.SourceID, RECORD_TYPE.Remote, DUAL_MONO_MODE.DUAL_MONO_NONE, CHANNEL_MODE.MONO_L_PLUS_R, RECORD_ACTION.STOP, true);
                            Messenger.Default.Send<RecordStateChangedMessage>(recordStateChangedMessage);
                        }
                        else if (!startRecord && (remoteEvent.Action == REMOTE_EVENT_ACTION.STOP || remoteEvent.Action == REMOTE_EVENT_ACTION.START_STOP))
                        {
                            System.Console.WriteLine("STOP REMOTE Record on Source: " + remoteEvent.SourceID.ToString());
                            recordStateChangedMessage = new RecordStateChangedMessage(remoteEvent.SourceID, RECORD_TYPE.Remote, DUAL_MONO_MODE.DUAL_MONO_NONE, CHANNEL_MODE.MONO_L_PLUS_R, RECORD_ACTION.STOP, true);
                            Messenger.Default.Send<RecordStateChangedMessage>(recordStateChangedMessage);
                        }
                        else if (!startRecord && remoteEvent.Action == REMOTE_EVENT_ACTION.START_STOP_INVERT)
                        {
                            System.Console.WriteLine("REMOTE (Invert) Record on Source: " + remoteEvent.SourceID.ToString());
                            recordStateChangedMessage = new RecordStateChangedMessage(remoteEvent.SourceID, RECORD_TYPE.Remote, DUAL_MONO_MODE.DUAL_MONO_NONE, CHANNEL_MODE.MONO_L_PLUS_R, RECORD_ACTION.START, true);
                            Messenger.Default.Send<RecordStateChangedMessage>(recordStateChangedMessage);
                        }

                        // When several remote events match, the last one in the list decides
                        // Source and Event.
                        remoteEventReportItem.Source = remoteEvent.SourceID;
                        remoteEventReportItem.Event = remoteEvent.Name;
                    }
                }
            }
            return remoteEventReportItem;
        }
    }
}
