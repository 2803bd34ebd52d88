/*
 * Drives the program's GPIO handling end to end on one machine. A shared fixture saves remote
 * events for three devices: a card, a device the test listens for, and a device the test connects
 * to. It hands them to the rack service and starts GPIOControlService. Tests then flip card inputs
 * by rewriting bytes of a port file, write protocol lines over TCP, or send Messenger messages,
 * and wait for the record and log messages that follow. The Seen helper queues those messages, and
 * the view-model tests open assignment and setup windows by sending the same messages the dialogs
 * send; a last class imports drop files into the MySQL remote event log.
 */
using DAL;
using DAL.MySQL;
using EW_Server.IOC;
using EW_Server.Messages.EventLoggingMessages;
using EW_Server.Messages.GPIOMessages;
using EW_Server.Messages.RecordMessages;
using EW_Server.Messages.SystemMessages;
using EW_Server.Services;
using EW_Server.Services.GPIO_Services;
using EW_Server.Timers;
using EW_Server.ViewModels.GPIOViewModels;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;
using MySql.Data.MySqlClient;
using NetworkClientLib.Messages;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;
using static EW.Enums;

namespace EW.Tests
{
    /// <summary>
    /// The rack's GPIO devices on this machine, started by the program's GPIOControlService: the
    /// Norrotec card is the seaio32 stand-in, the WheatNet-IP device a listener of the test, and the
    /// NexGen listener is reached by a client of the test, all on 127.0.0.1 through the devices'
    /// own GPIO settings.
    /// </summary>
    public class GpioFixture : IDisposable
    {
        /// <summary>
        /// A GUID keeps the port file name unique to this fixture.
        /// </summary>
        public readonly string Ports = Path.Combine(Path.GetTempPath(), "ew-seaio32-" + Guid.NewGuid().ToString("N"));
        public readonly IRackService Rack = GpioTests.Rack();
        /// <summary>
        /// Port 0 lets the OS choose a free port, which the device's GPIO settings read back from
        /// LocalEndpoint.
        /// </summary>
        public readonly TcpListener WheatNetDevice = new TcpListener(IPAddress.Loopback, 0);
        public readonly GPIO Card, WheatNet, NexGen;
        public readonly GPIOControlService Service;

