/*
 * Drives the server's startup, save and shutdown steps through the services, repositories and
 * messages those steps use, without running the full Rack constructor. RegisterIOC replaces the
 * shared IoC registrations for the app config and the rack service, so each test sees the source
 * count of the licence it passes in. Where a Rack instance is needed, it is created without its
 * constructor and its collections are filled by hand. Recipients and services that listen on the
 * default messenger go through Registered so that Dispose can unregister them. Timer handlers are
 * run by reflection through Tick rather than by waiting for real timers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using DAL;
using EW.Tests.Helpers;
using EW_Server.Classes;
using EW_Server.IOC;
using EW_Server.Messages;
using EW_Server.Messages.MessagingMessages;
using EW_Server.Messages.RecordMessages;
using EW_Server.Messages.SystemMessages;
using EW_Server.Pipes;
using EW_Server.Services;
using EW_Server.Services.EW_Services;
using EW_Server.Services.MessagingServices;
using EW_Server.Services.SourceServices;
using EW_Server.Services.MeterServices;
using EW_Server.Timers;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;
using Xunit;
using static EW.Enums;
using static EW.Errors;

namespace EW.Tests
{
    /// <summary>
    /// The start (issue 10). Rack's constructor exits the process when the licence check refuses,
    /// and it does here (DalTests has the refusal, DalDbTests provisions the database as
    /// Rack.CreateDBTables does), so the steps it runs behind the check are run through the
    /// classes each step calls, in the order Rack calls them.
    /// </summary>
    public class StartTests : IDisposable
    {
        /// <summary>
        /// Every object whose messenger registrations must end with the test; filled by Registered
        /// and emptied from the messenger in Dispose.
        /// </summary>
        private readonly List<object> registered = new List<object>();

        /// <summary>
        /// Messenger.Default is one shared instance, so handlers left registered by one test would
        /// still react to messages sent by later tests.
        /// </summary>
        public void Dispose()
        {
            foreach (object o in registered)
                Messenger.Default.Unregister(o);
        }

        /// <summary>
        /// Records the object for unregistering in Dispose and returns it unchanged, so a
        /// constructor call can be wrapped inline.
        /// </summary>
        private T Registered<T>(T o)
        {
            registered.Add(o);
            return o;
        }

        /// <summary>As Rack.RegisterIOC, with the licence's source count.</summary>
        private static IRackService RegisterIOC(ServerLicense serverLicense)
        {
            // Both services are removed first, because SimpleIoc keeps registrations across tests
            // and an earlier test's config would otherwise decide the source count.
            if (SimpleIoc.Default.IsRegistered<IAppConfigService>())
                SimpleIoc.Default.Unregister<IAppConfigService>();
            if (SimpleIoc.Default.IsRegistered<IRackService>())
                SimpleIoc.Default.Unregister<IRackService>();

            // Only the licence's source count is copied into the config; the rack service reads it
            // from the app config service to bound the sources it lists.
            AppConfig appConfig = new AppConfig() { NumSources = serverLicense.NumberOfSources };
            // The config must be set on the instance SimpleIoc returns, since later GetInstance
            // calls hand out that same instance.
            SimpleIoc.Default.Register<IAppConfigService>(() => { return new AppConfigService(); });
            SimpleIoc.Default.GetInstance<IAppConfigService>().SetAppConfig(appConfig);
            SimpleIoc.Default.Register<IRackService>(() => { return new RackService(); });
            return SimpleIoc.Default.GetInstance<IRackService>();
        }

        /// <summary>
        /// Eight sources with consecutive IDs from first, each named "S" followed by its ID;
        /// enabled sets both SourceExists and SourceEnabled.
        /// </summary>
        private static ObservableCollection<Source> Sources(int first, bool enabled) =>
            new ObservableCollection<Source>(Enumerable.Range(first, 8).Select(i =>
                new Source(i) { SourceName = "S" + i, SourceExists = enabled, SourceEnabled = enabled }));

        [Fact]
        public void RegisterIOC_TheLicensedSourceCount_BoundsTheActiveSourcesListed()
        {
            IRackService rack = RegisterIOC(new ServerLicense { NumberOfSources = 2 });
            rack.SetSources(Sources(0, true), Sources(100, true));

            // With a licensed count of 2, only the first two positions of the eight left and eight
            // right sources are listed, left then right at each position: 0, 100, 1, 101.
            Assert.Equal(new[] { 0, 100, 1, 101 }, new SourceService().GetAllActiveSources().Select(s => s.SourceID));
        }

        [Fact]
        public void UpdateHandlers_SaveTheChangedSourceSoundcardBinAndMeter_AndLoadModelsLoadsThemIntoTheRackService()
        {
            // An eight-hex-character suffix makes the name unique to this run, so reading it back
            // proves this save wrote it rather than an earlier one.
            string name = "start-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            IRackService rack = RegisterIOC(new ServerLicense { NumberOfSources = 8 });
            ISourceRepository sourceRepository = new SourceRepository();
            ISoundcardRepository soundcardRepository = new SoundcardRepository();
            IBinRepository binRepository = new BinRepository();
            IMeterRepository meterRepository = new MeterRepository();

            // Rack.UpdateSource, UpdateSoundcard, UpdateBin and UpdateMeter save as follows.
            Source source = new Source(7) { SourceName = name, SourceExists = true, SourceEnabled = true };
            // An empty string from SaveSource means the save succeeded; the source is saved at
            // index 7 to match the reads of position 7 below.
            Assert.Equal("", sourceRepository.SaveSource(source, 7));
            ObservableCollection<Soundcard> soundcards = soundcardRepository.GetSoundcardsSelected(8);
            soundcards[7].name_MMDevice = name;
            Assert.Equal("", soundcardRepository.SaveSoundcardsForSources(soundcards));
            ObservableCollection<Bin> bins = binRepository.GetBins();
            bins[3].Location = Path.GetTempPath();
            // The bins and meters are saved through copies made by their repositories, as the
            // update handlers do, rather than the lists just read.
            Assert.Equal(ERROR.NO_ERROR, binRepository.SaveBins(binRepository.GetBinsCopy(bins)));
            ObservableCollection<Meter> meters = new MeterService().GetMeters();
            meters[7].SDThreshold_Left = -37;
            meters[7].SDAlarm_Left = true;
            Assert.Equal(ERROR.NO_ERROR, meterRepository.SaveMeters(meterRepository.GetMetersCopy(meters, true)));

            // The finally block runs whether or not the assertions pass, so the saved source data
            // is removed either way.
            try
            {
                // Rack.LoadModels loads and hands on as follows.
                rack.SetSources(sourceRepository.GetSources(8, false), sourceRepository.GetSources(8, true));
                rack.SetSoundcards(soundcardRepository.GetSoundcardsSelected(8));
                rack.SetBins(binRepository.GetBins());
                rack.SetMeters(new MeterService().GetMeters());

                Assert.Equal(name, rack.GetSources()[7].SourceName);
                Assert.Equal(name, rack.GetSoundcards()[7].name_MMDevice);
                Assert.Equal(Path.GetTempPath(), rack.GetBins()[3].Location);
                Assert.Equal(new object[] { -37, false }, new object[] { rack.GetMeters()[7].SDThreshold_Left, rack.GetMeters()[7].SDAlarm_Left });
            }
            finally
            {
                // Deletes a source file under the common application data folder so that the data
                // saved above does not stay behind.
                File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\EchoWave\Latitude\Server\Source_8.xml");
            }
        }

        [Fact]
        public void AMeterSave_LeavesTheRackServicesGPIODevicesAndMonitorMapsAsTheirWindowsSetThem()
        {
            IRackService rack = RegisterIOC(new ServerLicense { NumberOfSources = 8 });
            // Rack as LoadModels and LoadRackView leave it; its constructor ends at the licence check here.
            Rack started = (Rack)FormatterServices.GetUninitializedObject(typeof(Rack));
            // A licence with no sources; with empty lists everywhere, the meter update has no
            // sources or recorders to walk.
            started.ServerLicense = new ServerLicense { NumberOfSources = 0 };
            started.sources = started.sources_Right = new ObservableCollection<Source>();
            started.soundcards_selected = new ObservableCollection<Soundcard>();
            started.bins = new ObservableCollection<Bin>();
            started.recorders = new ObservableCollection<Recorder>();
            started.faders = new ObservableCollection<Fader>();
            started.recordButtonParams = started.recordButtonParams_Right = new ObservableCollection<RecordButtonParam>();
            started.gpioDevices = new ObservableCollection<GPIO>();
            started.monitorMaps = new ObservableCollection<MonitorMap>();
            ObservableCollection<GPIO> edited = new ObservableCollection<GPIO>();
            ObservableCollection<MonitorMap> editedMaps = new ObservableCollection<MonitorMap>();
            // The rack service holds its own GPIO and monitor map lists, standing for what their
            // setup windows stored, distinct from the empty ones on the Rack.
            rack.SetGPIODevices(edited);
            rack.SetMonitorMaps(editedMaps);

            // If the meter update pushed the Rack's own GPIO or monitor map lists into the rack
            // service, the Same checks below would fail.
            started.UpdateMeter(new MeterService().GetMeters());

            Assert.Same(edited, rack.GetGPIODevices());
            Assert.Same(editedMaps, rack.GetMonitorMaps());
        }

        /// <summary>
        /// Handlers whose name starts with "OnTick" get two null arguments and every other handler
        /// gets one, matching how many parameters each takes.
        /// </summary>
        private static void Tick(object timer, string method) =>
            timer.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(timer, new object[method.StartsWith("OnTick") ? 2 : 1]);

        [Fact]
        public void ASourcesSave_PutsTheSavedSourcesWhereTheTimersLook_SoADueLogGetsOneNewSegment()
        {
            // The rack service needs app settings set before the timers read them; default
            // settings are used.
            RegisterIOC(new ServerLicense { NumberOfSources = 8 }).SetAppSettings(new AppSettings());
            // Rack as LoadModels and StartTimers leave it; its constructor ends at the licence check here.
            Rack started = (Rack)FormatterServices.GetUninitializedObject(typeof(Rack));
            // The collections below are the ones the record control service and the logger timer
            // are built over, so both see whatever UpdateSources stores in them.
            started.ServerLicense = new ServerLicense { NumberOfSources = 8 };
            started.sources = Sources(0, false);
            started.sources_Right = Sources(100, false);
            started.soundcards_selected = new ObservableCollection<Soundcard>(Enumerable.Range(0, 8).Select(i => new Soundcard()));
            started.recorders = new ObservableCollection<Recorder>(Enumerable.Range(0, 8).Select(i => new Recorder()));
            started.meters = new ObservableCollection<Meter>(Enumerable.Range(0, 8).Select(i => new Meter()));
            started.faders = new ObservableCollection<Fader>(Enumerable.Range(0, 8).Select(i => new Fader()));
            started.recordButtonParams = new ObservableCollection<RecordButtonParam>(Enumerable.Range(0, 8).Select(i => new RecordButtonParam()));
            started.recordButtonParams_Right = new ObservableCollection<RecordButtonParam>(Enumerable.Range(0, 8).Select(i => new RecordButtonParam()));
            started.bins = new ObservableCollection<Bin>(Enumerable.Range(0, 8).Select(i => new Bin()));
            started.RecordControlService = Registered(new RecordControlService(started.sources, started.sources_Right, started.recorders,
                started.faders, started.recordButtonParams, started.recordButtonParams_Right, started.bins));
            // Rack.StartTimers; its ticks are run by hand below.
            var timer = Registered(new LoggerRecordTimer(started.sources, started.sources_Right));
            // The shutdown handler runs first, with a null message, so the only ticks the test
            // counts are the two run by hand below.
            Tick(timer, "OnSystemShutdownPendingMessageReceived");
            // Collects the tag of every new-segment log message, as a concurrent queue in case a
            // message arrives off the test thread.
            var segments = new ConcurrentQueue<int>();
            Messenger.Default.Register<RecordStateChangedMessage>(Registered(new object()),
                m => { if (m.Record_Type == RECORD_TYPE.Log_NewSegment) segments.Enqueue(m.Tag); }, true);

            // The source setup saves its copies; in them source 3 is due for its next segment.
            ISourceRepository repository = new SourceRepository();
            // Copies are edited rather than the Rack's own lists, so source 3 is only due if
            // UpdateSources carries the saved copies into the lists the timer holds.
            ObservableCollection<Source> saved = repository.GetSourcesCopy(started.sources);
            saved[3].intRecordInterval = 15;
            saved[3].dtNextRecord = DateTime.Now;
            // After the sources, UpdateSources looks the recorders up on the sound card (Windows COM).
            Assert.Throws<DllNotFoundException>(() => started.UpdateSources(saved, repository.GetSourcesCopy(started.sources_Right)));
            // The assertion below still needs UpdateSources to have stored the saved sources
            // before the recorder lookup threw. Two ticks must still give one segment, so the
            // second tick must not open another for source 3.
            Tick(timer, "OnTick_LoggerRecord");
            Tick(timer, "OnTick_LoggerRecord");

            Assert.Equal(new[] { 3 }, segments);
        }

        [Fact]
        public void PipeServer_ListsTheActiveSources_AndTakesARecordCommand()
        {
            // Two licensed sources with only the left ones enabled, so the listing holds sources 0
            // and 1.
            IRackService rack = RegisterIOC(new ServerLicense { NumberOfSources = 2 });
            rack.SetSources(Sources(0, true), Sources(100, false));
            var received = new BlockingCollection<RecordStateChangedMessage>();
            // The handler adds to a blocking collection so the test can wait up to five seconds
            // for a message that may be sent on the pipe server's thread.
            Messenger.Default.Register<RecordStateChangedMessage>(Registered(new object()), m => received.Add(m));
            // A new pipe name per run keeps this server apart from any other pipe server running
            // at the same time.
            string pipeName = "ew-pipe-" + Guid.NewGuid().ToString("N");

            new NPServerSyn().StartServer(pipeName);
            // Connects with a five-second timeout, sends the four request bytes and reads up to
            // 256 bytes of reply.
            byte[] ListSources(NamedPipeClientStream client)
            {
                client.Connect(5000);
                client.Write(new byte[] { 1, 2, 0, 0 }, 0, 4);
                byte[] reply = new byte[256];
                // n starts at 1 so the loop runs at least once; it stops when the buffer is full
                // or Read returns 0 because the server has closed the pipe.
                for (int read = 0, n = 1; read < reply.Length && n > 0; read += n)
                    n = client.Read(reply, read, reply.Length - read);
                return reply;
            }
            byte[] packet;
            int ack;
            using (var client = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
            {
                packet = ListSources(client);
                // A second command on the same connection; the assertions below expect one
                // acknowledgement byte and a message with tag 1, the Remote type and the START
                // action.
                client.Write(new byte[] { 16, 4, 1, (byte)RECORD_TYPE.Remote, (byte)RECORD_ACTION.START, 0 }, 0, 6);
                ack = client.ReadByte();
            }

            // Each entry in the reply is an ID byte, a length byte and that many name bytes; here
            // entries for sources 0 and 1 with names "S0" and "S1", then the closing bytes.
            Assert.Equal(new byte[] { 101, 0, 0, 2, (byte)'S', (byte)'0', 1, 2, (byte)'S', (byte)'1', 254, 255, 0 }, packet.Take(13));
            Assert.Equal(11, ack);
            Assert.True(received.TryTake(out RecordStateChangedMessage message, 5000));
            Assert.Equal(new object[] { 1, RECORD_TYPE.Remote, RECORD_ACTION.START, true },
                new object[] { message.Tag, message.Record_Type, message.Action, message.SourceIDOnly });

            // The server waits for the next client once one has gone. Sixteen sources named
            // "Studio mic 000" and so on need more than the 256-byte reply: the first fifteen are listed.
            rack = RegisterIOC(new ServerLicense { NumberOfSources = 8 });
            // Eight licensed positions on both sides give sixteen enabled sources, each name 14
            // bytes long, so each entry takes 16 bytes.
            ObservableCollection<Source> left = Sources(0, true), right = Sources(100, true);
            foreach (Source s in left.Concat(right))
                s.SourceName = "Studio mic " + s.SourceID.ToString("000");
            rack.SetSources(left, right);
            using (var client = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
            {
                // Run on a task with a five-second wait, so a server that never answers the second
                // client fails the test instead of blocking it.
                var listing = System.Threading.Tasks.Task.Run(() => ListSources(client));
                Assert.True(listing.Wait(5000));
                packet = listing.Result;
            }

            // The entries start at offset 2; the first one is source 0 with a 14-byte name.
            Assert.Equal(new byte[] { 101, 0, 0, 14 }, packet.Take(4));
            // Entry 14, the fifteenth, begins at 2 + 14 * 16 = 226 and holds ID 7, since left and
            // right sources alternate by position.
            Assert.Equal(new byte[] { 7, 14 }, packet.Skip(2 + 14 * 16).Take(2));
            Assert.Equal("Studio mic 007", System.Text.Encoding.UTF8.GetString(packet, 4 + 14 * 16, 14));
            // The closing bytes start at 2 + 15 * 16 = 242 and end at byte 245; a sixteenth entry
            // would need 2 + 16 * 16 + 3 = 261 bytes, more than the 256-byte reply.
            Assert.Equal(new byte[] { 254, 255, 0 }, packet.Skip(2 + 15 * 16).Take(3));
        }

        [Fact]
        public void Shutdown_SendsTheStopMail_StopsRecordingTheTimersAndTheServiceHost()
        {
            string hostCopy = Path.Combine(Path.GetTempPath(), "ew10-" + Guid.NewGuid().ToString("N"), "EWRemoteServiceHost");
            // No other process whose name contains "servicehost" may be running, so the one
            // started here is the only one StopServices can end.
            Assert.Empty(Process.GetProcesses().Where(p => p.ProcessName.ToLower().Contains("servicehost")));
            Directory.CreateDirectory(Path.GetDirectoryName(hostCopy));
            File.Copy("/bin/sleep", hostCopy);
            // Runs sleep for 60 seconds under the copied name, long enough to outlast the test
            // unless something stops it.
            Process host = Process.Start(hostCopy, "60");
            // A local SMTP listener; the mail settings below point the server's sender at its
            // port.
            var smtp = new SmtpListener();
            try
            {
                IRackService rack = RegisterIOC(new ServerLicense { NumberOfSources = 0 });
                rack.SetGPIODevices(new ObservableCollection<GPIO>());
                rack.SetSMTPConfig(new SMTPConfig { SMTPServerName = "127.0.0.1", Port = smtp.Port, Sender = "server@example.org", Username = "", Password = "", EnableSSL = false });
                // The one recipient is set to be notified of system alarm messages, and the
                // shutdown mail is expected to reach that address.
                rack.SetMessageRecipients(new List<MessageRecipient> { new MessageRecipient { EmailAddress = "admin@example.org", NotifyOn_SystemMessages_Alarm = true } });
                // Each service registers its own message handlers when constructed, so they must
                // be registered here to react to the shutdown messages below.
                Registered(new SendEmailService());
                var none = new ObservableCollection<Source>();
                Registered(new RecordControlService(none, none, new ObservableCollection<Recorder>(), new ObservableCollection<Fader>(),
                    new ObservableCollection<RecordButtonParam>(), new ObservableCollection<RecordButtonParam>(), new ObservableCollection<Bin>()));
                ObservableCollection<Source> sources = Sources(0, true), right = Sources(100, true);
                Registered(new RemoteDelayTimer(sources, right));
                // A remote start due one second from now, which the stop-all message below must
                // clear before the timer acts on it.
                right[2].RemoteDelayQueue_Start.Add(DateTime.Now.AddSeconds(1));

                // Rack.ShutdownApplicationRequestReceived, in its order.
                Messenger.Default.Send(new SendMessageMessage(new MessageItem(MESSAGING_TYPE.SYSTEM_SHUTDOWN)));
                Messenger.Default.Send(new StopAllRecordingMessage(true, false, false));
                Assert.Empty(right[2].RemoteDelayQueue_Start);
                Messenger.Default.Send(new SystemShutdownPendingMessage(true));
                // After the shutdown messages, stopping the services must end the host process
                // started above.
                new EW_Services_Service().StopServices();

                Assert.True(host.WaitForExit(5000));
                Assert.True(smtp.Mails.TryTake(out List<string> mail, 10000));
                Assert.Equal(new[] { "admin@example.org" }, mail);
                // An entry due at once, added after the shutdown-pending message; after a
                // 1.5-second wait it must still be queued, so the delay timer no longer processes
                // the queue.
                right[2].RemoteDelayQueue_Start.Add(DateTime.Now);
                Thread.Sleep(1500);
                Assert.Single(right[2].RemoteDelayQueue_Start);
            }
            finally
            {
                smtp.Dispose();
                // Kills the host only if it is still running, so a failed assertion does not leave
                // it alive.
                if (!host.HasExited)
                    host.Kill();
                Directory.Delete(Path.GetDirectoryName(hostCopy), true);
            }
        }
    }
}
