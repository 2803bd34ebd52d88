/*
 * Writes and reads rows of the remote_event_log table created by EW_ServerRepository.CreateTable,
 * logging in as the server user that it grants SELECT, INSERT and UPDATE on that table. Each call
 * opens its own connection and closes and disposes it before returning. Appending sends every item
 * in one parameterised multi-row INSERT with text cut to the column sizes. Reading selects rows
 * across whole days and maps each back to a RemoteEventReportItem. A failed connect or statement
 * is written to the console and turned into false or a shorter or empty list.
 */
using static EW.Enums;
using Model;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Text;

namespace DAL.MySQL
{
    public interface IRemoteEventLogRepository
    {
        bool AppendRemoteEventReportItems(List<RemoteEventReportItem> RemoteEventLogReportItem);
        List<RemoteEventReportItem> GetRemoteEventReportItems(DateTime From, DateTime To, REPORT_TYPE reportType);
    }

    public class RemoteEventLogRepository : IRemoteEventLogRepository
    {
        /// <summary>
        /// Returns true when the insert ran or there was nothing to insert, and false when the
        /// connection could not open or the statement failed. Every item goes into one statement,
        /// so one bad row makes the whole call return false.
        /// </summary>
        public bool AppendRemoteEventReportItems(List<RemoteEventReportItem> RemoteEventReportItems)
        {
            // An empty list returns true before any connection is made.
            if (RemoteEventReportItems.Count < 1)
                return true;

            bool ret;

            MySqlConnection connection;
            MySqlDataReader reader;
            List<MySqlParameter> parameters = new List<MySqlParameter>();

            string MySqlConnectionString = "server=localhost;user id=ew-srv-serveruser;password=<SERVER_USER_PASSWORD>;persistsecurityinfo=False;database=EW_ServerDB";

            StringBuilder query = new StringBuilder("INSERT INTO remote_event_log (ID, DateTimeStamp, Type, Title, Artist, Event, Message, Source, SourceName, Cart, Cut, Status, SentFrom) VALUES ");

            connection = new MySqlConnection(MySqlConnectionString);
            try
            {
                connection.Open();
            }
            catch (Exception)
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
                return false;
            }

            // The sizes of the text columns in the INSERT's order, 0 for the others. Longer text is
            // cut to its column, as the server refuses the whole insert for one value too long.
            int[] sizes = { 0, 0, 48, 256, 256, 64, 512, 0, 64, 16, 8, 16, 64 };

            // Build up the insert sql string
            for (int i = 0; i < RemoteEventReportItems.Count; i++)
            {
                // Limit the lengths of the string
                if (RemoteEventReportItems[i].Artist.Length > 256)
                    RemoteEventReportItems[i].Artist = RemoteEventReportItems[i].Artist.Substring(0, 256);

                // Title and Artist are shortened on the caller's own items, so those objects keep
                // the cut text after the call; other text fields are cut only in the parameter
                // values below.
                if (RemoteEventReportItems[i].Title.Length > 256)
                    RemoteEventReportItems[i].Title = RemoteEventReportItems[i].Title.Substring(0, 256);

                // The order must match both the INSERT column list and the sizes array: ID,
                // DateTimeStamp, Type, Title, Artist, Event, Message, Source, SourceName, Cart,
                // Cut, Status, SentFrom. The timestamp is sent as text with milliseconds for MySQL
                // to convert into the DATETIME column.
                string[] values = {
                    RemoteEventReportItems[i].ID.ToString(),
                    RemoteEventReportItems[i].DateTimeStamp.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                    RemoteEventReportItems[i].Type,
                    RemoteEventReportItems[i].Title,
                    RemoteEventReportItems[i].Artist,
                    RemoteEventReportItems[i].Event,
                    RemoteEventReportItems[i].Message,
                    RemoteEventReportItems[i].Source.ToString(),
                    RemoteEventReportItems[i].SourceName,
                    RemoteEventReportItems[i].Cart,
                    RemoteEventReportItems[i].Cut,
                    RemoteEventReportItems[i].Status,
                    RemoteEventReportItems[i].SentFrom };

                query.Append(" (");
                for (int j = 0; j < values.Length; j++)
                {
                    // Names carry the item and column index, so they are unique across the whole
                    // statement: the fourth column of the second item is @p1_3.
                    string name = "@p" + i + "_" + j;
                    query.Append(j == 0 ? name : ", " + name);
                    // A null field is sent as an empty string, not NULL; with a limit of 48, a
                    // 60-character Type goes in as its first 48 characters, while ID and Source,
                    // at 0, are never cut.
                    string value = values[j] ?? string.Empty;
                    parameters.Add(new MySqlParameter(name, sizes[j] > 0 && value.Length > sizes[j] ? value.Substring(0, sizes[j]) : value));
                }
                query.Append(")");

                // Rows are joined by commas and the last ends the statement, so two items give
                // VALUES (@p0_0, ..., @p0_12), (@p1_0, ..., @p1_12);
                if (i < RemoteEventReportItems.Count - 1)
                    query.Append(", ");
                else
                    query.Append(";");
            }