        public GpioFixture()
        {
            // The card's driver where the program looks for it: the 32-bit system folder, / under Mono.
            string driver = Environment.GetFolderPath(Environment.SpecialFolder.SystemX86) + "\\seaio32.dll";
            // The driver is copied only when the file is absent; an existing one is left as it is.
            if (!File.Exists(driver)) File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libseaio32.so"), driver);
            // The card driver finds the port file through this variable, and the four zero bytes
            // start with every input open and every relay off.
            Environment.SetEnvironmentVariable("SEAIO32_PORTS", Ports);
            File.WriteAllBytes(Ports, new byte[4]);

            WheatNetDevice.Start();
            // Starting and stopping a listener on port 0 gives a port the OS just reported free,
            // which the service's listener for the third device then takes.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int nexGenPort = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            // Ticks plus 0, 1 and 2 give three distinct IDs that key the saved remote events and
            // are deleted in Dispose.
            long id = DateTime.Now.Ticks;
            Card = new GPIO { ID = id, GPIOType = GPIO_TYPE.NORROTEC, Name = "Test card", Port = 0 };
            WheatNet = new GPIO { ID = id + 1, GPIOType = GPIO_TYPE.WHEATNET_IP, Name = "Test WheatNet", IP = "127.0.0.1", Port = ((IPEndPoint)WheatNetDevice.LocalEndpoint).Port };
            NexGen = new GPIO { ID = id + 2, GPIOType = GPIO_TYPE.NEXGEN, Name = "Test NexGen", IP = "127.0.0.1", Port = nexGenPort };

            IGPIORepository repository = new GPIORepository();
            // Card events map a bit to an opto: SLIO "2" is bit 2 (0x04) and Opto 3, so the opto
            // number is one more than the bit.
            repository.SaveRemoteEvents(new ObservableCollection<RemoteEvent> {
                new RemoteEvent { ID_GPIO = Card.ID, Name = "Opto 3", SLIO = "2", SourceID = 1, Action = REMOTE_EVENT_ACTION.START_STOP },
                new RemoteEvent { ID_GPIO = Card.ID, Name = "Opto 4", SLIO = "3", SourceID = 2, Action = REMOTE_EVENT_ACTION.START_STOP_INVERT },
                new RemoteEvent { ID_GPIO = Card.ID, Name = "Opto 5", SLIO = "4", SourceID = 3, Action = REMOTE_EVENT_ACTION.LOG_ONLY } }, Card.ID);
            // The listener device's events match on received text instead of a bit; what this save
            // returns is handed to the rack.
            Rack.SetRemoteEvents(repository.SaveRemoteEvents(new ObservableCollection<RemoteEvent> {
                new RemoteEvent { ID_GPIO = WheatNet.ID, Name = "SLIO 4", EventReceived = "SLIOEVENT:4", SourceID = 5, Action = REMOTE_EVENT_ACTION.START_STOP },
                new RemoteEvent { ID_GPIO = WheatNet.ID, Name = "SLIO 5", EventReceived = "SLIOEVENT:5", SourceID = 4, Action = REMOTE_EVENT_ACTION.START_STOP_INVERT } }, WheatNet.ID));

            // Two active sources, for the source lists of the setup and assignment windows.
            if (!SimpleIoc.Default.IsRegistered<IAppConfigService>()) SimpleIoc.Default.Register<IAppConfigService, AppConfigService>();
            // NumSources 2 gives the setup and assignment windows two sources to list.
            SimpleIoc.Default.GetInstance<IAppConfigService>().SetAppConfig(new AppConfig { NumSources = 2 });
            Rack.SetSources(new ObservableCollection<Source> { new Source(0) { SourceExists = true, SourceEnabled = true }, new Source(1) { SourceExists = true, SourceEnabled = true } }, new ObservableCollection<Source>());

            ObservableCollection<GPIO> devices = new ObservableCollection<GPIO> { Card, WheatNet, NexGen };
            // The rack's device list is set before the service is built, and clearing it in
            // Dispose is what stops the network clients.
            Rack.SetGPIODevices(devices);
            Service = new GPIOControlService(devices);
        }

        public void Dispose()
        {
            // An empty device list shuts the network clients down.
            Rack.SetGPIODevices(new ObservableCollection<GPIO>());
            // Unregistering keeps the service from reacting to messages that later tests send on
            // the shared default Messenger.
            Messenger.Default.Unregister(Service);
            WheatNetDevice.Stop();
            File.Delete(Ports);
            IGPIORepository repository = new GPIORepository();
            // This also removes any card event that the assignment test added.
            repository.DeleteRemoteEventsByGPIODeviceID(Card.ID);
            repository.DeleteRemoteEventsByGPIODeviceID(WheatNet.ID);
            repository.DeleteRemoteCommandsByGPIODeviceID(Card.ID);
        }
    }

    /// <summary>
    /// xUnit makes one GpioFixture for the whole class, so the port file, rack and running service
    /// are shared, and each test leaves inputs and relays back at zero for the next.
    /// </summary>
    public class GpioTests : IClassFixture<GpioFixture>
    {
        private readonly GpioFixture f;

        public GpioTests(GpioFixture fixture) { f = fixture; }

        public static IRackService Rack()
        {
            // SimpleIoc hands back one cached instance per registered interface, so the fixture
            // and the drop-file test work on the same rack.
            if (!SimpleIoc.Default.IsRegistered<IRackService>()) SimpleIoc.Default.Register<IRackService, RackService>();
            return SimpleIoc.Default.GetInstance<IRackService>();
        }

        /// <summary>Collects the record and remote-event log messages sent while it lives.</summary>
        private sealed class Seen : IDisposable
        {
            private readonly BlockingCollection<RecordStateChangedMessage> records = new BlockingCollection<RecordStateChangedMessage>();
            private readonly BlockingCollection<RemoteEventReportItem> logs = new BlockingCollection<RemoteEventReportItem>();

