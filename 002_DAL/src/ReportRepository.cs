/*
 * Writes event log entries to the event_log table of a MySQL database on the local host and reads
 * them back, opening a new connection for each call. AppendReportItems inserts a batch as one
 * multi-row INSERT with numbered parameters. GetReportItems reads rows in a date range, and
 * GetAllReportItems reads every row; both can filter by report type. REPORT_ALL_REMOTE requests
 * are read from a separate remote event log through MySQL.RemoteEventLogRepository and mapped into
 * the same item type. Failures are written to the console and end in false or a shorter list
 * rather than an exception.
 */
using static EW.Enums;
using static EW.Errors;
using Model;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DAL
{
    public class ReportRepository : IReportRepository
    {
        /// <summary>
        /// Used only by GetAllReportItems and CloseConnection; AppendReportItems and GetReportItems
        /// declare their own local connection of the same name, which hides this field.
        /// </summary>
        private MySqlConnection connection;

        public ReportRepository()
        { }

        /// <summary>
        /// Returns true for an empty list without connecting, and false when the connection cannot
        /// be opened or the insert fails. All items go into one command and one statement, built as
        /// VALUES (group 0), (group 1), ... ;.
        /// </summary>
        public bool AppendReportItems(List<EventReportItem> ReportItems)
        {
            if (ReportItems.Count < 1) return true;

            bool retVal = false;

            string connectionString = "server=localhost;user id=ew-srv-serveruser;password=<SERVER_USER_PASSWORD>;persistsecurityinfo=True;database=EW_ServerDB";
            StringBuilder commandString = new StringBuilder("INSERT INTO event_log (TimeStamp, Type, Title, Message, Details, SourceNumber, SourceName, Error, Error_Code, Event, Severity, State) VALUES ");

            MySqlConnection connection = new MySqlConnection(connectionString);

            try
            {
                // If opening fails, the connection is closed and disposed before returning false,
                // so no half-open connection is left behind.
                connection.Open();
            }
            catch (Exception ex)
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
                return false;
            }

            MySqlCommand cmd = new MySqlCommand();
            MySqlDataReader dataReader;
            // Longer text is cut to its column's size, as the server refuses the whole insert for one
            // value too long.
            Func<string, int, string> fit = (text, size) => (text ?? "").Length > size ? text.Substring(0, size) : text ?? "";

            for (int i = 0; i < ReportItems.Count; i++)
            {
                try
                {
                    // Each item's parameter names carry its index as a suffix so they stay unique
                    // within the single command: item 0 uses @Title0, item 1 uses @Title1.
                    string n = i.ToString();

                    // Stored with millisecond precision in the text form the database accepts for
                    // a datetime.
                    cmd.Parameters.AddWithValue("@TimeStamp" + n, ReportItems[i].TimeStamp.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                    cmd.Parameters.AddWithValue("@Type" + n, ReportItems[i].Type.ToString());
                    // With a 50-character title, fit keeps the first 45 characters; a null title
                    // is stored as an empty string. Message and Details allow 256 characters and
                    // SourceName 64.
                    cmd.Parameters.AddWithValue("@Title" + n, fit(ReportItems[i].Title, 45));
                    cmd.Parameters.AddWithValue("@Message" + n, fit(ReportItems[i].Message, 256));
                    cmd.Parameters.AddWithValue("@Details" + n, fit(ReportItems[i].Details, 256));
                    cmd.Parameters.AddWithValue("@SourceNumber" + n, ReportItems[i].SourceNumber.ToString());
                    cmd.Parameters.AddWithValue("@SourceName" + n, fit(ReportItems[i].SourceName, 64));
                    // Enum fields are stored as their numeric values written as digits. The
                    // Enum.TryParse calls in GetReportItems accept such digit strings as well as
                    // names.
                    cmd.Parameters.AddWithValue("@Error" + n, ((int)ReportItems[i].Error).ToString());
                    cmd.Parameters.AddWithValue("@ErrorCode" + n, ReportItems[i].ErrorCode.ToString());
                    cmd.Parameters.AddWithValue("@Event" + n, ((int)ReportItems[i].Event).ToString());
                    cmd.Parameters.AddWithValue("@Severity" + n, ((int)ReportItems[i].Severity).ToString());
                    cmd.Parameters.AddWithValue("@State" + n, ((int)ReportItems[i].State).ToString());

                    commandString.Append(" (" +
                        "@TimeStamp" + n + ", " +
                        "@Type" + n + ", " +
                        "@Title" + n + ", " +
                        "@Message" + n + ", " +
                        "@Details" + n + ", " +
                        "@SourceNumber" + n + ", " +
                        "@SourceName" + n + ", " +
                        "@Error" + n + ", " +
                        "@ErrorCode" + n + ", " +
                        "@Event" + n + ", " +
                        "@Severity" + n + ", " +
                        "@State" + n + ")");

                    // The last group ends with a semicolon and every other group with a comma. For
                    // two items the values read (@TimeStamp0, ...), (@TimeStamp1, ...);
                    if (i < ReportItems.Count - 1) commandString.Append(", ");
                    else commandString.Append(";");
                }
                catch (Exception ex)
                {
                    System.Console.Write(ex.Message);
                }
            }


            try
            {
                cmd.Connection = connection;
                cmd.CommandText = commandString.ToString();

                dataReader = cmd.ExecuteReader();

                retVal = true;

            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
                retVal = false;
            }

            // Reached on both success and failure of the insert, so the connection is always
            // released before returning.
            connection.Close();
            connection.Dispose();

            return retVal;
        }

        /// <summary>
        /// The from date is used at 00:00:00 and the to date at 23:59:59 of its day, whatever their
        /// time parts. From 14:00 on one day to 09:00 two days later covers the first day's
        /// midnight through the third day's 23:59:59. An empty list comes back when the connection
        /// cannot be opened.
        /// </summary>
        public List<EventReportItem> GetReportItems(DateTime from, DateTime to, REPORT_TYPE reportType)
        {
            List<EventReportItem> retList = new List<EventReportItem>();

            // Remote events are kept in remote_event_log, not in event_log.
            if (reportType == REPORT_TYPE.REPORT_ALL_REMOTE)
                return new MySQL.RemoteEventLogRepository().GetRemoteEventReportItems(from, to, reportType).ConvertAll(remote => new EventReportItem()
                {
                    TimeStamp = remote.DateTimeStamp, Type = reportType, Title = remote.Title, Message = remote.Message, SourceNumber = remote.Source, SourceName = remote.SourceName,
                    Details = string.Join(" ", new[] { remote.Type, remote.Event, remote.Status, remote.Artist, remote.Cart, remote.Cut, remote.SentFrom }.Where(field => field != ""))
                });

            string connectionString = "server=localhost;user id=ew-srv-serveruser;password=<SERVER_USER_PASSWORD>;persistsecurityinfo=True;database=EW_ServerDB";

            MySqlConnection connection = new MySqlConnection(connectionString);

            try
            {
                connection.Open();
            }
            catch (Exception ex)
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
                return retList;
            }

            MySqlCommand cmd;
            MySqlDataReader dataReader;
            StringBuilder commandString;

            commandString = new StringBuilder("SELECT * FROM `event_log` WHERE `TimeStamp` >= @from AND `TimeStamp` <= @to");

            // All local errors and events are every row of event_log, as for REPORT_ALL.
            if (reportType == REPORT_TYPE.REPORT_ALL || reportType == REPORT_TYPE.REPORT_ALL_LOCAL)
                commandString = new StringBuilder(commandString + ";");
            else
                commandString = new StringBuilder(commandString + " AND `Type` = @type;");

            try
            {
                cmd = new MySqlCommand()
                {
                    Connection = connection,
                    CommandText = commandString.ToString()
                };

                cmd.Parameters.AddWithValue("@from", from.ToString("yyyy-MM-dd"));
                // The upper bound is the last second of the to day, which makes the whole end day
                // part of the range.
                cmd.Parameters.AddWithValue("@to", to.ToString("yyyy-MM-dd 23:59:59"));
                // The @type parameter is added only when the query text contains it, matching the
                // choice made when the text was built.
                if (reportType != REPORT_TYPE.REPORT_ALL && reportType != REPORT_TYPE.REPORT_ALL_LOCAL)
                    cmd.Parameters.AddWithValue("@type", reportType.ToString());

                dataReader = cmd.ExecuteReader();

                // Each column is read by name. Text columns are assigned only when the read value
                // is not null. Enum columns go through Enum.TryParse, which leaves the enum's
                // default value when the text does not parse.
                while (dataReader.Read())
                {
                    Object sqlTest;
                    EventReportItem erp = new EventReportItem()
                    {
                        ID = (long)dataReader["ID"]
                    };

                    sqlTest = dataReader["Message"];

                    if (sqlTest != null)
                        erp.Message = (string)sqlTest;

                    sqlTest = dataReader["Details"];
                    if (sqlTest != null)
                        erp.Details = (string)sqlTest;

                    sqlTest = dataReader["Severity"];
                    if (sqlTest != null)
                    {
                        SEVERITY sev_;
                        Enum.TryParse((string)sqlTest, out sev_);

                        erp.Severity = sev_;
                    }

                    sqlTest = dataReader["Event"];
                    if (sqlTest != null)
                    {
                        EVENT evt_;
                        Enum.TryParse((string)sqlTest, out evt_);
                        erp.Event = evt_;
                    }

                    sqlTest = dataReader["Error"];
                    if (sqlTest != null)
                    {
                        ERROR err_;
                        Enum.TryParse((string)sqlTest, out err_);
                        erp.Error = err_;
                    }

                    // Error_Code, SourceNumber, TimeStamp and ID are cast directly, so their
                    // column types must be int, int, DateTime and long, or the cast throws.
                    erp.ErrorCode = (int)dataReader["Error_Code"];

                    sqlTest = dataReader["SourceName"];
                    if (sqlTest != null)
                        erp.SourceName = (string)sqlTest;

                    erp.SourceNumber = (int)dataReader["SourceNumber"];

                    sqlTest = dataReader["State"];
                    if (sqlTest != null)
                    {
                        EVENT_STATE st_;
                        Enum.TryParse((string)sqlTest, out st_);
                        erp.State = st_;
                    }

                    erp.TimeStamp = (DateTime)dataReader["TimeStamp"];

                    sqlTest = dataReader["Title"];
                    if (sqlTest != null)
                        erp.Title = (string)sqlTest;

                    sqlTest = dataReader["Type"];
                    if (sqlTest != null)
                    {
                        REPORT_TYPE rt;
                        Enum.TryParse((string)sqlTest, out rt);

                        erp.Type = rt;
                    }

                    retList.Add(erp);
                }
            }
            catch (Exception ex)
            {
                // A failure on any row ends the loop, but the items added before it are still
                // returned.
                System.Console.Write(ex.Message);
            }

            connection.Close();
            connection.Dispose();

            return retList;
        }

        /// <summary>
        /// Uses the class field connection and CloseConnection. Unlike GetReportItems, it casts
        /// every column directly and uses Enum.Parse. A value that is null in the database, or text
        /// that does not parse, throws, ends the loop and returns the rows read so far.
        /// </summary>
        public List<EventReportItem> GetAllReportItems(REPORT_TYPE reportType)
        {
            List<EventReportItem> retList = new List<EventReportItem>();

            string connectionString = "server=localhost;user id=ew-srv-serveruser;password=<SERVER_USER_PASSWORD>;persistsecurityinfo=False;database=EW_ServerDB";

            StringBuilder commandString = new StringBuilder("SElECT * FROM event_log");

            // As in GetReportItems, all local errors and events are every row of event_log.
            if (reportType != REPORT_TYPE.REPORT_ALL && reportType != REPORT_TYPE.REPORT_ALL_LOCAL)
                commandString.Append(" WHERE `Type` = @type");

            connection = new MySqlConnection(connectionString);

            try
            {
                connection.Open();
            }
            catch (Exception ex)
            {
                // On a failed open the field connection is closed and disposed, and an empty list
                // is returned.
                CloseConnection();
                return retList;
            }

            MySqlCommand cmd;
            MySqlDataReader dataReader;


            try
            {
                cmd = new MySqlCommand()
                {
                    Connection = connection,
                    CommandText = commandString.ToString()
                };
                if (reportType != REPORT_TYPE.REPORT_ALL && reportType != REPORT_TYPE.REPORT_ALL_LOCAL)
                    cmd.Parameters.AddWithValue("@type", reportType.ToString());

                dataReader = cmd.ExecuteReader();

                while (dataReader.Read())
                {
                    EventReportItem erp = new EventReportItem()
                    {
                        ID = (long)dataReader["ID"],
                        Message = (string)dataReader["Message"],
                        Details = (string)dataReader["Details"],
                        Error = (ERROR)Enum.Parse(typeof(ERROR), (string)dataReader["Error"]),
                        Event = (EVENT)Enum.Parse(typeof(EVENT), (string)dataReader["Event"]),
                        Severity = (SEVERITY)Enum.Parse(typeof(SEVERITY), (string)dataReader["Severity"]),
                        SourceName = (string)dataReader["SourceName"],
                        SourceNumber = (int)dataReader["SourceNumber"],
                        State = (EVENT_STATE)Enum.Parse(typeof(EVENT_STATE), (string)dataReader["State"]),
                        TimeStamp = (DateTime)dataReader["TimeStamp"],
                        Title = (string)dataReader["Title"],
                        Type = (REPORT_TYPE)Enum.Parse(typeof(REPORT_TYPE), (string)dataReader["Type"]),
                        ErrorCode = (int)dataReader["Error_Code"]
                    };
                    retList.Add(erp);
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
                CloseConnection();
            }

            // Runs after both the normal and the failed read, so the field connection is closed
            // before the list is returned.
            CloseConnection();

            return retList;
        }

        public void DeleteReportItems(DateTime From, DateTime To, REPORT_TYPE reportType)
        { }

        public void DeleteAllReportItems(REPORT_TYPE reportType)
        { }

        /// <summary>
        /// Closes and disposes the field connection when one has been made; it does not touch the
        /// local connections of the other methods.
        /// </summary>
        private void CloseConnection()
        {
            if (connection != null)
            {
                connection.Close();
                connection.Dispose();
            }
        }
    }
}