            // Do the insert
            try
            {
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = connection;
                cmd.CommandText = query.ToString();
                // Attaches every row's parameters to the one command, matching the names written
                // into the query text.
                cmd.Parameters.AddRange(parameters.ToArray());
                reader = cmd.ExecuteReader();

                ret = true;
            }

            catch (Exception e)
            {
                // Prints the SQL text, which holds parameter names rather than values, followed by
                // the error message.
                Console.WriteLine(query);
                Console.Write(e.Message);
                ret = false;
            }

            // Clean up
            connection.Close();
            connection.Dispose();

            return ret;
        }

        /// <summary>
        /// Returns the rows of remote_event_log from From's day through To's day; reportType is not
        /// applied.
        /// </summary>
        public List<RemoteEventReportItem> GetRemoteEventReportItems(DateTime From, DateTime To, REPORT_TYPE reportType)
        {
            // This list is what is returned in every case: empty when the connection fails, and
            // holding the rows read so far when the query or a row's mapping throws.
            List<RemoteEventReportItem> ListRemoteEventReport = new List<RemoteEventReportItem>();

            MySqlConnection connection;
            MySqlDataReader reader;

            string MySqlConnectionString = "server=localhost;user id=ew-srv-serveruser;password=<SERVER_USER_PASSWORD>;persistsecurityinfo=False;database=EW_ServerDB";

            StringBuilder query = new StringBuilder("SElECT * FROM remote_event_log");
            // There is no ORDER BY, so rows come back in whatever order the server returns them.
            query.Append(" WHERE `DateTimeStamp` >= @from AND `DateTimeStamp` <= @to;");

            connection = new MySqlConnection(MySqlConnectionString);
            try
            {
                connection.Open();
            }
            catch (Exception)
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
                return ListRemoteEventReport;
            }

            try
            {
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = connection;
                cmd.CommandText = query.ToString();
                // From is sent as a bare date, so its time of day is dropped and the range starts
                // at that day's midnight.
                cmd.Parameters.AddWithValue("@from", From.ToString("yyyy-MM-dd"));
                // To is sent as its date at 23:59:59, so the range ends at that day's last whole
                // second; if To's day is before From's, no row matches and the list stays empty.
                cmd.Parameters.AddWithValue("@to", To.ToString("yyyy-MM-dd 23:59:59"));
                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    object ReadValue;

                    RemoteEventReportItem remoteEventReportItem = new RemoteEventReportItem();
                    remoteEventReportItem.ID = Convert.ToInt64(reader["ID"]);
                    remoteEventReportItem.DateTimeStamp = (DateTime)reader["DateTimeStamp"];

                    ReadValue = reader["Type"];
                    if (ReadValue != null)
                        remoteEventReportItem.Type = (string)ReadValue;

                    ReadValue = reader["Title"];
                    if (ReadValue != null)
                        remoteEventReportItem.Title = (string)ReadValue;

                    ReadValue = reader["Artist"];
                    if (ReadValue != null)
                        remoteEventReportItem.Artist = (string)ReadValue;

                    ReadValue = reader["Event"];
                    if (ReadValue != null)
                        remoteEventReportItem.Event = (string)ReadValue;

                    ReadValue = reader["Message"];
                    if (ReadValue != null)
                        remoteEventReportItem.Message = (string)ReadValue;

                    remoteEventReportItem.Source = (int)(reader["Source"]);

                    ReadValue = reader["SourceName"];
                    if (ReadValue != null)
                        remoteEventReportItem.SourceName = (string)ReadValue;

                    ReadValue = reader["Cart"];
                    if (ReadValue != null)
                        remoteEventReportItem.Cart = (string)ReadValue;

                    ReadValue = reader["Cut"];
                    if (ReadValue != null)
                        remoteEventReportItem.Cut = (string)ReadValue;

                    ReadValue = reader["Status"];
                    if (ReadValue != null)
                        remoteEventReportItem.Status = (string)ReadValue;

                    ReadValue = reader["SentFrom"];
                    if (ReadValue != null)
                        remoteEventReportItem.SentFrom = (string)ReadValue;

                    ListRemoteEventReport.Add(remoteEventReportItem);
                }
            }
            catch (Exception e)
            {
                System.Console.Write(e.Message);
            }

            // Clean up
            connection.Close();
            connection.Dispose();

            return ListRemoteEventReport;
        }
    }
}
