/*
 * Reads each recorder's peak levels into the meter at the same index and runs a silence-detection
 * state machine for each channel. GetLevels passes each channel's level through SD_Left and then
 * SD_Right, and tallies whether any meter still has SDAlarm_LR set. A change in that tally is
 * announced once with SDStatusChangedMessage. The channel routines post EventLoggingMessage items,
 * which EventLoggingService queues, and SendMessageMessage items for mail. They use source names
 * and modes from the rack service lists, which are loaded in the constructor and reloaded on each
 * UpdateViewMessage.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Model;
using EW_Server.IOC;
using EW_Server.Messages.EventLoggingMessages;
using DAL;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using EW_Server.Messages.MessagingMessages;
using EW_Server.Messages.RackMessages;


namespace EW_Server.Services.MeterServices
{
    public class MeterService
    {
        EventLoggingMessage eventLoggingMessage;

        float capturedMeterValue_L;
        float capturedMeterValue_R;
        /// <summary>
        /// Indexed by the same position as meters and recorders; the left list supplies names and
        /// DualMonoMode, and the right list supplies names for right-channel mail outside
        /// DUAL_MONO_NONE mode.
        /// </summary>
        ObservableCollection<Source> _sources;
        ObservableCollection<Source> _sources_Right;
        float[] asiLevels = new float[2];
        /// <summary>
        /// The last summary state announced; GetLevels sends SDStatusChangedMessage only when the
        /// fresh tally in SD_SummaryAlarm_Tally differs from it.
        /// </summary>
        bool SD_SummaryAlarm = false;
        bool SD_SummaryAlarm_Tally = false;

        public MeterService()
        {
            IRackService rackService = SimpleIoc.Default.GetInstance<IRackService>();
            _sources = rackService.GetSources();
            _sources_Right = rackService.GetSources_Right();

            Messenger.Default.Register<UpdateViewMessage>(this, OnMessageReceived_UpdateView);
        }

        /// <summary>
        /// Get Meters from Database
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<Meter> GetMeters()
        {
            // The number of meters returned follows the configured number of sources, read again
            // at each call.
            IAppConfigService appConfigService = SimpleIoc.Default.GetInstance<IAppConfigService>();
            int numSources = appConfigService.GetNumberOfSources();
            ObservableCollection<Meter> MyMeter = new ObservableCollection<Meter>();
            MeterRepository repo = new MeterRepository();
            MyMeter = repo.GetMeters(numSources);
            return MyMeter;
        }

        /// <summary>
        /// Set Meter Values to Zero
        /// </summary>
        /// <param name="_meters"></param>
        /// <returns></returns>
        public ObservableCollection<Meter> GetLevels_Zero(ObservableCollection<Meter> _meters)
        {
            // Zeroes both channels in place and returns the same collection, so the caller's
            // meters change too.
            for (int i = 0; i < _meters.Count; i++)
            {
                _meters[i].Left = 0;
                _meters[i].Right = 0;
            }

            return _meters;
        }

        /// <summary>
        /// Get Peak Meter Values from Recorder
        /// </summary>
        /// <param name="_meters"></param>
        /// <param name="_recorders"></param>
        /// <returns></returns>
        public ObservableCollection<Meter> GetLevels(ObservableCollection<Meter> _meters, ObservableCollection<Recorder> _recorders)
        {
            // Cleared at the start of every pass, so the tally reflects only meters still alarmed
            // in this pass.
            SD_SummaryAlarm_Tally = false;

            // Recorders and sources are read by the meter index, so _recorders and _sources must
            // hold at least as many items as _meters.
            for (int i = 0; i < _meters.Count; i++)
            {
                // Index 0 of PeakValues feeds the left meter and index 1 the right. With no device
                // the meter keeps its previous readings, but 0 goes to silence detection; Log10(0)
                // is negative infinity, so both channels count as silent and can alarm after their
                // delays.
                if (_recorders[i].MMDevice != null)
                {
                    capturedMeterValue_L = _recorders[i].MMDevice.AudioMeterInformation.PeakValues[0];
                    capturedMeterValue_R = _recorders[i].MMDevice.AudioMeterInformation.PeakValues[1];
                    _meters[i].Left = capturedMeterValue_L;
                    _meters[i].Right = capturedMeterValue_R;
                }
                else
                    capturedMeterValue_L = capturedMeterValue_R = 0;
                // The left routine runs before the right on each pass, so SD_Right sees any
                // SDAlarm_Left change just made.
                _meters[i] = SD_Left(_meters[i], capturedMeterValue_L, i);
                _meters[i] = SD_Right(_meters[i], capturedMeterValue_R, i);
                if (_meters[i].SDAlarm_LR)
                    SD_SummaryAlarm_Tally = true;
            }

            // Example: a meter alarms while the last announced state was false, so one message
            // carrying true is sent; later passes with the alarm still set send nothing until the
            // tally returns to false.
            if (SD_SummaryAlarm != SD_SummaryAlarm_Tally)
            {
                SD_SummaryAlarm = SD_SummaryAlarm_Tally;
                SDStatusChangedMessage sdStatusChangedMessage = new SDStatusChangedMessage(SD_SummaryAlarm);
                Messenger.Default.Send<SDStatusChangedMessage>(sdStatusChangedMessage);
            }

            return _meters;
        }
                
        /// <summary>
        /// Runs once per GetLevels pass for the left channel. A level at or below the threshold
        /// starts a pending period with a timestamp; if still silent once SDDelay_Left seconds have
        /// passed, the alarm is set and a Detected event and SILENCE mail go out. Audio above the
        /// threshold clears the pending flag and, if alarmed, logs Cleared and sends
        /// SILENCE_CLEARED mail.
        /// </summary>
        private Meter SD_Left(Meter meter, float level, int i)
        {
            if (meter.SDEnabled_Left == false)
                return meter;

            // Converts the linear peak to decibels: 0.1 gives -20 dB, 0.001 gives -60 dB, and 0
            // gives negative infinity.
            double level_dB = 20 * Math.Log10(level);

            // Only a level strictly above the threshold means audio is present. With
            // SDThreshold_Left at -40, a peak of 0.1 (-20 dB) takes this branch, while 0.001 (-60
            // dB) or exactly -40 dB takes the else branch.
            if (meter.SDThreshold_Left < level_dB )
            {
                // Audio is present and no silence is under way, so there is nothing to change.
                if (meter.SDAlarmPending_Left == false && meter.SDAlarm_Left == false )
                    return meter;

                if (meter.SDAlarmPending_Left == true)
                    meter.SDAlarmPending_Left = false;

                if (meter.SDAlarm_Left == true)
                {
                    meter.SDAlarm_Left = false;

                    EventReportItem eventReportItem = new EventReportItem();
                    // The Cleared event carries the time the silence began, not the time it ended.
                    eventReportItem.TimeStamp = meter.SDTimeStamp_Left;
                    eventReportItem.Type = EW.Enums.REPORT_TYPE.REPORT_SILENCE;
                    eventReportItem.Event = EW.Enums.EVENT.SilenceStateChanged;
                    eventReportItem.SourceNumber = i;
                    eventReportItem.SourceName = "";
                    eventReportItem.State = EW.Enums.EVENT_STATE.Cleared;
                    eventLoggingMessage = new EventLoggingMessage(eventReportItem);
                    Messenger.Default.Send<EventLoggingMessage>(eventLoggingMessage);
                    // In DUAL_MONO_NONE mode one source covers both channels, so no reset mail is sent
                    // while the right channel is still in alarm.
                    if (_sources[i].DualMonoMode == EW.Enums.DUAL_MONO_MODE.DUAL_MONO_NONE)
                    {
                        if (meter.SDAlarm_Right == true)
                            return meter;
                    }
                    // SDAlarm_LR drops only when neither channel is alarmed.
                    if (meter.SDAlarm_Right == false)
                        meter.SDAlarm_LR = false;


                    //Send the e-mail when the alarm is reset
                    MessageItem messageItem = new MessageItem(EW.Enums.MESSAGING_TYPE.SILENCE_CLEARED, _sources[i].SourceName, i); //SDAlarm_Reset
                    Messenger.Default.Send(new SendMessageMessage(messageItem));
                }
                return meter;
            }
            else  // Level > Threshold
            {
                // This branch runs when level_dB is at or below the threshold. The first silent
                // pass only records the start time, so the alarm can only be raised on a later
                // pass.
                if (meter.SDAlarmPending_Left == false)
                {
                    meter.SDAlarmPending_Left = true;
                    meter.SDTimeStamp_Left = DateTime.Now;
                }
                else
                {
                    // Already alarmed: returning here sends the event and mail only once per
                    // silence.
                    if (meter.SDAlarm_Left == true)
                        return meter;
                    // Example: with silence first seen at 12:00:00 and SDDelay_Left at 10, the
                    // alarm is raised on the first pass after 12:00:10; a sound in between clears
                    // the pending flag, and the next silence starts a new timestamp.
                    if (meter.SDTimeStamp_Left + TimeSpan.FromSeconds(meter.SDDelay_Left) < DateTime.Now)
                    {
                        meter.SDAlarm_Left = true;
                        meter.SDAlarm_LR = true;
                        EventReportItem eventReportItem = new EventReportItem();
                        eventReportItem.TimeStamp = meter.SDTimeStamp_Left;
                        eventReportItem.Type = EW.Enums.REPORT_TYPE.REPORT_SILENCE;
                        eventReportItem.Event = EW.Enums.EVENT.SilenceStateChanged;
                        eventReportItem.SourceNumber = i;
                        eventReportItem.State = EW.Enums.EVENT_STATE.Detected;

                        //we create an event report and then we send it to data modifying action
                        eventLoggingMessage = new EventLoggingMessage(eventReportItem);
                        Messenger.Default.Send<EventLoggingMessage>(eventLoggingMessage);
                        // In DUAL_MONO_NONE mode, if the right channel is already alarmed, this side sends
                        // no second mail.
                        if (_sources[i].DualMonoMode == EW.Enums.DUAL_MONO_MODE.DUAL_MONO_NONE)
                        {
                            if (meter.SDAlarm_Right == true)
                                return meter;
                        }
                        //This is the emailing part 
                        MessageItem messageItem = new MessageItem(EW.Enums.MESSAGING_TYPE.SILENCE, _sources[i].SourceName, i);
                        Messenger.Default.Send(new SendMessageMessage(messageItem));
                    }
                }
                return meter;
            }
        }

        /// <summary>
        /// Mirrors SD_Left for the right channel. Outside DUAL_MONO_NONE mode, mails name the right-hand
        /// source, add 100 to SourceID, and end the message with "R)".
        /// </summary>
        private Meter SD_Right(Meter meter, float level, int i)
        {
            if (meter.SDEnabled_Right == false)
                return meter;

            double level_dB = 20 * Math.Log10(level);

            if (meter.SDThreshold_Right < level_dB )
            {
                if (meter.SDAlarmPending_Right == false && meter.SDAlarm_Right == false)
                    return meter;

                if (meter.SDAlarmPending_Right == true)
                    meter.SDAlarmPending_Right = false;

                if (meter.SDAlarm_Right == true)
                {
                    meter.SDAlarm_Right = false;

                    EventReportItem eventReportItem = new EventReportItem();
                    eventReportItem.TimeStamp = meter.SDTimeStamp_Right;
                    eventReportItem.Type = EW.Enums.REPORT_TYPE.REPORT_SILENCE;
                    eventReportItem.Event = EW.Enums.EVENT.SilenceStateChanged;
                    eventReportItem.SourceNumber = i;
                    eventReportItem.SourceName = "";
                    eventReportItem.State = EW.Enums.EVENT_STATE.Cleared;
                    eventLoggingMessage = new EventLoggingMessage(eventReportItem);
                    Messenger.Default.Send<EventLoggingMessage>(eventLoggingMessage);

                    // As in the left routine, one source covers both channels in this mode, so the
                    // reset mail waits until the left channel clears too.
                    if (_sources[i].DualMonoMode == EW.Enums.DUAL_MONO_MODE.DUAL_MONO_NONE)
                    {
                        if (meter.SDAlarm_Left == true)
                            return meter;
                    }
                    if (meter.SDAlarm_Left == false)
                        meter.SDAlarm_LR = false;

                    MessageItem messageItem;
                    // This left-source item is kept only in DUAL_MONO_NONE mode; in any other mode
                    // it is replaced just below.
                    messageItem = new MessageItem(EW.Enums.MESSAGING_TYPE.SILENCE_CLEARED, _sources[i].SourceName, i); //SDAlarm_Reset
                    
                    // Example: SourceID 2 becomes 102, and a message ending in "(X)" loses all of
                    // its trailing ')' characters and becomes "(XR)".
                    if (_sources[i].DualMonoMode != EW.Enums.DUAL_MONO_MODE.DUAL_MONO_NONE)
                    {
                        messageItem = new MessageItem(EW.Enums.MESSAGING_TYPE.SILENCE_CLEARED, _sources_Right[i].SourceName, i); //SDAlarm_Reset
                        messageItem.SourceID += 100;
                        string str = messageItem.Message.TrimEnd(')');
                        messageItem.Message = str + "R)";
                    }
                    Messenger.Default.Send(new SendMessageMessage(messageItem));
                   
                }
                return meter;
            }
            else  // Level > Threshold
            {
                if (meter.SDAlarmPending_Right == false)
                {
                    meter.SDAlarmPending_Right = true;
                    meter.SDTimeStamp_Right = DateTime.Now;
                }
                else
                {
                    if (meter.SDAlarm_Right == true)
                        return meter;
                    if (meter.SDTimeStamp_Right + TimeSpan.FromSeconds(meter.SDDelay_Right) < DateTime.Now)
                    {
                        meter.SDAlarm_Right = true;
                        meter.SDAlarm_LR = true;

                        EventReportItem eventReportItem = new EventReportItem();
                        eventReportItem.TimeStamp = meter.SDTimeStamp_Right;
                        eventReportItem.Type = EW.Enums.REPORT_TYPE.REPORT_SILENCE;
                        eventReportItem.Event = EW.Enums.EVENT.SilenceStateChanged;
                        eventReportItem.SourceNumber = i;
                        eventReportItem.State = EW.Enums.EVENT_STATE.Detected;
                        eventLoggingMessage = new EventLoggingMessage(eventReportItem);
                        Messenger.Default.Send<EventLoggingMessage>(eventLoggingMessage);
                        if (_sources[i].DualMonoMode == EW.Enums.DUAL_MONO_MODE.DUAL_MONO_NONE)
                        {
                            if (meter.SDAlarm_Left == true)
                                return meter;
                        }

                        MessageItem messageItem;
                        messageItem = new MessageItem(EW.Enums.MESSAGING_TYPE.SILENCE, _sources[i].SourceName, i);  //SDAlarm_Set
                        
                        if (_sources[i].DualMonoMode != EW.Enums.DUAL_MONO_MODE.DUAL_MONO_NONE)
                        {
                            messageItem = new MessageItem(EW.Enums.MESSAGING_TYPE.SILENCE, _sources_Right[i].SourceName, i);  //SDAlarm_Set
                            messageItem.SourceID += 100;
                            string str = messageItem.Message.TrimEnd(')');
                            messageItem.Message = str + "R)";
                        }
                        Messenger.Default.Send(new SendMessageMessage(messageItem));
                    }
                }
                return meter;
            }
        }

        private void OnMessageReceived_UpdateView(UpdateViewMessage obj)
        {
            //Update Sources
            IRackService rackService = SimpleIoc.Default.GetInstance<IRackService>();
            // Reloads both source lists so later mail uses current names and modes. Resetting
            // SD_SummaryAlarm makes the next GetLevels announce the summary again if any meter is
            // still alarmed.
            _sources = rackService.GetSources();
            _sources_Right = rackService.GetSources_Right();
            SD_SummaryAlarm = false;
        }
    }
}