            public Seen()
            {
                // Handlers are registered with this Seen as recipient, so Dispose removes them and
                // any others that a test registers under it.
                Messenger.Default.Register<RecordStateChangedMessage>(this, records.Add);
                Messenger.Default.Register<RemoteEventLoggingMessage>(this, m => logs.Add(m.ReportItem));
            }

            /// <summary>
            /// Tag carries the source index of a record message.
            /// </summary>
            public RecordStateChangedMessage Record(int source) => Next(records, m => m.Tag == source);

            public RemoteEventReportItem Log(Func<RemoteEventReportItem, bool> match) => Next(logs, match);

            /// <summary>
            /// Each TryTake waits up to 5000 ms and non-matching items are dropped, so the helper
            /// throws only after five seconds pass with nothing new arriving.
            /// </summary>
            private static T Next<T>(BlockingCollection<T> items, Func<T, bool> match)
            {
                T item;
                while (items.TryTake(out item, 5000))
                    if (match(item)) return item;
                throw new TimeoutException("no " + typeof(T).Name);
            }

            public void Dispose() { Messenger.Default.Unregister(this); }
        }

        private static void Write(NetworkStream stream, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        private void SetInputs(byte opto1to8)
        {
            // The whole file is read but only byte 0, optos 1 to 8, is changed, so relay bytes
            // stay as other tests left them.
            byte[] ports = File.ReadAllBytes(f.Ports);
            ports[0] = opto1to8;
            File.WriteAllBytes(f.Ports, ports);
        }

        [Fact]
        public void NorrotecInputStartsAndStopsTheRecordingAndLogsTheEvent()
        {
            using (Seen seen = new Seen())
            {
                // 0x04 sets bit 2, SLIO "2", which is Opto 3 and starts source 1.
                SetInputs(0x04);
                RecordStateChangedMessage start = seen.Record(1);
                Assert.Equal(RECORD_ACTION.START, start.Action);
                Assert.Equal(RECORD_TYPE.Remote, start.Record_Type);
                Assert.True(start.SourceIDOnly);
                // SentFrom joins the device kind and the event name, and Title adds the input
                // state.
                RemoteEventReportItem logged = seen.Log(i => i.SentFrom == "Norrotec -Opto 3");
                Assert.Equal("Opto 3: On", logged.Title);
                Assert.Equal(1, logged.Source);

                // Clearing the bit opens the input, which stops source 1.
                SetInputs(0x00);
                Assert.Equal(RECORD_ACTION.STOP, seen.Record(1).Action);
            }
        }

        [Fact]
        public void NorrotecLogOnlySendsNoRecordActionAndInvertStartsWhenTheInputOpens()
        {
            using (Seen seen = new Seen())
            {
                // 0x18 sets bits 3 and 4, closing Opto 4 (source 2, inverted) and Opto 5 (source
                // 3, log only); the log-only event still sends a record message for source 3, with
                // RECORD_ACTION.NONE.
                SetInputs(0x18);
                Assert.Equal(RECORD_ACTION.NONE, seen.Record(3).Action);
                Assert.Equal("Opto 4: On", seen.Log(i => i.Source == 2).Title);

                SetInputs(0x00);
                // Opening Opto 4 starts source 2 because its action is inverted.
                Assert.Equal(RECORD_ACTION.START, seen.Record(2).Action);
            }
        }

        [Fact]
        public void RemoteEventAssignedWhileRunning_ReachesTheCardsPoller_AndAContactIsActedOnOnce()
        {
            RemoteEventAssignmentsViewModel assignments = new RemoteEventAssignmentsViewModel();
            // The opened-window message hands the card to the assignments view model, as the
            // dialog would.
            Messenger.Default.Send(new RemoteEventAssignmentsWindowOpenedMessage(0, "", f.Card, true));
            assignments.AddCommand.Execute(null);
            RemoteEvent added = assignments.RemoteEvents.Last();
            // SLIO "5" is bit 5, 0x20, routed to source 7.
            added.SLIO = "5";
            added.SourceID = 7;
            added.Action = REMOTE_EVENT_ACTION.START_STOP;
            // Closing with "true" saves the rows; the START below shows that the running card
            // poller picked up the new event.
            assignments.CloseCommand.Execute("true");
            Messenger.Default.Unregister(assignments);

            int starts = 0;
            using (Seen seen = new Seen())
            {
                // This counts starts for source 5, and registering it under seen lets Seen.Dispose
                // remove it.
                Messenger.Default.Register<RecordStateChangedMessage>(seen, m => starts += m.Tag == 5 ? 1 : 0);
                SetInputs(0x20);
                Assert.Equal(RECORD_ACTION.START, seen.Record(7).Action);
                SetInputs(0x00);
                Assert.Equal(RECORD_ACTION.STOP, seen.Record(7).Action);

                // SLIO 4 from the listener device starts source 5; the count is checked as soon as
                // Send returns, and a value of 1 shows the event was acted on exactly once.
                Messenger.Default.Send(new NetworkClientReceivedMessage("<SLIOEVENT:4|LVL:1>", f.WheatNet));
                Assert.Equal(1, starts);
            }
        }

        [Fact]
        public void TestRelayCommandSetsTheCardsBit()
        {
            // Relay 10 is bit 1 of the card's second relay port.
            Messenger.Default.Send(new SeaIO_SendRelayMessage(f.Card.hDevice, 9, true));
            // Relay index 9 is relay 10: 9 − 8 = 1 gives bit 1, 0x02, in byte 3 of the port file.
            Assert.Equal(0x02, File.ReadAllBytes(f.Ports)[3]);

            Messenger.Default.Send(new SeaIO_SendRelayMessage(f.Card.hDevice, 9, false));
            Assert.Equal(0x00, File.ReadAllBytes(f.Ports)[3]);
        }

        [Fact]
        public void TestCommandOfARelayAssignedToTheCard_SetsTheBitOfTheRelayTheRowShows()
        {
            RemoteCommandAssignmentsViewModel assignments = new RemoteCommandAssignmentsViewModel();
            try
            {
                Messenger.Default.Send(new RemoteCommandAssignmentsWindowOpenedMessage(0, "", f.Card, true));
                assignments.AddCommand.Execute(null);
                RemoteCommand relay10 = assignments.RemoteCommands.Last();
                relay10.SLIO = "9";    // picked, not saved yet
                // Handing over the unsaved row makes the test command use the relay that the row
                // shows.
                assignments.NewRemoteCommandsFromView(new ObservableCollection<RemoteCommand> { relay10 });

                // "ON" and "OFF" set and clear 0x02, just as the direct relay message does.
                assignments.SendTestCommand.Execute("ON");
                Assert.Equal(0x02, File.ReadAllBytes(f.Ports)[3]);
                assignments.SendTestCommand.Execute("OFF");
                Assert.Equal(0x00, File.ReadAllBytes(f.Ports)[3]);
            }
            finally { Messenger.Default.Unregister(assignments); }
        }

        [Fact]
        public void TheCardIsDetected()
        {
            // The driver reports one card, on port 0 with handle 1; the setup save below is
            // expected to store these values.
            GPIO card = Assert.Single(new NorrotecService().GetSeaIODevices());
            Assert.Equal(0, card.Port);
            Assert.Equal(1, card.hDevice);
            Assert.Equal("Norrotec", card.Manufacturer);
        }

        [Fact]
        public void EditingACardDevice_SavesItWithTheDetectedCard()
        {
            IGPIORepository repository = new GPIORepository();
            GPIO device = new GPIO { GPIOType = GPIO_TYPE.NORROTEC, Name = "Edited card" };
            repository.SaveNewGPIODevice(device);
            Setup_GPIOViewModel setup = new Setup_GPIOViewModel();
            try
            {
                // As DialogService opens Setup_GPIOWindow for the device the list's Edit hands it.
                Messenger.Default.Send(new GPIOEditorWindowOpenedMessage(0, "", device, true));
                // Saving fills manufacturer, handle and port from the detected card, matching the
                // detection test.
                setup.SaveCommand.Execute(null);
                GPIO stored = repository.GetGPIODevices().Single(g => g.ID == device.ID);
                Assert.Equal(new object[] { "Norrotec", 1, 0 }, new object[] { stored.Manufacturer, stored.hDevice, stored.Port });
            }
            finally
            {
                Messenger.Default.Unregister(setup);
                repository.DeleteGPIODevices(new ObservableCollection<GPIO> { device });
            }
        }

        /// <summary>Saves a device, opens it for edit as the window does, and saves it again.</summary>
        private static GPIO EditAndSave(GPIO device)
        {
            IGPIORepository repository = new GPIORepository();
            repository.SaveNewGPIODevice(device);
            Setup_GPIOViewModel setup = new Setup_GPIOViewModel();
            // As the window's type combo, which selects the device's type once it gets the device.
            setup.PropertyChanged += (s, e) => { if (e.PropertyName == "GPIODevice") Messenger.Default.Send(new SetupGPIO_DeviceTypeChangedMessage(true)); };
            try
            {
                Messenger.Default.Send(new GPIOEditorWindowOpenedMessage(0, "", device, true));
                setup.SaveCommand.Execute(null);
                // The stored device is read back by ID before the finally block deletes it.
                return repository.GetGPIODevices().Single(g => g.ID == device.ID);
            }
            finally
            {
                Messenger.Default.Unregister(setup);
                repository.DeleteGPIODevices(new ObservableCollection<GPIO> { device });
            }
        }

        [Fact]
        public void EditingADropFileDevice_KeepsItsNameFolderAndPort()
        {
            GPIO stored = EditAndSave(new GPIO { GPIOType = GPIO_TYPE.TEXT_FILE, Name = "Studio drop", FileLocation = "/srv/drop", FileName = "now.txt", Port = 7 });
            // The drop-file fields must come through the editor's save unchanged.
            Assert.Equal(new object[] { "Studio drop", "/srv/drop", "now.txt", 7 }, new object[] { stored.Name, stored.FileLocation, stored.FileName, stored.Port });
        }

        [Fact]
        public void EditingADevice_KeepsItsSource()
        {
            Assert.Equal(1, EditAndSave(new GPIO { GPIOType = GPIO_TYPE.NEXGEN, Name = "Studio B NexGen", SourceID = 1 }).SourceID);

            // With no active source to pick, the device is saved with the source it has.
            IAppConfigService config = SimpleIoc.Default.GetInstance<IAppConfigService>();
            // NumSources 0 leaves no active source for the editor to pick.
            config.SetAppConfig(new AppConfig { NumSources = 0 });
            // The finally block restores two sources for the fixture's other tests.
            try { Assert.Equal(1, EditAndSave(new GPIO { GPIOType = GPIO_TYPE.TEXT_FILE, Name = "Studio B drop", SourceID = 1 }).SourceID); }
            finally { config.SetAppConfig(new AppConfig { NumSources = 2 }); }
        }

        [Fact]
        public void WheatNetContactClosureStartsOrStopsPerTheRemoteEventsAction()
        {
            // The service's client connects to the test's listener, so AcceptTcpClient returns
            // that connection.
            using (Seen seen = new Seen())
            using (TcpClient device = f.WheatNetDevice.AcceptTcpClient())
            {
                NetworkStream stream = device.GetStream();
                // Two lines in one write: SLIO 4 at level 1 starts source 5, and SLIO 5 at level 1
                // stops source 4 because that event is inverted.
                Write(stream, "<SLIOEVENT:4|LVL:1>\r\n<SLIOEVENT:5|LVL:1>\r\n");
                Assert.Equal(RECORD_ACTION.START, seen.Record(5).Action);
                Assert.Equal(RECORD_ACTION.STOP, seen.Record(4).Action);

                // Level 0 on SLIO 4 stops source 5.
                Write(stream, "<SLIOEVENT:4|LVL:0>\r\n");
                Assert.Equal(RECORD_ACTION.STOP, seen.Record(5).Action);

                // A test command for the device is written to it.
                Messenger.Default.Send(new NetworkClientSendMessage("<SLIOEVENT:1|LVL:1>", f.WheatNet));
                // 64 bytes holds the 19-byte command; one Read is expected to return all of it,
                // and the 5 s timeout fails the test instead of hanging it.
                byte[] buffer = new byte[64];
                stream.ReadTimeout = 5000;
                Assert.Equal("<SLIOEVENT:1|LVL:1>", Encoding.UTF8.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length)));
            }
        }

