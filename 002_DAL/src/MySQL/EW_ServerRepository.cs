/*
 * Sets up a MySQL server on localhost: a new root password, the EW_ServerDB database, two accounts
 * with grants on it, further localhost accounts and two log tables. Each public method builds its
 * own connection and hands one or more statements to Execute, which opens and closes that
 * connection around each one. The methods depend on order: CreateDatabase and CreateDefaultUser
 * log in with the root password SetRootPassword sets, and CreateUser and CreateTable log in as the
 * admin account CreateDefaultUser makes. No caller checks Execute's result, so a failed step is
 * silent and later steps still run.
 */
using MySql.Data.MySqlClient;
using System;
using System.Text;

namespace DAL.MySQL
{
    public interface IEW_ServerRepository
    {
        void SetRootPassword();
        void CreateDatabase();        
        void CreateDefaultUser();         
        void CreateUser(string Username, string Password);
        void CreateTable(string TableName);
    }

    public class EW_ServerRepository : IEW_ServerRepository
    {
        /// <summary>
        /// Logs in as root with the credentials that precede the change; after one run that login
        /// fails, so a second call stops at Execute's failed Open and returns quietly.
        /// </summary>
        public void SetRootPassword()
        {
            string MySqlConnectionString = "server=localhost;uid=root;pwd=<ROOT_DEFAULT_PASSWORD>";

            MySqlConnection connection = new MySqlConnection(MySqlConnectionString);

            StringBuilder query = new StringBuilder("ALTER USER 'root'@'localhost' IDENTIFIED BY '<ROOT_PASSWORD>'");

            Execute(connection, query);
        }

        /// <summary>
        /// The connection names no database, since EW_ServerDB may not exist yet; IF NOT EXISTS
        /// lets the call repeat without error.
        /// </summary>
        public void CreateDatabase()
        {
            string MySqlConnectionString = "server=localhost;uid=root;pwd=<ROOT_PASSWORD>";

            MySqlConnection connection = new MySqlConnection(MySqlConnectionString);

            StringBuilder query = new StringBuilder("CREATE DATABASE IF NOT EXISTS EW_ServerDB");

            Execute(connection, query);         
        }

        /// <summary>
        /// Both accounts may connect from any host ('%'); the admin gets GRANT OPTION and write
        /// rights on every EW_ServerDB table, the server user only SELECT and INSERT. The
        /// connection names database=EW_ServerDB, so Open fails unless CreateDatabase ran first.
        /// </summary>
        public void CreateDefaultUser()
        {
            string MySqlConnectionString = "server=localhost;user id=root;password=<ROOT_PASSWORD>;persistsecurityinfo=False;database=EW_ServerDB";

            MySqlConnection connection = new MySqlConnection(MySqlConnectionString);

            StringBuilder query = new StringBuilder("CREATE USER IF NOT EXISTS 'ew-srv-serveruser'@'%' IDENTIFIED BY '<SERVER_USER_PASSWORD>'");

            Execute(connection, query);

            query = new StringBuilder("CREATE USER IF NOT EXISTS 'ew-srv-serverdbadmin'@'%' IDENTIFIED BY '<DB_ADMIN_PASSWORD>'");

            Execute(connection, query);

            query = new StringBuilder("GRANT GRANT OPTION, SELECT, INSERT, UPDATE, CREATE, DELETE ON EW_ServerDB.* TO 'ew-srv-serverdbadmin'@'%'");

            Execute(connection, query);

            query = new StringBuilder("GRANT SELECT, INSERT ON EW_ServerDB.* TO 'ew-srv-serveruser'@'%'");

            Execute(connection, query);
        }

