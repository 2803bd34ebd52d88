/*
 * Integration tests that write rows through ReportRepository and RemoteEventLogRepository against
 * a live MySQL server and read them back. The local report reads event_log by type and day range,
 * or by type alone through GetAllReportItems, and can pull remote_event_log rows in as
 * REPORT_ALL_REMOTE items. Long strings come back cut to fixed lengths, and provisioning must
 * recreate the service accounts with their rights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DAL;
using DAL.MySQL;
using Model;
using MySql.Data.MySqlClient;
using Xunit;
using static EW.Enums;
using static EW.Errors;

namespace EW.Tests
{
    /// <summary>
    /// The event log in EW_ServerDB, provisioned the way Rack.CreateDBTables does on every start.
    /// The database is shared, so each test reads back only the rows it wrote (by a unique title).
    /// </summary>
    public class DalDbTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this provisioning runs before every test;
        /// the tables are created after the database that holds them. The grants test also calls
        /// this constructor directly to provision a second time.
        /// </summary>
        public DalDbTests()
        {
            IEW_ServerRepository repository = new EW_ServerRepository();
            repository.SetRootPassword();
            repository.CreateDatabase();
            repository.CreateDefaultUser();
            repository.CreateTable("event_log");
            repository.CreateTable("remote_event_log");
        }

        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens; "dal-" plus the first 16 makes a
        /// 20-character title, so rows from other tests or runs don't match the filters below.
        /// </summary>
        private static string UniqueTitle() => "dal-" + Guid.NewGuid().ToString("N").Substring(0, 16);

        [Fact]
        public void ReportLog_ReadsBackWhatEventLoggingWrote_FilteredByType()
        {
            string title = UniqueTitle();
            IReportRepository repository = new ReportRepository();
            // The error row fills every field and carries 300 characters of details; the silence
            // row leaves the rest at their defaults.
            Assert.True(repository.AppendReportItems(new List<EventReportItem>
            {
                new EventReportItem { TimeStamp = DateTime.Now, Type = REPORT_TYPE.REPORT_ERROR, Title = title, SourceNumber = 2, SourceName = "Source 3", Details = new string('d', 300),
                    Error = ERROR.IO_SAVE_FILE_ERROR, ErrorCode = 201, Event = EVENT.FILE_CREATED, Severity = SEVERITY.CRITICAL, State = EVENT_STATE.Detected },
                new EventReportItem { TimeStamp = DateTime.Now, Type = REPORT_TYPE.REPORT_SILENCE, Title = title }
            }));

            // Both rows were stamped now, so the Today-to-Today range finds them; this filter
            // keeps only this test's rows from the shared table.
            Func<IEnumerable<EventReportItem>, List<EventReportItem>> mine = items => items.Where(i => i.Title == title).ToList();
            Assert.Equal(2, mine(repository.GetReportItems(DateTime.Today, DateTime.Today, REPORT_TYPE.REPORT_ALL)).Count);
            EventReportItem error = Assert.Single(mine(repository.GetReportItems(DateTime.Today, DateTime.Today, REPORT_TYPE.REPORT_ERROR)));
            Assert.Equal(new object[] { REPORT_TYPE.REPORT_ERROR, ERROR.IO_SAVE_FILE_ERROR, 201, EVENT.FILE_CREATED, SEVERITY.CRITICAL, EVENT_STATE.Detected, 2, "Source 3" },
                new object[] { error.Type, error.Error, error.ErrorCode, error.Event, error.Severity, error.State, error.SourceNumber, error.SourceName });

            // GetAllReportItems takes no date range; sorting the types makes the check independent
            // of read order, and expects REPORT_ERROR to sort before REPORT_SILENCE.
            List<EventReportItem> all = mine(repository.GetAllReportItems(REPORT_TYPE.REPORT_ALL));
            Assert.Equal(new[] { REPORT_TYPE.REPORT_ERROR, REPORT_TYPE.REPORT_SILENCE }, all.Select(i => i.Type).OrderBy(t => t).ToArray());
            Assert.Equal(SEVERITY.CRITICAL, all.Single(i => i.Type == REPORT_TYPE.REPORT_ERROR).Severity);
            EventReportItem errorOnly = Assert.Single(mine(repository.GetAllReportItems(REPORT_TYPE.REPORT_ERROR)));
            // The details read back are the first 256 of the 300 characters written.
            Assert.Equal(new object[] { ERROR.IO_SAVE_FILE_ERROR, EVENT.FILE_CREATED, new string('d', 256) }, new object[] { errorOnly.Error, errorOnly.Event, errorOnly.Details });
        }

        [Fact]
        public void ReportTypes_AllLocalTakesEveryEventLogRow_AllRemoteTheRemoteEventLogRowsInTheRange()
        {
            string title = UniqueTitle();
            IReportRepository repository = new ReportRepository();
            Assert.True(repository.AppendReportItems(new List<EventReportItem> { new EventReportItem { TimeStamp = DateTime.Now, Type = REPORT_TYPE.REPORT_ERROR, Title = title } }));
            // The second remote row is dated three days back, outside today's range, so only the
            // first should appear in the remote report below.
            Assert.True(new RemoteEventLogRepository().AppendRemoteEventReportItems(new List<RemoteEventReportItem>
            {
                new RemoteEventReportItem { DateTimeStamp = DateTime.Now, Title = title, Type = "GPIO", Event = "START", Source = 3, SourceName = "Source 4" },
                new RemoteEventReportItem { DateTimeStamp = DateTime.Now.AddDays(-3), Title = title }
            }));

            // REPORT_ALL_LOCAL returns the event_log row even though it was written as
            // REPORT_ERROR.
            Assert.Single(repository.GetReportItems(DateTime.Today, DateTime.Today, REPORT_TYPE.REPORT_ALL_LOCAL), i => i.Title == title);
            EventReportItem remote = Assert.Single(repository.GetReportItems(DateTime.Today, DateTime.Today, REPORT_TYPE.REPORT_ALL_REMOTE), i => i.Title == title);
            // A remote row becomes a report item typed REPORT_ALL_REMOTE, with Source as
            // SourceNumber and Details joined from its Type and Event: "GPIO" and "START" give
            // "GPIO START".
            Assert.Equal(new object[] { REPORT_TYPE.REPORT_ALL_REMOTE, 3, "Source 4", "GPIO START" },
                new object[] { remote.Type, remote.SourceNumber, remote.SourceName, remote.Details });
        }

        [Fact]
        public void RemoteEventLog_ReadsBackAppendedEvents()
        {
            string title = UniqueTitle();
            IRemoteEventLogRepository repository = new RemoteEventLogRepository();
            // The second row has 70 characters of Event and 600 of Message, and leaves Type at its
            // default "", which is how it is found again below.
            Assert.True(repository.AppendRemoteEventReportItems(new List<RemoteEventReportItem>
            {
                new RemoteEventReportItem { DateTimeStamp = DateTime.Now, Title = title, Artist = "Artist", Type = "GPIO", Event = "START",
                    Message = "Remote start", Source = 3, SourceName = "Source 4", Cart = "1234", Cut = "001", Status = "OK", SentFrom = "127.0.0.1" },
                new RemoteEventReportItem { DateTimeStamp = DateTime.Now, Title = title, Event = new string('e', 70), Message = new string('m', 600) }
            }));

            List<RemoteEventReportItem> items = repository.GetRemoteEventReportItems(DateTime.Today, DateTime.Today, REPORT_TYPE.REPORT_ALL_REMOTE).Where(i => i.Title == title).ToList();
            RemoteEventReportItem item = Assert.Single(items, i => i.Type == "GPIO");
            Assert.Equal(new object[] { "Artist", "GPIO", "START", "Remote start", 3, "Source 4", "1234", "001", "OK", "127.0.0.1" },
                new object[] { item.Artist, item.Type, item.Event, item.Message, item.Source, item.SourceName, item.Cart, item.Cut, item.Status, item.SentFrom });
            RemoteEventReportItem cut = Assert.Single(items, i => i.Type == "");
            // 70 characters come back as 64 and 600 as 512.
            Assert.Equal(new[] { 64, 512 }, new[] { cut.Event.Length, cut.Message.Length });
        }

        [Fact]
        public void Provisioning_CreatesTheServiceAccountsWithTheirDatabaseAndTableRights()
        {
            // Opens a root connection with no database selected, so it can drop accounts and read
            // information_schema.
            using (MySqlConnection root = new MySqlConnection("server=localhost;uid=root;pwd=<ROOT_PASSWORD>"))
            {
                root.Open();
                // Dropping both service accounts first means the grants checked below can only
                // come from the provisioning that follows.
                new MySqlCommand("DROP USER IF EXISTS 'ew-srv-serveruser'@'%', 'ew-srv-serverdbadmin'@'%'", root).ExecuteNonQuery();
                new DalDbTests(); // provisions again, as the next start does

                // Schema rights come back as "grantee privilege" and table rights as "grantee
                // table privilege", both limited to EW_ServerDB, in a single column.
                MySqlCommand query = new MySqlCommand("SELECT CONCAT(GRANTEE, ' ', PRIVILEGE_TYPE) FROM information_schema.SCHEMA_PRIVILEGES WHERE TABLE_SCHEMA = @db"
                    + " UNION ALL SELECT CONCAT(GRANTEE, ' ', TABLE_NAME, ' ', PRIVILEGE_TYPE) FROM information_schema.TABLE_PRIVILEGES WHERE TABLE_SCHEMA = @db", root);
                query.Parameters.AddWithValue("@db", "EW_ServerDB");
                HashSet<string> grants = new HashSet<string>();
                using (MySqlDataReader reader = query.ExecuteReader())
                    while (reader.Read())
                        grants.Add(reader.GetString(0));

                // Passes when each listed grant is among those read, so other grants may exist
                // too: the admin holds SELECT and CREATE on the database, the user INSERT on it
                // and UPDATE on the two log tables.
                Assert.Subset(grants, new HashSet<string> { "'ew-srv-serverdbadmin'@'%' SELECT", "'ew-srv-serverdbadmin'@'%' CREATE", "'ew-srv-serveruser'@'%' INSERT",
                    "'ew-srv-serveruser'@'%' event_log UPDATE", "'ew-srv-serveruser'@'%' remote_event_log UPDATE" });
            }
        }
    }
}
