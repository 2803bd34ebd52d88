/*
 * Drives the server's recording chain, with no sound card, against one left source (ID 0) and one
 * right source (ID 100) in dual-mono right mode that share recorder 0. The constructor resets the
 * process-wide SimpleIoc services and builds a RecordControlService over these collections, with
 * eight bins under a temporary root. It also subscribes to every Messenger.Default message, so
 * tests can inspect the EventLoggingMessages. Tests act mostly by sending messages; they reach
 * private capture objects by reflection. Because Messenger.Default outlives each test instance,
 * Dispose and the tests unregister every object they subscribed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using EW_Server.IOC;
using EW_Server.Messages;
using EW_Server.Messages.EventLoggingMessages;
using EW_Server.Messages.MessagingMessages;
using EW_Server.Messages.RackMessages;
using EW_Server.Messages.RecordMessages;
using EW_Server.Services;
using EW_Server.Services.MessagingServices;
using EW_Server.Services.MeterServices;
using EW_Server.Services.SegmentInfoServices;
using EW_Server.Services_NAudio;
using EW_Server.Timers;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using EW.Tests.Helpers;
using Model;
using Xunit;
using static EW.Enums;
using static EW.Errors;

namespace EW.Tests
{
    /// <summary>
    /// The recording chain below the sound card: one left and one right source, eight bins in a
    /// temporary folder, recorders with no device (NAudio's WASAPI is Windows COM).
    /// </summary>
    public class RecordingChainTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own empty root.
        /// Folders appear under it only when a recording is set up, which the first test relies on.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "ew7_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Messages can arrive from timer and mail threads, so every read and write of this list
        /// takes its lock.
        /// </summary>
        readonly List<object> sent = new List<object>();
        readonly ObservableCollection<Source> left = new ObservableCollection<Source> { new Source(0) };
        readonly ObservableCollection<Source> right = new ObservableCollection<Source> { new Source(100) };
        /// <summary>
        /// Both sources use entry 0 of the recorder and button collections; the right source's
        /// buttons live in buttonsRight.
        /// </summary>
        readonly ObservableCollection<Recorder> recorders = new ObservableCollection<Recorder> { new Recorder() };
        readonly ObservableCollection<RecordButtonParam> buttons = new ObservableCollection<RecordButtonParam> { new RecordButtonParam() };
        readonly ObservableCollection<RecordButtonParam> buttonsRight = new ObservableCollection<RecordButtonParam> { new RecordButtonParam() };
        readonly RecordControlService control;

        public RecordingChainTests()
        {
            // The container is shared by all test instances, so registration happens once. Each
            // instance then overwrites the configuration and the rack contents below.
            if (!SimpleIoc.Default.IsRegistered<IAppConfigService>()) SimpleIoc.Default.Register<IAppConfigService, AppConfigService>();
            if (!SimpleIoc.Default.IsRegistered<IRackService>()) SimpleIoc.Default.Register<IRackService, RackService>();
            // One source matches the single-entry collections above.
            SimpleIoc.Default.GetInstance<IAppConfigService>().SetAppConfig(new AppConfig { NumSources = 1 });
            IRackService rack = SimpleIoc.Default.GetInstance<IRackService>();
            rack.SetAppSettings(new AppSettings());
            rack.SetSources(left, right);
            // Both sources are enabled for log and remote recording, on a 15-minute interval, with
            // file type 1 (mp3).
            foreach (Source s in left.Concat(right))
            {
                s.SourceName = "Src" + s.SourceID;
                s.SourceEnabled = s.LogEnabled = s.RemoteEnabled = true;
                s.intRecordInterval = 15;
                s.LogFileType = s.RemoteFileType = 1;
            }
            // Dual-mono right mode puts the right source on set B of recorder 0 (the _B recorders
            // and captures).
            right[0].DualMonoMode = DUAL_MONO_MODE.DUAL_MONO_RIGHT;
            var bins = new ObservableCollection<Bin>();
            for (int i = 0; i < 8; i++) bins.Add(new Bin { Location = root });
            control = new RecordControlService(left, right, recorders, new ObservableCollection<Fader>(), buttons, buttonsRight, bins);
            // The true argument also delivers messages of derived types, so this handler sees
            // every message sent through Messenger.Default.
            Messenger.Default.Register<object>(this, true, m => { lock (sent) sent.Add(m); });
        }

        public void Dispose()
        {
            // The control service subscribes itself, so it is unregistered here as well; otherwise
            // its handlers would still react to messages from later tests.
            Messenger.Default.Unregister(this);
            Messenger.Default.Unregister(control);
            if (Directory.Exists(root)) Directory.Delete(root, true);
        }

        List<EventReportItem> Events()
        {
            // Returns a copy taken under the lock, so callers can enumerate it while messages keep
            // arriving.
            lock (sent)
                return sent.OfType<EventLoggingMessage>().Select(m => m.ReportItem).ToList();
        }

        /// <summary>
        /// The tag is the SourceID; the channel mode is always STEREO here and the last flag false.
        /// </summary>
        static void Send(int tag, RECORD_TYPE type, DUAL_MONO_MODE mode, RECORD_ACTION action)
        {
            Messenger.Default.Send(new RecordStateChangedMessage(tag, type, mode, CHANNEL_MODE.STEREO, action, false));
        }

        string DayFolder(string sourceName)
        {
            // Builds root, then source name, then a day folder in the yyyyMMdd_dddd format, where
            // the service creates a source's recordings.
            return Path.Combine(root, sourceName, DateTime.Now.ToString("yyyyMMdd_dddd"));
        }

        [Fact]
        public void Start_SourceOrModeNotEnabled_NothingHappens()
        {
            // The left source is disabled as a whole, the right source only for remote, so neither
            // start may create folders, log events or switch a button on.
            left[0].SourceEnabled = false;
            Send(0, RECORD_TYPE.Log, DUAL_MONO_MODE.DUAL_MONO_NONE, RECORD_ACTION.START);
            right[0].RemoteEnabled = false;
            Send(100, RECORD_TYPE.Remote, DUAL_MONO_MODE.DUAL_MONO_RIGHT, RECORD_ACTION.START);

            Assert.False(Directory.Exists(root));
            Assert.Empty(Events());
            Assert.False(buttons[0].IsOn_Log);
            Assert.False(buttonsRight[0].IsOn_Remote);
            // The next segment is still scheduled one interval ahead: a call at 10:07 sets a time
            // after 10:07 and no later than 10:22.
            Assert.True(left[0].dtNextRecord > DateTime.Now && left[0].dtNextRecord <= DateTime.Now.AddMinutes(15));
        }

        [Fact]
        public void Start_WithoutDevice_FolderAndFileNamed_ErrorLogged_ButtonStaysOff()
        {
            // Channel modes are set on the right source only, so the assert on set B shows where
            // it takes them from.
            right[0].ChannelMode_Log = right[0].ChannelMode_Remote = CHANNEL_MODE.MONO_R_TO_STEREO;
            // The left start goes to set A; both starts of the right source go to set B.
            Send(0, RECORD_TYPE.Manual, DUAL_MONO_MODE.DUAL_MONO_NONE, RECORD_ACTION.START);
            Send(100, RECORD_TYPE.Remote, DUAL_MONO_MODE.DUAL_MONO_RIGHT, RECORD_ACTION.START);
            Send(100, RECORD_TYPE.Log, DUAL_MONO_MODE.DUAL_MONO_RIGHT, RECORD_ACTION.START);

            RecorderDetails log = recorders[0].Recorder_Log_A, remote = recorders[0].Recorder_Remote_B;
            // Set B takes the right source's channel modes.
            Assert.Equal(CHANNEL_MODE.MONO_R_TO_STEREO, recorders[0].Recorder_Log_B.channel_mode);
            Assert.Equal(CHANNEL_MODE.MONO_R_TO_STEREO, remote.channel_mode);
            // Names are a tilde, three two-digit groups and three digits, then the mp3 extension
            // of file type 1.
            Assert.Matches(@"^~\d\d_\d\d_\d\d_\d{3}\.mp3$", log.strFileName);
            Assert.Matches(@"^~\d\d_\d\d_\d\d_\d{3}\.mp3$", remote.strFileName);
            // The expected path is joined with backslashes, so this assert holds only where that
            // is the path separator.
            Assert.Equal(root + "\\Src0\\" + DateTime.Now.ToString("yyyyMMdd_dddd") + "\\" + log.strFileName, log.strFilePath);
            Assert.True(Directory.Exists(DayFolder("Src0")));
            Assert.True(Directory.Exists(DayFolder("Src100")));
            // Set A reports the missing device as such, set B (the right source) as a general error.
            Assert.Equal("RECORD_DEVICE_NOT_FOUND RECORD_GENERAL_ERROR RECORD_GENERAL_ERROR", string.Join(" ", Events().Select(e => e.Error)));
            Assert.All(Events(), e => Assert.Equal(SEVERITY.CRITICAL, e.Severity));
            Assert.False(buttons[0].IsOn_Manual);
            Assert.False(buttonsRight[0].IsOn_Remote || buttonsRight[0].IsOn_Log);
        }

        [Fact]
        public void Stop_TurnsButtonOff_LogsEvent_PushesNextSegmentAway()
        {
            buttons[0].IsOn_Log = true;
            buttonsRight[0].IsOn_Remote = true;
            // Recording is on, but no buffer has yet arrived to create the encoder.
            NAudioCapture capture = Capture("_NAudioCaptures_A"), captureRight = Capture("_NAudioCaptures_B");
            // The recording flags are set with no encoder behind them, so the stop has to work
            // when no buffer has created one.
            capture.IsRecording_Log = captureRight.IsRecording_Remote = true;
            Send(0, RECORD_TYPE.Log, DUAL_MONO_MODE.DUAL_MONO_NONE, RECORD_ACTION.STOP);
            Send(100, RECORD_TYPE.Remote, DUAL_MONO_MODE.DUAL_MONO_RIGHT, RECORD_ACTION.STOP);

            Assert.False(buttons[0].IsOn_Log);
            Assert.False(buttonsRight[0].IsOn_Remote);
            // A stop pushes the next segment more than 99 years ahead, so the logger timer does
            // not start a new one.
            Assert.True(left[0].dtNextRecord > DateTime.Now.AddYears(99));
            List<EventReportItem> events = Events();
            Assert.Equal("LogRecordStateChanged RemoteRecordStateChanged", string.Join(" ", events.Select(e => e.Event)));
            Assert.Equal(new[] { "Log Record Stop", "Remote Record Stop" }, events.Select(e => e.Details));
            // Both events report source number 0, including the one sent for the right source with
            // tag 100.
            Assert.Equal(new[] { 0, 0 }, events.Select(e => e.SourceNumber));
            Assert.All(events, e => Assert.Equal(REPORT_TYPE.REPORT_EVENT, e.Type));
        }

        static T Field<T>(object owner, string name)
        {
            // Reads a private instance field by name; an unknown name makes GetField return null,
            // and the GetValue call then throws.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>The first capture of a set of the service, its live device a placeholder.</summary>
        NAudioCapture Capture(string set)
        {
            // GetUninitializedObject builds a WasapiCapture without running a constructor, so
            // Capture is not null yet no audio device is opened.
            NAudioCapture capture = Field<ObservableCollection<NAudioCapture>>(Field<NAudioRecordService>(control, "recordService_NAudio"), set)[0];
            capture.Capture = (NAudio.CoreAudioApi.WasapiCapture)FormatterServices.GetUninitializedObject(typeof(NAudio.CoreAudioApi.WasapiCapture));
            return capture;
        }

        [Fact]
        public void SetupSave_ShutsTheOldCapturesDown_SoARecordingStartedBeforeItStops()
        {
            // A log recording on the capture the service started with, its encoder input a stream
            // (there is no sound card or encoder here).
            // The right source's on set B, whose live capture is a placeholder.
            var service = Field<NAudioRecordService>(control, "recordService_NAudio");
            NAudioCapture capture = Field<ObservableCollection<NAudioCapture>>(service, "_NAudioCaptures_A")[0];
            NAudioCapture captureRight = Field<ObservableCollection<NAudioCapture>>(service, "_NAudioCaptures_B")[0];
            captureRight.Capture = (NAudio.CoreAudioApi.WasapiCapture)FormatterServices.GetUninitializedObject(typeof(NAudio.CoreAudioApi.WasapiCapture));
            foreach (NAudioCapture c in new[] { capture, captureRight })
            {
                // The encoder is built the same way, with only its ffmpegIn set to a MemoryStream,
                // so whatever the capture writes or closes stays in memory.
                var encoder = (CaptureProcess)FormatterServices.GetUninitializedObject(typeof(CaptureProcess));
                encoder.ffmpegIn = new MemoryStream();
                // The encoder field is private, so it is set by reflection.
                typeof(NAudioCapture).GetField("captureProcess_Log", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, encoder);
                c.IsRecording_Log = true;
            }

            // As Rack.UpdateSources and Rack.UpdateSoundcard call it after a setup save.
            control.UpdateRecordControlService(left, right, recorders, new ObservableCollection<Fader>(), buttons, buttonsRight);

            // After the update the old captures are no longer recording, and set B's capture has
            // been released (set to null).
            Assert.False(capture.IsRecording_Log);
            Assert.False(captureRight.IsRecording_Log);
            Assert.Null(captureRight.Capture);
        }

        [Fact]
        public void StopAll_StopsTheRightSourcesRemoteRecordingOnSetB_WritesItsSegmentInfo_AndReleasesTheCapture()
        {
            NAudioCapture captureRight = Capture("_NAudioCaptures_B");
            var encoder = (CaptureProcess)FormatterServices.GetUninitializedObject(typeof(CaptureProcess));
            encoder.ffmpegIn = new MemoryStream();
            // This time the encoder goes into the remote field, matching the remote recording that
            // StopAll must end.
            typeof(NAudioCapture).GetField("captureProcess_Remote", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(captureRight, encoder);
            captureRight.IsRecording_Remote = true;
            // The recorder's folder and file name decide where the segment info lands:
            // "~10_00_00_000.mp3" gives "10_00_00_000.dat" in the same folder.
            recorders[0].Recorder_Remote_B.strFolderPath = DayFolder("Src100");
            recorders[0].Recorder_Remote_B.strFileName = "~10_00_00_000.mp3";

            // As Rack sends it on shutdown.
            Messenger.Default.Send(new StopAllRecordingMessage(true, false, false));

            Assert.False(captureRight.IsRecording_Remote);
            Assert.True(File.Exists(Path.Combine(DayFolder("Src100"), "10_00_00_000.dat")));
            Assert.Null(captureRight.Capture);
        }

        [Fact]
        public void LoggerTimer_RollsSegmentOver_AndSegmentInfoGoesBesideTheFile()
        {
            // Due one second ago, the left source rolls over on the timer's first pass; the right
            // source is kept far in the future so it stays out of the test.
            DateTime due = DateTime.Now.AddSeconds(-1);
            left[0].dtNextRecord = due;
            right[0].dtNextRecord = DateTime.Now.AddYears(100);
            new LoggerRecordTimer(left, right);
            // Waits up to 50 × 100 ms = 5 s for the timer to move the due time, then 300 ms more
            // for the rollover's recorder work.
            for (int i = 0; i < 50 && left[0].dtNextRecord == due; i++) Thread.Sleep(100);
            Thread.Sleep(300);

            // The next time is the old due time plus 15 minutes, not now plus 15 minutes, so the
            // schedule does not drift.
            Assert.Equal(due.AddMinutes(15), left[0].dtNextRecord);
            RecorderDetails log = recorders[0].Recorder_Log_A;
            // Segments started by the timer carry no millisecond group, unlike the starts sent
            // above.
            Assert.Matches(@"^~\d\d_\d\d_\d\d\.mp3$", log.strFileName);
            // With no device the new segment does not start: its error is logged, and no start.
            Assert.Equal(ERROR.RECORD_DEVICE_NOT_FOUND, Events().Single().Error);

            // What StopRecording_Log does once a device has recorded the segment.
            new SegmentInfoService().CreateSegmentInfo(log);
            // Substring(1, 8) drops the tilde and keeps the three groups: "~10_15_00.mp3" gives
            // "10_15_00.dat".
            string dat = Path.Combine(DayFolder("Src0"), log.strFileName.Substring(1, 8) + ".dat");
            using (var reader = new BinaryReader(File.OpenRead(dat)))
            {
                // The file holds the record timestamp's ticks as an Int64, then a length-prefixed
                // string (empty here), then the channel count as an Int32.
                Assert.Equal(log.TimeStamp_Record.Ticks, reader.ReadInt64());
                Assert.Equal("", reader.ReadString());
                Assert.Equal(log.intChannels, reader.ReadInt32());
            }
        }

        [Fact]
        public void SourcePanels_ExistingSourcesOnly_DualMonoAddsTheRightPanelOnTheSameCard()
        {
            // A second card adds left[1], which does not exist, and right[1], which does; only the
            // first card's pair ends up with panels.
            left.Add(new Source(1));
            right.Add(new Source(101));
            left[0].SourceExists = right[0].SourceExists = right[1].SourceExists = true;
            left[0].ModeSelector = 2;
            left[0].FaderLock = true;
            recorders.Add(new Recorder());
            buttons.Add(new RecordButtonParam());
            buttonsRight.Add(new RecordButtonParam());

            ObservableCollection<SourcePanel> panels = new SourcePanelDataService().GetSourcePanels(left, right,
                new ObservableCollection<Soundcard> { new Soundcard(), new Soundcard() }, recorders,
                new ObservableCollection<Meter> { new Meter(), new Meter() }, new ObservableCollection<Fader> { new Fader(), new Fader() },
                buttons, buttonsRight);

            // The right panel follows its left partner on the same card.
            Assert.Equal(new[] { left[0], right[0] }, panels.Select(p => p.Source));
            // It shares that card's recorder and the left panel's meter but takes buttonsRight[0],
            // and the left source's fader lock is not carried over to it.
            Assert.Same(recorders[0], panels[1].Recorder);
            Assert.Same(panels[0].Meter, panels[1].Meter);
            Assert.Same(buttonsRight[0], panels[1].RecordButtonParam);
            Assert.Equal(new[] { true, false }, panels.Select(p => p.FaderLock));
        }

        [Fact]
        public void Faders_OfTheLeftAndRightPanels_SpanTheVolumeScalar_AndReachTheRecorderTheyShare()
        {
            left[0].SourceExists = right[0].SourceExists = true;
            left[0].ModeSelector = 2;
            ObservableCollection<SourcePanel> panels = new SourcePanelDataService().GetSourcePanels(left, right,
                new ObservableCollection<Soundcard> { new Soundcard() }, recorders, new ObservableCollection<Meter> { new Meter() },
                new ObservableCollection<Fader> { new Fader() }, buttons, buttonsRight);
            control.OnStartup = false;
            // Console output is captured to show that no handler wrote an exception; the finally
            // block restores the original writer for later tests.
            var console = new StringWriter();
            TextWriter before = Console.Out;
            Console.SetOut(console);
            try
            {
                // The fader's tag is the panel's SourceID; SetVolume returns quietly for a recorder
                // with no device, while a tag with no recorder writes its exception to the console.
                foreach (SourcePanel panel in panels)
                    Messenger.Default.Send(new FaderLevelChangedMessage(panel.Source.SourceID, IntPtr.Zero, 0, panel.FaderMaximum));
            }
            finally { Console.SetOut(before); }

            Assert.Equal(new[] { 0, 100 }, panels.Select(p => p.Source.SourceID));
            Assert.All(panels, p => Assert.Equal((0.0, 1.0), (p.FaderMinimum, p.FaderMaximum)));
            // Nothing was written, so both tags found a recorder.
            Assert.Equal("", console.ToString());
        }

        [Fact]
        public void Meter_SilenceLongerThanDelay_RaisesAlarmOnce_LogsAndMailsItThroughTheOneSendEmailService()
        {
            // Only the left channel is watched, with a threshold of -60 and a delay of 0.
            var meters = new ObservableCollection<Meter> { new Meter { SDEnabled_Left = true, SDThreshold_Left = -60, SDDelay_Left = 0 } };
            using (var smtp = new SmtpListener())
            {
                IRackService rack = SimpleIoc.Default.GetInstance<IRackService>();
                // Mail goes to the listener's port, and the one recipient is tied to source 0, so
                // a mail to that address shows which source raised the alert.
                rack.SetSMTPConfig(new SMTPConfig { SMTPServerName = "127.0.0.1", Port = smtp.Port, Sender = "server@example.org", Username = "", Password = "", EnableSSL = false });
                rack.SetMessageRecipients(new List<MessageRecipient> { new MessageRecipient { EmailAddress = "src0@example.org", SourceIDs = new List<int> { 0 } } });
                var meterService = new MeterService();
                var sendEmailService = new SendEmailService();    // the one Rack.LoadServices creates
                try
                {
                    // The level a loud recorder with a device left before this one, which has none.
                    typeof(MeterService).GetField("capturedMeterValue_L", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(meterService, 0.5f);
                    meterService.GetLevels(meters, recorders);
                    // The first reading marks the alarm as pending without raising it.
                    Assert.True(meters[0].SDAlarmPending_Left);
                    Assert.False(meters[0].SDAlarm_Left);
                    // Waiting 20 ms exceeds the zero delay, so the next reading raises the alarm;
                    // the reading after that must not raise it again.
                    Thread.Sleep(20);
                    meterService.GetLevels(meters, recorders);
                    meterService.GetLevels(meters, recorders);

                    // One mail must arrive within 10 s; finding no second mail within the next 500
                    // ms shows that the alarm was mailed once.
                    Assert.True(smtp.Mails.TryTake(out List<string> to, 10000));
                    Assert.Equal(new[] { "src0@example.org" }, to);
                    Assert.False(smtp.Mails.TryTake(out to, 500));
                    // The next alert is mailed once: the meter left no SendEmailService of its own registered.
                    Messenger.Default.Send(new SendMessageMessage(new MessageItem(MESSAGING_TYPE.SILENCE_CLEARED, "Src0", 0)));
                    Assert.True(smtp.Mails.TryTake(out to, 10000));
                    Assert.False(smtp.Mails.TryTake(out to, 500));
                }
                finally
                {
                    // Both objects subscribed to Messenger.Default, so they are unregistered here;
                    // otherwise later tests would trigger them.
                    Messenger.Default.Unregister(meterService);
                    Messenger.Default.Unregister(sendEmailService);
                }
            }
            // The left alarm also raises the combined LR alarm, while the right channel stays
            // untouched.
            Assert.True(meters[0].SDAlarm_Left && meters[0].SDAlarm_LR);
            Assert.False(meters[0].SDAlarm_Right || meters[0].SDAlarmPending_Right);
            // Single also proves that exactly one event was logged for the whole alarm.
            EventReportItem alarm = Events().Single();
            Assert.Equal(new object[] { REPORT_TYPE.REPORT_SILENCE, EVENT.SilenceStateChanged, EVENT_STATE.Detected, 0 },
                new object[] { alarm.Type, alarm.Event, alarm.State, alarm.SourceNumber });
            // Exactly one status change was sent, and it carries the summary alarm.
            lock (sent) Assert.True(sent.OfType<SDStatusChangedMessage>().Single().SDSummaryAlarm);
        }
    }
}