        [Fact]
        public void WheatNetReadOfTwoLinesLogsEachLinesOwnEvent()
        {
            using (Seen seen = new Seen())
            {
                // As the device's network client sends one read; a reply line without '|' comes first.
                Messenger.Default.Send(new NetworkClientReceivedMessage("<ERROR>" + Environment.NewLine + "<SLIOEVENT:4|LVL:1>" + Environment.NewLine + "<SLIOEVENT:5|LVL:0>", f.WheatNet));
                // Each line is matched to its own event: level 1 logs On for SLIO 4, level 0 logs
                // Off for SLIO 5, and the "<ERROR>" line gives no event.
                Assert.Equal("On", seen.Log(i => i.Event == "SLIO 4").Status);
                Assert.Equal("Off", seen.Log(i => i.Event == "SLIO 5").Status);
            }
        }

        [Fact]
        public void NexGenMessageIsLogged()
        {
            // Connecting to the third device's port reaches the listener that the service opened
            // from its GPIO settings.
            using (Seen seen = new Seen())
            using (TcpClient nexGen = new TcpClient("127.0.0.1", f.NexGen.Port))
            {
                // Free text with no framing is logged whole as the message.
                Write(nexGen.GetStream(), "CART001 Sample Title");
                RemoteEventReportItem logged = seen.Log(i => i.SentFrom == "NexGen - Port:" + f.NexGen.Port);
                Assert.Equal("CART001 Sample Title", logged.Message);
                Assert.Equal("Now Playing Event Received", logged.Type);
            }
        }
    }

    /// <summary>
    /// Needs a local MySQL server that the repository can reach.
    /// </summary>
    public class DataFileRetrievalTests
    {
        [Fact]
        public void TextAndXmlDropFilesAreImportedIntoTheRemoteEventLogAndRemoved()
        {
            // These calls set up the root password, database, default user and remote_event_log
            // table that the import writes to.
            EW_ServerRepository db = new EW_ServerRepository();
            db.SetRootPassword();
            db.CreateDatabase();
            db.CreateDefaultUser();
            db.CreateTable("remote_event_log");

            // The unique folder path also goes into the device names, so log rows and error
            // details from this run can be picked out by it.
            string dir = Path.Combine(Path.GetTempPath(), "ew-drop-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            GPIO text = new GPIO { ID = DateTime.Now.Ticks, GPIOType = GPIO_TYPE.TEXT_FILE, Name = "Text " + dir, FileLocation = dir, FileName = "Source 1.txt", SourceID = 1, Status = true };
            GPIO xml = new GPIO { ID = text.ID + 1, GPIOType = GPIO_TYPE.XML_FILE, Name = "XML " + dir, FileLocation = dir, FileName = "Source 1.xml", SourceID = 1, Status = true };
            // The text file holds '~'-separated tagged fields with the date as year-month-day; the
            // trailing blank lines add no rows, since one row is asserted.
            File.WriteAllText(Path.Combine(dir, text.FileName), "<Date>2026-12-13~<Time>15:52:28~<Cart>CART001~<Cut>000~<Title>Don't Stop~<Artist>Sample Artist\n\n");
            // The XML played_date is read month first, as the asserted timestamp shows.
            File.WriteAllText(Path.Combine(dir, xml.FileName), "<?xml version=\"1.0\"?><log><audio><type>spot</type><played_date>05/18/2015</played_date>"
                + "<played_time>15:52:28</played_time><number>CART002</number><cut>001</cut><title>Sample Title</title><artist>Sample Artist</artist></audio></log>");
            GpioTests.Rack().SetGPIODevices(new ObservableCollection<GPIO> { text, xml });

            // The timer retrieves at once, and once more when shutdown is pending.
            new DataFileRetrievalTimer();

            // Rows are read over the whole DateTime range, and Assert.Single expects one row per
            // device.
            var log = new RemoteEventLogRepository().GetRemoteEventReportItems(DateTime.MinValue, DateTime.MaxValue, REPORT_TYPE.REPORT_ALL);
            RemoteEventReportItem fromText = Assert.Single(log, i => i.Event == text.Name);
            Assert.Equal(new DateTime(2026, 12, 13, 15, 52, 28), fromText.DateTimeStamp);
            Assert.Equal("Don't Stop", fromText.Title);
            Assert.Equal("CART001", fromText.Cart);
            RemoteEventReportItem fromXml = Assert.Single(log, i => i.Event == xml.Name);
            Assert.Equal(new DateTime(2015, 5, 18, 15, 52, 28), fromXml.DateTimeStamp);
            Assert.Equal("spot", fromXml.Type);
            Assert.Equal("Sample Title", fromXml.Title);
            // Imported files are removed from the folder.
            Assert.Empty(Directory.GetFiles(dir));

            File.WriteAllText(Path.Combine(dir, text.FileName), "<Date>2026-12-13~<Time>15:55:00~<Cart>CART003~<Cut>000~<Title>Last~<Artist>Sample Artist\n");
            // Pending shutdown runs one more retrieval, so the new file is already gone when the
            // next line checks.
            Messenger.Default.Send(new SystemShutdownPendingMessage(true));
            Assert.Empty(Directory.GetFiles(dir));

            // A temp file that a failed run left is imported, and the drop file after it.
            File.WriteAllText(Path.Combine(dir, "~" + text.FileName), "<Date>2026-12-13~<Time>16:00:00~<Cart>CART004~<Cut>000~<Title>Left~<Artist>Sample Artist\n");
            File.WriteAllText(Path.Combine(dir, text.FileName), "<Date>2026-12-13~<Time>16:05:00~<Cart>CART005~<Cut>000~<Title>Next~<Artist>Sample Artist\n");
            // The two runs import both the temp file left behind and the new drop file.
            new DataFileRetrievalService().Retrieve();
            new DataFileRetrievalService().Retrieve();
            log = new RemoteEventLogRepository().GetRemoteEventReportItems(DateTime.MinValue, DateTime.MaxValue, REPORT_TYPE.REPORT_ALL);
            // Filtering on hour 16 keeps only these two rows and leaves out the device's earlier
            // imports at hour 15; OrderBy makes the check independent of which run imported which
            // file.
            Assert.Equal(new[] { "CART004", "CART005" }, log.Where(i => i.Event == text.Name && i.DateTimeStamp.Hour == 16).Select(i => i.Cart).OrderBy(c => c));
            Assert.Empty(Directory.GetFiles(dir));

            // A line with a bad date is reported, and its file kept for the next run.
            var errors = new System.Collections.Generic.List<EventReportItem>();
            // Error messages are collected in a list registered as its own recipient, which is
            // unregistered right after the run.
            Messenger.Default.Register<EventLoggingMessage>(errors, m => errors.Add(m.ReportItem));
            // Month 13 cannot be parsed, so the run reports IO_GENERAL_ERROR with the folder in
            // its details and keeps the file as its "~" copy.
            File.WriteAllText(Path.Combine(dir, text.FileName), "<Date>2026-13-13~<Time>16:10:00~<Cart>CART006\n");
            new DataFileRetrievalService().Retrieve();
            Messenger.Default.Unregister(errors);
            Assert.Equal(Errors.ERROR.IO_GENERAL_ERROR, Assert.Single(errors, i => i.Details.Contains(dir)).Error);
            Assert.True(File.Exists(Path.Combine(dir, "~" + text.FileName)));
            // The recursive delete also removes the kept "~" file.
            Directory.Delete(dir, true);

            using (MySqlConnection connection = new MySqlConnection("server=localhost;uid=root;pwd=<ROOT_PASSWORD>;database=EW_ServerDB"))
            {
                connection.Open();
                // Rows are deleted by the two device names, which carry this run's folder path, so
                // rows from other runs stay.
                MySqlCommand delete = new MySqlCommand("DELETE FROM remote_event_log WHERE Event IN (@text, @xml)", connection);
                delete.Parameters.AddWithValue("@text", text.Name);
                delete.Parameters.AddWithValue("@xml", xml.Name);
                delete.ExecuteNonQuery();
            }
        }
    }
}
