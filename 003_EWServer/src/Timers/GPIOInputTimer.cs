/*
 * Polls a SeaIO input port every 300 ms and turns changes on its eight input lines into messages
 * on the default Messenger. StartTimer must run first: it stores the caller's device and
 * remote-event lists, opens a handle for each device and starts polling. Each tick reads one byte
 * and compares it bit by bit with the byte kept from the previous read. For every changed bit it
 * finds the remote events assigned to that line, sends a record-state change where the action
 * calls for one, and always sends a log entry. StopTimer pauses polling without closing handles.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using EW_Server.ViewModels;
using EW_Server.Messages.RecordMessages;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Controls;
using static EW.Enums;
using Norrotec;
using EW_Server.Messages.EventLoggingMessages;
using EW_Server.Messages.GPIOMessages;
using EW_Server.ViewModels.SystemViewModels;

namespace EW_Server.Timers
{
    class GPIOInputTimer
    {
        System.Timers.Timer tmrGPIOInputTimer;
        SeaIOClassic Sea;
        RecordStateChangedMessage recordStateChangedMessage;

        List<Model.RemoteEvent> RemoteEvents = new List<Model.RemoteEvent>();
        List<Model.GPIO> GPIODevices = new List<Model.GPIO>();

        SeaIOClassic.Error seaError = SeaIOClassic.Error.None;

        /// <summary>
        /// Last byte acted on, one bit per input line. Starting at 0 means every line counts as off
        /// before the first poll, so a line already on at the first read is treated as turning on.
        /// </summary>
        byte portData = 0;
        byte portData_read = 0;
        int opto = 0;
        int opto_read = 0;


        public GPIOInputTimer()
        {
        }

        public void StartTimer(List<Model.GPIO> gpioDevices, List<Model.RemoteEvent> remoteEvents, SeaIOClassic sea)
        {
            RemoteEvents = remoteEvents;
            GPIODevices = gpioDevices;
            Sea = sea;

            foreach(Model.GPIO device in GPIODevices)
            {
                // Each device's handle is stored on its model so the tick can read through it.
                device.hDevice = Sea.OpenDevice((ushort)device.Port);
            }

            // At 300 ms, a line that turns on and back off between two reads leaves the byte
            // unchanged and produces no message.
            tmrGPIOInputTimer = new System.Timers.Timer(300);
            tmrGPIOInputTimer.Elapsed += OnTimedEvent_Tick;
            tmrGPIOInputTimer.AutoReset = true;
            tmrGPIOInputTimer.Enabled = true;
            tmrGPIOInputTimer.Start();
        }

        /// <summary>
        /// Stops the polling; the device handles stay open.
        /// </summary>
        public void StopTimer()
        {
            tmrGPIOInputTimer.Stop();
        }

        private void OnTimedEvent_Tick(Object sender, EventArgs e)
        {
            int i = 0;
            uint K = 0;

            // Reads only the device at index 0 at offset 0, so GPIODevices must hold at least one
            // opened device. The result lands in portData_read by reference.
            seaError = Sea.ReadByte(GPIODevices[i].hDevice, K, ref portData_read, SeaIOClassic.AccessMode.Relative);

            if (portData != portData_read)
            {
                for (int DEV = 0; DEV < 8; DEV++)
                {
                    // Bit DEV of the old and new byte. For example, old 0b00000001 and new
                    // 0b00000100 differ at bit 0, now off, and bit 2, now on.
                    opto = (portData >> DEV) & 0x01;
                    opto_read = (portData_read >> DEV) & 0x01;

                    if (opto != opto_read)
                    {
                        foreach(Model.RemoteEvent revent in RemoteEvents)
                        {
                            // SLIO must parse as an integer and matches when it equals the bit
                            // index 0 to 7. When the line turns on, it sends START, or NONE for
                            // LOG_ONLY. When it turns off, it sends STOP, or START for
                            // START_STOP_INVERT.
                            if(Int32.Parse(revent.SLIO) == DEV)
                            {
                                // SeaIO Input Control Start
                                if (opto_read == 1 && (revent.Action == REMOTE_EVENT_ACTION.START || revent.Action == REMOTE_EVENT_ACTION.START_STOP))
                                {
                                    // Messages sent here always use DUAL_MONO_NONE, STEREO and a
                                    // final argument of true, whereas the delay timer passes the
                                    // source's own modes and false.
                                    recordStateChangedMessage = new RecordStateChangedMessage(revent.SourceID, RECORD_TYPE.Remote, DUAL_MONO_MODE.DUAL_MONO_NONE, CHANNEL_MODE.STEREO, RECORD_ACTION.START, true);
                                    Messenger.Default.Send(recordStateChangedMessage);
                                }
                                // SeaIO Input Trigger
                                else if (opto_read == 1 && revent.Action == REMOTE_EVENT_ACTION.LOG_ONLY)
                                {
                                    recordStateChangedMessage = new RecordStateChangedMessage(revent.SourceID, RECORD_TYPE.Remote, DUAL_MONO_MODE.DUAL_MONO_NONE, CHANNEL_MODE.STEREO, RECORD_ACTION.NONE, true);
                                    Messenger.Default.Send(recordStateChangedMessage);
                                }
                                // SeaIO Input Control Stop
                                else if (opto_read == 0 && (revent.Action == REMOTE_EVENT_ACTION.STOP || revent.Action == REMOTE_EVENT_ACTION.START_STOP))
                                {
                                    recordStateChangedMessage = new RecordStateChangedMessage(revent.SourceID, RECORD_TYPE.Remote, DUAL_MONO_MODE.DUAL_MONO_NONE, CHANNEL_MODE.STEREO, RECORD_ACTION.STOP, true);
                                    Messenger.Default.Send(recordStateChangedMessage);
                                }
                                // SeaIO Input Toggle
                                else if (opto_read == 0 && revent.Action == REMOTE_EVENT_ACTION.START_STOP_INVERT)
                                {
                                    recordStateChangedMessage = new RecordStateChangedMessage(revent.SourceID, RECORD_TYPE.Remote, DUAL_MONO_MODE.DUAL_MONO_NONE, CHANNEL_MODE.STEREO, RECORD_ACTION.START, true);
                                    Messenger.Default.Send(recordStateChangedMessage);
                                }

                                // Log Event

                                Model.RemoteEventReportItem item = new Model.RemoteEventReportItem();
                                // The status shows the new level of the line, and the entry is
                                // sent once per matching event whether or not a record message
                                // went out.
                                string status = "Off";
                                if (opto_read == 1) status = "On";
                                item = new Model.RemoteEventReportItem();
                                item.DateTimeStamp = System.DateTime.Now;
                                item.Title = revent.Name + ": " + status;
                                item.Message = revent.Action.ToString();
                                item.Source = revent.SourceID;
                                item.Type = "SeaIO Event Received";
                                item.SentFrom = "Norrotec -" + revent.Name;

                                RemoteEventLoggingMessage remoteloggingMessage = new RemoteEventLoggingMessage(item);
                                Messenger.Default.Send(remoteloggingMessage);
                            }
                        }
                    }
                }
                // Updated only after all eight bits are handled. An exception during the loop,
                // such as a failed SLIO parse, leaves the old byte in place, so the same change is
                // seen again on the next tick.
                portData = portData_read;
            }
        }
    }
}
