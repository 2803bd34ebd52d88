/*
 * Exercises the server's device-free services and timers end to end against the real messenger,
 * repositories, database and file system, using a fresh temporary folder for each test. Tests
 * build sources, bins and scheduled events, then start the code the way the program does: by
 * sending a message, constructing a timer, or invoking a private tick or handler through
 * reflection. Results come back as messages collected with Receive and awaited with Next, or as
 * rows, files and folders the test reads back. Every recipient a test registers goes into one
 * list, and Dispose unregisters them all and deletes the temporary folder, so no handler outlives
 * its test on the shared Messenger.Default.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using DAL;
using DAL.MySQL;
using EW.Tests.Helpers;
using EW_Server.IOC;
using EW_Server.Messages;
using EW_Server.Messages.EventLoggingMessages;
using EW_Server.Messages.RecordMessages;
using EW_Server.Messages.ScheduledEventsMessages;
using EW_Server.Messages.SystemMessages;
using EW_Server.Services.ClientInfoServices;
using EW_Server.Services.EventLoggingServices;
using EW_Server.Services.IOServices;
using EW_Server.Services.MessagingServices;
using EW_Server.Services.RecordServices;
using EW_Server.Services.ScheduledEventServices;
using EW_Server.Services.SystemServices;
using EW_Server.Timers;
using EW_Server.ViewModels.Schedule;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;
using Xunit;
using static EW.Enums;
using static EW.Errors;

namespace EW.Tests
{
    /// <summary>
    /// The services and timers of the program that need no device (issue 6), run through the
    /// program's own messages, repositories and database.
    /// </summary>
    public class ServerServicesTests : IDisposable
    {
        /// <summary>
        /// A per-test temporary root. xUnit builds a new class instance for each test, so each test
        /// gets its own GUID-named path. The path is not created here; Folder, DatedFolder or a
        /// service under test creates it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ew6-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Holds the Receive tokens and the services and timers wrapped by Registered. Dispose
        /// unregisters each of them from Messenger.Default.
        /// </summary>
        private readonly List<object> registered = new List<object>();

        /// <summary>
        /// Runs after each test. It unregisters first so that no handler reacts while the folder is
        /// being removed. The Exists check covers tests that never create the temporary root.
        /// </summary>
        public void Dispose()
        {
            foreach (object o in registered)
                Messenger.Default.Unregister(o);
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        #region helpers

        /// <summary>
        /// Registers RackService with the shared SimpleIoc container only on first use, then
        /// returns the container's single instance. Settings one test stores on it (server info,
        /// SMTP config, sources, app settings) stay visible to later tests.
        /// </summary>
        private static IRackService Rack()
        {
            if (!SimpleIoc.Default.IsRegistered<IRackService>())
                SimpleIoc.Default.Register<IRackService, RackService>();
            return SimpleIoc.Default.GetInstance<IRackService>();
        }

        /// <summary>As Rack.CreateDBTables on every start; each step is idempotent.</summary>
        private static void ProvisionDb()
        {
            IEW_ServerRepository repository = new EW_ServerRepository();
            repository.SetRootPassword();
            repository.CreateDatabase();
            repository.CreateDefaultUser();
            // These are the two tables the event-logging and export tests read back from.
            repository.CreateTable("event_log");
            repository.CreateTable("remote_event_log");
        }

        /// <summary>
        /// Keeps 16 hex characters of a GUID, so rows written to the shared database can be found
        /// among rows left by earlier runs or other tests.
        /// </summary>
        private static string Unique() => "ew6-" + Guid.NewGuid().ToString("N").Substring(0, 16);

        /// <summary>Calls a private handler of the program (a timer tick or a message handler).</summary>
        private static void Call(object o, string method, params object[] args) =>
            o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);

        /// <summary>Collects the messages of type T sent while the test runs.</summary>
        private BlockingCollection<T> Receive<T>()
        {
            // Each call gets its own token, so Dispose can unregister this listener without
            // touching others.
            var received = new BlockingCollection<T>();
            object token = new object();
            registered.Add(token);
            // Messenger.Default delivers synchronously on the sender's thread. A message sent
            // directly is therefore already in the collection when Send returns.
            Messenger.Default.Register<T>(token, m => received.Add(m), true);
            return received;
        }

        /// <summary>The first of the collected messages that matches, waiting up to ms.</summary>
        private static T Next<T>(BlockingCollection<T> received, Func<T, bool> match, int ms)
        {
            // Works against one deadline, not a fixed timeout per take. Non-matching messages are
            // consumed and discarded, and the remaining wait shrinks on each pass.
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            // The remaining time is clamped at zero once the deadline passes. With ms = 0, this
            // only drains what is already queued, which suits messages sent synchronously.
            while (received.TryTake(out T m, Math.Max(0, (int)(end - DateTime.Now).TotalMilliseconds)))
                if (match(m))
                    return m;
            // Reached when the collection stays empty until the deadline, or when every message
            // taken failed the match.
            throw new TimeoutException("no " + typeof(T).Name);
        }

        /// <summary>
        /// Returns its argument unchanged, so a service or timer can be created, tracked for
        /// unregistering, and assigned in one expression.
        /// </summary>
        private T Registered<T>(T o)
        {
            registered.Add(o);
            return o;
        }

        /// <summary>
        /// Builds eight sources numbered from first. Sources(0) gives IDs 0–7 and Sources(100)
        /// gives 100–107, so right[2] is source 102 and list index equals ID on the left side.
        /// </summary>
        private static ObservableCollection<Source> Sources(int first) =>
            new ObservableCollection<Source>(Enumerable.Range(first, 8).Select(i => new Source(i)));

        private string Folder(params string[] parts)
        {
            // Prepends the temporary root to the parts and creates the whole chain. Folder() with
            // no parts creates the root itself.
            string path = Path.Combine(new[] { dir }.Concat(parts).ToArray());
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>A dated record folder holding one file, made to look daysOld days old.</summary>
        private string DatedFolder(string sourceFolder, string name, int daysOld)
        {
            string path = Path.Combine(sourceFolder, name);
            Directory.CreateDirectory(path);
            // The file is written before the time is set, because adding it would otherwise move
            // the folder's write time back to now.
            File.WriteAllText(Path.Combine(path, "segment.wav"), "x");
            // Mono on Linux takes a folder's creation time from its last write time.
            Directory.SetLastWriteTime(path, DateTime.Now.AddDays(-daysOld));
            return path;
        }

        #endregion

        #region event log and report export

        [Fact]
        public void EventLogging_WritesTheEventsSentAsMessages_ToEventLogAndRemoteEventLog()
        {
            // Provisions the database on each run, so this test does not depend on another test
            // having created the tables.
            ProvisionDb();
            // Registered, so the service's message handlers are unregistered when the test ends.
            var service = Registered(new EventLoggingService());
            string title = Unique();

            // CreateFileService reports the folder and the file it created as EventLoggingMessages.
            Assert.Equal(ERROR.NO_ERROR, new CreateFileService().CreateFile(dir, "Event Log.txt"));
            Assert.StartsWith("EchoWave Event Log", File.ReadAllText(Path.Combine(dir, "Event Log.txt")));
            Messenger.Default.Send(new RemoteEventLoggingMessage(new RemoteEventReportItem
            { DateTimeStamp = DateTime.Now, Title = title, Type = "GPIO", Event = "Start", Source = 2, SourceName = "Source 3", Status = "On" }));
            // Fires the logging timer's private tick directly with a null sender and args. The
            // assertions expect this one tick to write both the queued local events and the remote
            // event.
            Call(service, "OnTick_EventLogging", null, null);

            // Filtering on Details == dir isolates this test's rows from any others logged today.
            List<EventReportItem> local = new ReportRepository().GetReportItems(DateTime.Today, DateTime.Today, REPORT_TYPE.REPORT_EVENT)
                .Where(i => i.Details == dir).ToList();
            // Distinct and OrderBy make the check independent of how many rows each event produced
            // and in what order.
            Assert.Equal(new[] { EVENT.DIRECTORY_CREATED, EVENT.FILE_CREATED }, local.Select(i => i.Event).Distinct().OrderBy(e => e).ToArray());
            Assert.All(local, i => Assert.Equal(EVENT_STATE.Successful, i.State));
            // The unique title picks this test's remote row out of today's REPORT_ALL_REMOTE
            // results.
            RemoteEventReportItem remote = new RemoteEventLogRepository()
                .GetRemoteEventReportItems(DateTime.Today, DateTime.Today, REPORT_TYPE.REPORT_ALL_REMOTE).First(i => i.Title == title);
            Assert.Equal(new object[] { "Start", 2, "On" }, new object[] { remote.Event, remote.Source, remote.Status });
        }

        [Fact]
        public void ExportReport_WritesTheDaysErrorRows_AsTextAndAsCsv()
        {
            // The error row is stamped now, so the export over today to today includes it among
            // any other errors logged today.
            ProvisionDb();
            string title = Unique();
            Assert.True(new ReportRepository().AppendReportItems(new List<EventReportItem> { new EventReportItem
            { TimeStamp = DateTime.Now, Type = REPORT_TYPE.REPORT_ERROR, Title = title, Error = ERROR.IO_CREATE_FILE_ERROR, SourceNumber = 2,
              SourceName = "Source 3", Details = "disk", Severity = SEVERITY.WARNING } }));
            // The export header is expected to end with this server name.
            Rack().SetServerInfo(new ServerInfo { ServerName = "Studio" });

            // Each Export call produces a new file in the reports folder, read and deleted in
            // turn.
            string text = Export(EXPORT_OPTION.TEXT, ".txt"), csv = Export(EXPORT_OPTION.CSV, ".csv");

            Assert.StartsWith("CalneVel Latitude Event Report - Studio", text);
            // The expected text row runs the title and the type word together and splits details
            // onto a tab-indented second line. The CSV row below has the same layout with commas.
            Assert.Contains("\t" + title + "Errors\t\tError creating file.  Source 3 \n\tdisk\tWarning!", text);
            Assert.Contains("," + title + "Errors,,Error creating file.,,Source 3,,\n\tdisk,Warning!", csv);

            // A report folder that can't be written (here a file in its place): the failure is
            // logged and no report is opened.
            string reports = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/Reports";
            // Registered before the failing export, so its error message is captured.
            var logged = Receive<EventLoggingMessage>();
            // The reports folder exists at this point because the two exports above created or
            // used it. It is moved aside so a file can take its path.
            Directory.Move(reports, reports + ".kept");
            try
            {
                File.WriteAllText(reports, "");
                new ExportReportService(DateTime.Today, DateTime.Today, REPORT_TYPE.REPORT_ERROR, EXPORT_OPTION.TEXT);
                // A zero wait is enough because the constructor sends the error message
                // synchronously before returning.
                Next(logged, m => m.ReportItem.Error == ERROR.IO_CREATE_FILE_ERROR, 0);
            }
            finally
            {
                // Restores the reports folder even when the assertion fails, so later exports
                // still work.
                File.Delete(reports);
                Directory.Move(reports + ".kept", reports);
            }
        }

        /// <summary>Runs the export and returns the new report file's text.</summary>
        private static string Export(EXPORT_OPTION option, string extension)
        {
            // The same reports location that ExportReportService writes to.
            string reports = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/Reports";
            // Snapshots the existing files, so the new report can be told apart from earlier ones.
            string[] before = Directory.Exists(reports) ? Directory.GetFiles(reports) : new string[0];
            // The service opens the report with the desktop's program for it; there is none here.
            Assert.Throws<Win32Exception>(() => new ExportReportService(DateTime.Today, DateTime.Today, REPORT_TYPE.REPORT_ERROR, option));
            // Single throws if the export produced no file or more than one with this extension.
            string file = Directory.GetFiles(reports).Except(before).Single(f => f.EndsWith(extension));
            string content = File.ReadAllText(file);
            // Deletes the report so repeated runs do not accumulate files.
            File.Delete(file);
            return content;
        }

        #endregion

        #region schedule, logger segments and remote delays

        [Fact]
        public void ScheduledEvent_BecomesScheduleItems_AndTheDueStartIsSentByScheduleRecordTimer()
        {
            // Source 6 is also index 6 of Sources(0), the slot given the remote channel mode
            // below.
            const int sourceID = 6;
            var repository = new ScheduledEventRepository();
            // Starts four seconds from now, so the timer created later sees it become due within
            // the ten-second wait.
            var scheduled = new ScheduledEvent(true)
            {
                SourceID = sourceID, Status = SCHEDULED_EVENT_STATUS.ACTIVE, ScheduleFrequency = SCHEDULED_EVENT_FREQUENCY.ONE_TIME_ONLY,
                RecordType = RECORD_TYPE.Remote, Start_OneTimeOnly = DateTime.Now.AddSeconds(4), Stop_OneTimeOnly = DateTime.Now.AddHours(1)
            };
            Assert.Equal(ERROR.NO_ERROR, repository.SaveScheduledEvent(scheduled));
            try
            {
                // BuildSchedule reads every stored event. The two-hour window around this event's
                // start keeps other events stored for source 6 out of the check.
                List<ScheduleItem> mine = new ScheduledEventService().BuildSchedule()
                    .Where(i => i.SourceID == sourceID && (i.ScheduledTime - scheduled.Start_OneTimeOnly).Duration() < TimeSpan.FromHours(2)).ToList();
                // A one-time event is expected to yield exactly a START then a STOP item.
                Assert.Equal(new[] { RECORD_ACTION.START, RECORD_ACTION.STOP }, mine.Select(i => i.ScheduleAction).ToArray());
                Assert.All(mine, i => Assert.Equal(RECORD_TYPE.Remote, i.RecordType));

                var received = Receive<RecordStateChangedMessage>();
                ObservableCollection<Source> sources = Sources(0);
                // Sources index and ID match, so this sets source 6's remote mode. The sent
                // message is expected to carry it.
                sources[sourceID].ChannelMode_Remote = CHANNEL_MODE.MONO_R_TO_STEREO;
                // Constructing the timer starts it; no further call is needed before waiting.
                var timer = Registered(new ScheduleRecordTimer(sources, Sources(100)));
                try
                {
                    // Waits up to ten seconds, enough for the four-second start plus timer
                    // granularity.
                    RecordStateChangedMessage sent = Next(received, m => m.Tag == sourceID, 10000);
                    Assert.Equal(new object[] { sourceID, RECORD_TYPE.Remote, RECORD_ACTION.START, CHANNEL_MODE.MONO_R_TO_STEREO, false },
                        new object[] { sent.Tag, sent.Record_Type, sent.Action, sent.ChannelMode, sent.SourceIDOnly });
                }
                finally { Call(timer, "OnSystemShutdownPendingMessageReceived", (object)null); }
            }
            finally { repository.DeleteScheduledEvents(new List<ScheduledEvent> { scheduled }, sourceID); }
        }

        [Fact]
        public void LoggerRecordTimer_SendsANewSegment_ForASourceWhoseNextRecordIsDue_AndGetNextRecordGivesTheNextOne()
        {
            ObservableCollection<Source> sources = Sources(0), right = Sources(100);
            foreach (Source s in sources.Concat(right))
                s.dtNextRecord = DateTime.Now.AddHours(1);
            sources[3].dtNextRecord = DateTime.Now.AddSeconds(-1);
            var received = Receive<RecordStateChangedMessage>();
            var timer = Registered(new LoggerRecordTimer(sources, right));
            try
            {
                // Matches on Tag 3 and discards any other message that arrives.
                RecordStateChangedMessage sent = Next(received, m => m.Tag == 3, 5000);
                Assert.Equal(new object[] { 3, RECORD_TYPE.Log_NewSegment, RECORD_ACTION.START },
                    new object[] { sent.Tag, sent.Record_Type, sent.Action });
            }
            finally { Call(timer, "OnSystemShutdownPendingMessageReceived", (object)null); }

            // Interval 15 min with offset 5: the next of :05, :20, :35, :50 after now.
            sources[3].intRecordInterval = 15;
            // With offset 5 the slots are :05, :20, :35 and :50. At 10:12, for example, the next
            // record is 10:20, and 20 % 15 = 5.
            sources[3].Offset = 5;
            DateTime next = new GetNextRecordService().GetNextRecord(sources[3]);
            // The lower bound allows a result that is now or just past it.
            Assert.InRange(next, DateTime.Now.AddSeconds(-1), DateTime.Now.AddMinutes(15));
            Assert.Equal(new[] { 5, 0 }, new[] { next.Minute % 15, next.Second });
            sources[3].ModeSelector = 1;    // overlap: half the interval, 7 min, from this hour's :05
            // Overlap mode counts from this hour's :05 in steps of half the interval, 15 / 2 = 7
            // in integer minutes. At 10:20, for example, the next is 10:26, 21 minutes after
            // 10:05, and 21 % 7 = 0.
            DateTime first = DateTime.Today.AddHours(DateTime.Now.Hour).AddMinutes(5);
            next = new GetNextRecordService().GetNextRecord(sources[3]);
            Assert.InRange(next, DateTime.Now.AddSeconds(-1), DateTime.Now.AddMinutes(7));
            Assert.Equal(0, (int)(next - first).TotalMinutes % 7);
        }

        [Fact]
        public void BuildSchedule_TakesActiveEventsWithinTheLookAhead_InTheirActiveHours_SortedByTime()
        {
            var repository = new ScheduledEventRepository();
            DateTime now = DateTime.Now;
            // An hourly event active from :30 to :40. Start_Hour and Stop_Hour are taken from
            // today's midnight plus minutes.
            var hourly = new ScheduledEvent(true) { SourceID = 5, Status = SCHEDULED_EVENT_STATUS.ACTIVE, ScheduleFrequency = SCHEDULED_EVENT_FREQUENCY.HOURLY,
                RecordType = RECORD_TYPE.Remote, Start_Hour = DateTime.Today.AddMinutes(30), Stop_Hour = DateTime.Today.AddMinutes(40) };
            // Hours is indexed by hour of day. Turning off next hour's slot lets the test check
            // that an inactive hour yields no items.
            hourly.Hours[now.AddHours(1).Hour] = false;
            // IDs are offset from the first event's so the three saved events are distinct.
            var disabled = new ScheduledEvent(true) { ID = hourly.ID + 1, SourceID = 4, Status = SCHEDULED_EVENT_STATUS.DISABLED,
                Start_OneTimeOnly = now.AddHours(1), Stop_OneTimeOnly = now.AddHours(2) };
            // Starts five hours out. The assertions expect it to fall outside what BuildSchedule
            // returns.
            var later = new ScheduledEvent(true) { ID = hourly.ID + 2, SourceID = 4, Status = SCHEDULED_EVENT_STATUS.ACTIVE,
                Start_OneTimeOnly = now.AddHours(5), Stop_OneTimeOnly = now.AddHours(6) };
            foreach (ScheduledEvent e in new[] { hourly, disabled, later })
                repository.SaveScheduledEvent(e);
            try
            {
                List<ScheduleItem> schedule = new ScheduledEventService().BuildSchedule();
                // Selects this test's hourly items by source and by the :30–:40 minutes they use.
                List<ScheduleItem> mine = schedule.Where(i => i.SourceID == 5 && i.ScheduledTime.Minute >= 30 && i.ScheduledTime.Minute <= 40).ToList();

                // The schedule must already be in time order, so sorting it must not change it.
                Assert.Equal(schedule.OrderBy(i => i.ScheduledTime).Select(i => i.ScheduledTime), schedule.Select(i => i.ScheduledTime));
                // Excludes the disabled event at +1 h and the later event at +5 h. Source 4 may
                // still have earlier rows from other tests.
                Assert.DoesNotContain(schedule, i => i.SourceID == 4 && i.ScheduledTime >= now.AddMinutes(59));
                Assert.DoesNotContain(mine, i => i.ScheduledTime.Hour == now.AddHours(1).Hour);
                // Two hours ahead is an active hour, so its :30 START must be present.
                Assert.Contains(mine, i => i.ScheduledTime == DateTime.Today.AddHours(now.Hour + 2).AddMinutes(30) && i.ScheduleAction == RECORD_ACTION.START);
                Assert.All(mine, i => Assert.Equal(i.ScheduleAction == RECORD_ACTION.START ? 30 : 40, i.ScheduledTime.Minute));
            }
            finally
            {
                // Deletes per source, since DeleteScheduledEvents takes the source ID alongside
                // the events.
                repository.DeleteScheduledEvents(new List<ScheduledEvent> { hourly }, 5);
                repository.DeleteScheduledEvents(new List<ScheduledEvent> { disabled, later }, 4);
            }
        }

        [Fact]
        public void ScheduledEventEditor_InEditMode_ShowsAndSavesTheStoredDisabledStatus()
        {
            var repository = new ScheduledEventRepository();
            // Stored as DISABLED, so the editor must show it inactive and save it back unchanged.
            var disabled = new ScheduledEvent(true) { SourceID = 3, Status = SCHEDULED_EVENT_STATUS.DISABLED };
            repository.SaveScheduledEvent(disabled);
            // Its constructor builds the number-picker dialog service, whose window type does not
            // load here; the handlers it registers run as the messages would run them.
            var editor = (ScheduledEventsEditorViewModel)FormatterServices.GetUninitializedObject(typeof(ScheduledEventsEditorViewModel));
            try
            {
                // The last argument is true, the case named in this test's title, and the stored
                // event is read back so the editor sees what the repository holds.
                Call(editor, "OnCustomMessage_WindowOpened", new ScheduledEventEditorWindowOpenedMessage(3, "", repository.GetScheduledEvents(3).Single(e => e.ID == disabled.ID), true));
                Assert.False(editor.IsActive);
                // SaveEvent writes through the repository, which is re-read below.
                Call(editor, "SaveEvent");
                Assert.Equal(SCHEDULED_EVENT_STATUS.DISABLED, repository.GetScheduledEvents(3).Single(e => e.ID == disabled.ID).Status);
            }
            finally { repository.DeleteScheduledEvents(new List<ScheduledEvent> { disabled }, 3); }
        }

        [Fact]
        public void CreateFile_LeavesAnExistingFileAsItIs_AndReportsAFileItCannotCreate()
        {
            var events = Receive<EventLoggingMessage>();
            // Folder() creates the temporary root, so the first CreateFile call finds both the
            // folder and the file already present.
            string existing = Path.Combine(Folder(), "Error Log.txt");
            File.WriteAllText(existing, "kept");

            Assert.Equal(ERROR.NO_ERROR, new CreateFileService().CreateFile(dir, "Error Log.txt"));
            Assert.Equal("kept", File.ReadAllText(existing));
            // A location that is a file: neither the folder nor the file can be made.
            Assert.Equal(ERROR.IO_CREATE_FILE_ERROR, new CreateFileService().CreateFile(existing, "Event Log.txt"));
            // Other events such as directory creation may arrive first; Next skips them until the
            // error.
            EventReportItem error = Next(events, m => m.ReportItem.Type == REPORT_TYPE.REPORT_ERROR, 1000).ReportItem;
            Assert.Equal(new object[] { ERROR.IO_CREATE_FILE_ERROR, SEVERITY.SEVERE }, new object[] { error.Error, error.Severity });
        }

        [Fact]
        public void RemoteDelayTimer_SendsTheQueuedStopAndStart_EachAfterItsDelay()
        {
            ObservableCollection<Source> sources = Sources(0), right = Sources(100);
            // right[2] is source 102, so this start delay applies to the items queued below.
            right[2].StartDelay = 1;    // seconds, as the setup picker sets it
            right[2].StopDelay = 0;
            var received = Receive<RecordStateChangedMessage>();
            var timer = Registered(new RemoteDelayTimer(sources, right));
            try
            {
                DateTime queued = DateTime.Now;
                // START is queued before STOP. With STOP's zero delay it should be sent first and
                // START one second later.
                Messenger.Default.Send(new AddToRemoteDelayQueueMessage(new ScheduleItem { SourceID = 102, ScheduleAction = RECORD_ACTION.START }));
                Messenger.Default.Send(new AddToRemoteDelayQueueMessage(new ScheduleItem { SourceID = 102, ScheduleAction = RECORD_ACTION.STOP }));

                RecordStateChangedMessage stop = Next(received, m => m.Tag == 102, 3000);
                RecordStateChangedMessage start = Next(received, m => m.Tag == 102, 3000);
                // Both messages must arrive between one and three seconds after queueing: at least
                // the one-second start delay, with slack for the timer.
                Assert.InRange(DateTime.Now - queued, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(3));
                Assert.Equal(new object[] { 102, RECORD_TYPE.Remote, RECORD_ACTION.STOP, 102, RECORD_TYPE.Remote, RECORD_ACTION.START },
                    new object[] { stop.Tag, stop.Record_Type, stop.Action, start.Tag, start.Record_Type, start.Action });
            }
            finally { Call(timer, "OnSystemShutdownPendingMessageReceived", (object)null); }
        }

        #endregion

        #region housekeeping

        [Fact]
        public void DailyHousekeeping_ArchivesAndDeletesTheDatedFoldersPastTheirKeepTime_PerArchiveTask()
        {
            // Bins 0 and 4 get real folders below. A zero minimum-space percentage keeps the
            // low-disk cleanup out of this test.
            var bins = new ObservableCollection<Bin>(Enumerable.Range(0, 8).Select(i => new Bin { Index = i, MinimumRemainingDiskSpacePercent = 0 }));
            bins[0].Location = Folder("log0");
            bins[4].Location = Folder("remote0");
            ObservableCollection<Source> sources = Sources(0);
            Source archiveAndDelete = sources[0], archiveOnly = sources[1], copyFails = sources[3];
            foreach (Source s in new[] { archiveAndDelete, archiveOnly, copyFails })
            {
                // Keeps two days. The five-day-old folders below are past it and the zero-day ones
                // are not.
                s.LogSaveFor = s.RemoteSaveFor = 2;
                s.LogArchivePath = s.RemoteArchivePath = Folder("archive");
            }
            archiveAndDelete.ArchiveTask_Log = ARCHIVE_TASK.ArchiveAndDelete;
            archiveAndDelete.ArchiveTask_Remote = ARCHIVE_TASK.DeleteOnly;
            archiveOnly.ArchiveTask_Log = ARCHIVE_TASK.ArchiveOnly;
            copyFails.ArchiveTask_Log = ARCHIVE_TASK.ArchiveAndDelete;   // a file held open elsewhere: not copied, so kept
            sources[2].ArchiveTask_Log = ARCHIVE_TASK.DeleteOnly;     // no archive path: reported, left alone
            sources[4].ArchiveTask_Log = sources[4].ArchiveTask_Remote = ARCHIVE_TASK.DeleteOnly;
            // LogBinNumber equals bins.Count, one past the last index. The test expects an error
            // event with code 10025 for source 4.
            sources[4].LogBinNumber = bins.Count;                     // bin numbers past the bins: skipped
            sources[4].RemoteBinNumber = bins.Count - 4;
            // Source 2 has no archive path. Its old folder must survive, with error code 10026
            // reported.
            string noPath = DatedFolder(Folder("log0", sources[2].SourceName), "old", 5);
            string oldLog = DatedFolder(Folder("log0", archiveAndDelete.SourceName), "old", 5);
            string newLog = DatedFolder(Folder("log0", archiveAndDelete.SourceName), "new", 0);
            string oldRemote = DatedFolder(Folder("remote0", archiveAndDelete.SourceName), "oldR", 5);
            string keptLog = DatedFolder(Folder("log0", archiveOnly.SourceName), "old", 5);
            string notCopied = DatedFolder(Folder("log0", copyFails.SourceName), "old", 5);
            var events = Receive<EventLoggingMessage>();
            Registered(new ArchiveDeleteBinFolderService());

            // Holds the file with FileShare.None while the message is handled, so copying it fails
            // and its folder must be kept.
            using (new FileStream(Path.Combine(notCopied, "segment.wav"), FileMode.Open, FileAccess.Read, FileShare.None))
                Messenger.Default.Send(new ArchiveDeleteBinFolderMessage(bins, sources));    // SystemTimer's daily tick

            // In order: old log deleted, new log kept, old remote deleted, archive-only kept,
            // no-path kept, uncopied kept.
            Assert.Equal(new[] { false, true, false, true, true, true }, new[] { oldLog, newLog, oldRemote, keptLog, noPath, notCopied }.Select(Directory.Exists));
            Assert.Contains(events, m => m.ReportItem.SourceNumber == 2 && m.ReportItem.Error == ERROR.IO_FILE_NOT_FOUND_ERROR && m.ReportItem.ErrorCode == 10026);
            Assert.Contains(events, m => m.ReportItem.SourceNumber == 4 && m.ReportItem.ErrorCode == 10025);
            Assert.True(File.Exists(Path.Combine(dir, "archive", archiveAndDelete.SourceName, "old", "segment.wav")));
            Assert.True(File.Exists(Path.Combine(dir, "archive", archiveOnly.SourceName, "old", "segment.wav")));
            // The remote task is DeleteOnly, so the remote folder must not appear in the archive.
            Assert.False(Directory.Exists(Path.Combine(dir, "archive", archiveAndDelete.SourceName, "oldR")));
            // Backslashes are normalised, so the logged paths compare equal to the test's paths on
            // either separator.
            Assert.Equal(new[] { oldLog, oldRemote }, events.Select(m => m.ReportItem)
                .Where(i => i.Event == EVENT.DIRECTORY_DELETED).Select(i => i.Details.Replace('\\', '/')).OrderBy(d => d));
            // The daily run must also fill in the bin's disk figures.
            Assert.True(bins[0].DiskSpace_BytesRemaining > 0 && bins[0].DiskSpace_BytesTotal >= bins[0].DiskSpace_BytesRemaining);
        }

        [Fact]
        public void HourlyHousekeeping_ChecksBinDiskSpace_AndOnLowDiskDeletesTheOldestFolders_ArchivingThoseItMust()
        {
            var bins = new ObservableCollection<Bin>(Enumerable.Range(0, 8).Select(i => new Bin { Index = i, MinimumRemainingDiskSpacePercent = 0 }));
            bins[0].Location = Folder("log0");
            bins[4].Location = Folder("remote0");
            ObservableCollection<Source> sources = Sources(0);
            sources[1].ArchiveTask_Remote = ARCHIVE_TASK.ArchiveOnly;
            sources[1].RemoteArchivePath = Folder("archiveR");
            // Three and two days old. With folder c below at one day old, the oldest-first cleanup
            // reaches these two before c.
            string[] folders = { DatedFolder(Folder("log0", sources[0].SourceName), "a", 3), DatedFolder(Folder("remote0", sources[1].SourceName), "b", 2) };
            sources[2].ArchiveTask_Log = ARCHIVE_TASK.ArchiveAndDelete;   // an archive path that cannot be made (under a file)
            File.WriteAllText(Path.Combine(dir, "file"), "");
            // The archive path lies under a plain file, so it cannot be created and archiving c
            // fails.
            sources[2].LogArchivePath = Path.Combine(dir, "file", "archive");
            string notArchived = DatedFolder(Folder("log0", sources[2].SourceName), "c", 1);
            Registered(new ArchiveDeleteBinFolderService());

            Messenger.Default.Send(new SystemCheckBinDiskSpaceMessage(bins));
            var drive = new DriveInfo(new DirectoryInfo(dir).Root.FullName);
            // Compares the bin's remaining figure with the drive's free percentage, ±1. For
            // example, 40 GB free of 100 GB gives 40 and a range of 39 to 41.
            Assert.InRange(bins[0].DiskSpace_BytesRemaining, drive.AvailableFreeSpace * 100 / drive.TotalSize - 1, drive.AvailableFreeSpace * 100 / drive.TotalSize + 1);

            // A bin that asks for more free space than a drive has: the cleanup deletes folder after
            // folder, oldest first, and stops at one whose archive fails, which it keeps.
            bins[0].MinimumRemainingDiskSpacePercent = 101;
            Messenger.Default.Send(new SystemSafetyCleanupBinFolderMessage(bins, sources));

            Assert.All(folders, f => Assert.False(Directory.Exists(f)));
            Assert.True(Directory.Exists(notArchived));
            // Source 1's remote task is ArchiveOnly, yet its folder was deleted above, so the copy
            // must exist in the archive.
            Assert.True(File.Exists(Path.Combine(dir, "archiveR", sources[1].SourceName, "b", "segment.wav")));
        }

        [Fact]
        public void SystemTimer_AsRackStartsIt_HandsTheRightSourcesToTheHousekeepingToo()
        {
            // Gives the rack default settings before SystemTimer is built.
            Rack().SetAppSettings(new AppSettings());
            var bins = new ObservableCollection<Bin>(Enumerable.Range(0, 8).Select(i => new Bin { Index = i, MinimumRemainingDiskSpacePercent = 0 }));
            bins[0].Location = Folder("log0");
            bins[4].Location = Folder("remote0");
            // 101% on the remote bin forces the low-disk cleanup on the first hourly tick.
            bins[4].MinimumRemainingDiskSpacePercent = 101;
            ObservableCollection<Source> right = Sources(100);
            // right[1] is source 101. Its remote folder in bin 4 is what the tick must archive and
            // then delete.
            right[1].ArchiveTask_Remote = ARCHIVE_TASK.ArchiveOnly;
            right[1].RemoteArchivePath = Folder("archiveR");
            string folder = DatedFolder(Folder("remote0", right[1].SourceName), "b", 2);
            Registered(new ArchiveDeleteBinFolderService());
            // Built with the left, right and bins lists the way the rack hands them over.
            var timer = Registered(new SystemTimer(bins, Sources(0), right));    // Rack.StartTimers
            // The cast makes a one-element argument array holding null. A bare null would be taken
            // as the array itself and pass no arguments to the one-parameter handler.
            try { Call(timer, "SystemTimer_Hourly_OnTick", (object)null); }
            finally
            {
                // Disposes both private timers through reflection, so they stop ticking after the
                // test.
                foreach (string field in new[] { "tmrSystem", "tmrSystem_Hourly" })
                    ((IDisposable)typeof(SystemTimer).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(timer)).Dispose();
            }

            // The low-disk cleanup deleted the right source's folder and archived it first, as its task says.
            Assert.False(Directory.Exists(folder));
            Assert.True(File.Exists(Path.Combine(dir, "archiveR", right[1].SourceName, "b", "segment.wav")));
        }

        #endregion

        #region alert mail

        [Fact]
        public void SendEmail_ReachesTheRecipientsSubscribedToTheAlert()
        {
            // A local SMTP listener on its own port. Each received mail arrives in Mails as its
            // list of recipients.
            using (var smtp = new SmtpListener())
            {
                // The program's earlier saves create the server folder; MessagingRepository assumes it.
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\EchoWave\Latitude\Server");
                IMessagingRepository messaging = new MessagingRepository();
                // Plain, unauthenticated SMTP to the local listener.
                messaging.SaveSMTPSettings(new SMTPConfig { SMTPServerName = "127.0.0.1", Port = smtp.Port, Sender = "server@example.org", Username = "", Password = "", EnableSSL = false });
                IRackService rack = Rack();
                // Reads the settings back through the repository, so the stored form is what the
                // rack uses.
                rack.SetSMTPConfig(messaging.GetSMTPSettings());
                rack.SetMessageRecipients(new List<MessageRecipient>
                {
                    new MessageRecipient { EmailAddress = "source3@example.org", SourceIDs = new List<int> { 2 } },
                    new MessageRecipient { EmailAddress = "system@example.org", NotifyOn_SystemMessages_Warning = true, NotifyOn_SystemMessages_Alarm = true },
                    new MessageRecipient { EmailAddress = "disk@example.org", NotifyOn_SystemMessages_Warning = true, NotifyOn_DiskMessages_Alarm = true },
                });
                var service = Registered(new SendEmailService());

                // A silence alert for source 2 should reach only the recipient subscribed to that
                // source.
                service.SendEmail(new MessageItem(MESSAGING_TYPE.SILENCE, "Source 3", 2));
                // The run's first mail also loads the mail code: on a cold machine it takes longer.
                Assert.True(smtp.Mails.TryTake(out List<string> silence, 30000));
                service.SendEmail(new MessageItem(MESSAGING_TYPE.SYSTEM_LICENSE_ALARM));
                Assert.True(smtp.Mails.TryTake(out List<string> licence, 10000));
                service.SendEmail(new MessageItem(MESSAGING_TYPE.SYSTEM_DISK_FULL_ALARM));
                Assert.True(smtp.Mails.TryTake(out List<string> disk, 10000));
                service.SendEmail(new MessageItem(MESSAGING_TYPE.SYSTEM_SHUTDOWN));
                Assert.True(smtp.Mails.TryTake(out List<string> shutdown, 10000));

                // Each mail's recipient list must match exactly, in the order the recipients were
                // given.
                Assert.Equal(new[] { "source3@example.org" }, silence);
                Assert.Equal(new[] { "system@example.org" }, licence);
                Assert.Equal(new[] { "disk@example.org" }, disk);
                Assert.Equal(new[] { "system@example.org", "disk@example.org" }, shutdown);    // each once
            }
        }

        #endregion

        #region client info and setup files

        [Fact]
        public void ClientInfo_SourceAndBinInfoFiles_HoldTheEnabledSourcesAndTheBins()
        {
            ObservableCollection<Source> sources = Sources(0), right = Sources(100);
            foreach (Source s in sources.Concat(right))
                s.SourceExists = s.SourceEnabled = s.LogEnabled = true;
            // Source 0 is disabled, so the first entry written must be source 1.
            sources[0].SourceEnabled = false;
            // The expected bin number for source 1 below.
            sources[1].LogBinNumber = 2;
            // Bins 0–3 are logger bins and 4–7 are remote bins. Only bin 5 gets a location, to
            // check that it is written through.
            var bins = new ObservableCollection<Bin>(Enumerable.Range(0, 8).Select(i => new Bin(i, i < 4 ? BIN_TYPE.Logger : BIN_TYPE.Remote)));
            bins[5].Location = dir;

            new UpdateSourceInfoService().UpdateSourceInfo(sources, right, bins);
            new UpdateBinInfoService().UpdateBinInfo(bins);

            // Returns a single SourceInfo; the test expects it to be the first enabled source.
            SourceInfo first = new SourceInfoRepository().GetSourceInfo();
            Assert.Equal(new object[] { 1, sources[1].SourceName, 2, BIN_TYPE.Logger }, new object[] { first.SourceID, first.SourceName, first.BinNumber, first.BinType });
            List<BinInfo> binInfo = new BinInfoRepository().GetBinInfo();
            // All eight bins must be written, in index order.
            Assert.Equal(Enumerable.Range(0, 8), binInfo.Select(b => b.ID));
            Assert.Equal(new object[] { dir, BIN_TYPE.Remote }, new object[] { binInfo[5].Location, binInfo[5].Type });
        }

        [Fact]
        public void ActiveSources_AreTheExistingEnabledOnes_EachLeftBeforeItsRight()
        {
            ObservableCollection<Source> sources = Sources(0), right = Sources(100);
            foreach (Source s in sources.Concat(right))
                s.SourceExists = s.SourceEnabled = true;
            sources[1].SourceEnabled = false;
            right[0].SourceExists = false;
            // Hands both lists to the rack, where SourceService is expected to read them.
            Rack().SetSources(sources, right);
            if (!SimpleIoc.Default.IsRegistered<IAppConfigService>())
                SimpleIoc.Default.Register<IAppConfigService, AppConfigService>();
            // NumSources 3 limits the scan to IDs 0–2 and their rights 100–102. Source 1 is
            // disabled and 100 does not exist, leaving 0, 101, 2 and 102.
            SimpleIoc.Default.GetInstance<IAppConfigService>().SetAppConfig(new AppConfig { NumSources = 3 });

            // Within the limit, each left source comes before its right, which is listed even when
            // the left is disabled.
            Assert.Equal(new[] { 0, 101, 2, 102 }, new EW_Server.Services.SourceServices.SourceService().GetAllActiveSources().Select(s => s.SourceID));
        }

        [Fact]
        public void CheckForSetupFiles_PassesOnceTheAudioDevicesTheBinsAndASourceAreSaved()
        {
            // The server settings folder, where setup saves its XML files.
            string server = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/EchoWave/Latitude/Server/";
            var created = new List<string>();
            try
            {
                // What the setup wizard saves; files already there (other tests') are left as they are.
                Ensure(server + "AudioDevices.xml", () => new SoundcardRepository().SaveSoundcardsForSources(new ObservableCollection<Soundcard>()), created);
                Ensure(server + "Bins.xml", () => new BinRepository().SaveBins(new BinRepository().GetBins()), created);
                // Any saved Source_*.xml already satisfies the check, so one is created only when
                // none exists.
                if (!Directory.GetFiles(server, "Source_*.xml").Any())
                    Ensure(server + "Source_8.xml", () => new SourceRepository().SaveSource(new Source(7), 7), created);

                // Passes only once all three kinds of setup file are present.
                Assert.True(new EW_Server.Services.SetupWizardServices.CheckForSetupFilesService().AllSetupFilesExist());
            }
            finally { created.ForEach(File.Delete); }
        }

        /// <summary>
        /// Runs save only when file is missing and records file for later deletion. The name must
        /// be the one save writes, or the record points at nothing.
        /// </summary>
        private static void Ensure(string file, Action save, List<string> created)
        {
            if (File.Exists(file))
                return;
            save();
            created.Add(file);
        }

        #endregion
    }
}