        /// <summary>
        /// Logs in as the admin account, so CreateDefaultUser must have run; the new account may
        /// connect only from localhost and is given no privileges here.
        /// </summary>
        public void CreateUser(string username, string password)
        {
            string MySqlConnectionString = "server=localhost;user id=ew-srv-serverdbadmin;password=<DB_ADMIN_PASSWORD>;persistsecurityinfo=False;database=EW_ServerDB";

            MySqlConnection connection = new MySqlConnection(MySqlConnectionString);

            // Both values are escaped with MySqlHelper.EscapeString inside single-quoted literals;
            // a null becomes an empty string, so a null password gives an empty one.
            StringBuilder query = new StringBuilder("CREATE USER IF NOT EXISTS '" + MySqlHelper.EscapeString(username ?? string.Empty) + "'@'localhost' IDENTIFIED BY '" + MySqlHelper.EscapeString(password ?? string.Empty) + "'");

            Execute(connection, query);
        }

        /// <summary>
        /// Only event_log and remote_event_log are known; any other name returns before the
        /// connection opens, so tableName reaches the GRANT text only as one of those two.
        /// </summary>
        public void CreateTable(string tableName)
        {
            string MySqlConnectionString = "server=localhost;user id=ew-srv-serverdbadmin;password=<DB_ADMIN_PASSWORD>;persistsecurityinfo=False;database=EW_ServerDB";

            MySqlConnection connection = new MySqlConnection(MySqlConnectionString);

            StringBuilder query = new StringBuilder();

            // The VARCHAR lengths of remote_event_log are the limits AppendRemoteEventReportItems
            // cuts its values to, so changing one means changing the other.
            if (tableName == "event_log")
                query = new StringBuilder("CREATE TABLE IF NOT EXISTS event_log (ID BIGINT(64) NOT NULL AUTO_INCREMENT, Type VARCHAR(48), TimeStamp DATETIME, Title VARCHAR(45), Message VARCHAR(256), Details VARCHAR(256), SourceNumber INT(11) DEFAULT -1, SourceName VARCHAR(64), Error VARCHAR(45), Event VARCHAR(45), Severity VARCHAR(24), State VARCHAR(45), Error_Code INT(8), PRIMARY KEY (ID))");
            else if (tableName == "remote_event_log")
                query = new StringBuilder("CREATE TABLE IF NOT EXISTS remote_event_log (ID BIGINT(64) NOT NULL AUTO_INCREMENT, DateTimeStamp DATETIME, Title VARCHAR(256), Artist VARCHAR(256), Type VARCHAR(48), Event VARCHAR(64), Message VARCHAR(512), Cart VARCHAR(16), Cut VARCHAR(8), Status VARCHAR(16), Source INT(11), SourceName VARCHAR(64), SentFrom VARCHAR(64), PRIMARY KEY (ID))");
            else
                return;

            Execute(connection, query);

            // The grant targets the account CreateDefaultUser created, the server user at '%'.
            query = new StringBuilder("GRANT SELECT, INSERT, UPDATE ON EW_ServerDB." + tableName + " TO 'ew-srv-serveruser'@'%'");

            Execute(connection, query);            
        }

        /// <summary>
        /// Opens, runs and always closes the connection it is given. It closes without disposing,
        /// because the callers run several statements on one connection and a disposed connection
        /// cannot be opened again. Returns false on any failure instead of throwing.
        /// </summary>
        private bool Execute(MySqlConnection connection, StringBuilder NoQueryStringBuilder)
        {
            MySqlDataReader reader;

            // Connect to MySQL
            try
            {
                connection.Open();
            }
            catch (Exception)
            {
                if (connection != null)
                {
                    connection.Close();
                }
                return false;
            }

            // Execute
            try
            {
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = connection;
                cmd.CommandText = NoQueryStringBuilder.ToString();
                reader = cmd.ExecuteReader();

                // Reads and discards any rows the statement returns; the CREATE, ALTER and GRANT
                // statements the callers send return none, so the loop ends at once.
                while (reader.Read())
                {
                    // ignore
                }

            }
            catch (Exception)
            {
                if (connection != null)
                {
                    connection.Close();
                }
                return false;
            }

            // Close connection
            if (connection != null)
            {
                connection.Close();
            }

            return true;
        }

    }
}
