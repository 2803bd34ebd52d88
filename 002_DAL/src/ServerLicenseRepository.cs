/*
 * Checks a server's licence against a MySQL table of servers. GetServerLicense selects the row for
 * a serial number, compares its stored MAC address with the caller's addresses, and derives an
 * authentication status from the expiration and extension dates. When the stored address is
 * "Pending", UpdateServerLicense writes the caller's first address into that row, and the success
 * of that write counts as a match. Each method opens and closes its own connection, and the class
 * keeps no fields, so calls share no state.
 */
using System;
using System.Collections.Generic;
using Model;
using MySql.Data.MySqlClient;
using static EW.Enums;
using System.Data.OleDb;
using System.Xml.Serialization;
using EW;

namespace DAL
{
    public class ServerLicenseRepository : IServerLicenseRepository
    {
        public ServerLicenseRepository()
        {
        }

        /// <summary>
        /// Looks up the licence row by serial number and sets AuthenticationStatus. The outcomes
        /// are ERROR_DB_CONNECTION when the open or the query fails, NOT_FOUND when no row is found,
        /// and otherwise INCORRECT_MAC_ADDRESS, EXPIRED, SHUTDOWN or AUTHENTICATED.
        /// </summary>
        public ServerLicense GetServerLicense(Int64 serialNumber, List<String> macAddresses)
        {
            ServerLicense sl = new ServerLicense();
            // Counts the rows the reader returns; zero after the loop means the serial number is
            // unknown.
            int iNum = 0;
            Boolean macMatch = false;

            MySqlConnection conn;
            string myConnectionString = "server=licensedb.example;user id=DB_USER;password=DB_PASSWORD;persistsecurityinfo=False;database=ew_server;Connect Timeout=25";
            conn = new MySqlConnection(myConnectionString);
            var timeout = conn.ConnectionTimeout;

            string selectString = "SELECT * FROM servers WHERE serial_number = @serialNumber";
            MySqlCommand cmd;
            try
            {
                // A failed open returns at once with ERROR_DB_CONNECTION, before any command is
                // built.
                conn.Open();
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Exception" + e.Message);
                sl.AuthenticationStatus = LICENSE_AUTHENTICATION.ERROR_DB_CONNECTION;
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
                return sl;
            }

            cmd = new MySqlCommand(selectString);
            cmd.Connection = conn;
            cmd.Parameters.AddWithValue("@serialNumber", serialNumber);

            try
            {
                MySqlDataReader mySQLReader = cmd.ExecuteReader();
                // If more than one row matches, each row overwrites sl, so the last row read
                // supplies the values.
                while (mySQLReader.Read())
                {
                    iNum++;
                    // These casts expect non-null columns of exactly these types; a DBNull or
                    // other type throws, and the catch below reports that as ERROR_DB_CONNECTION.
                    sl.Expiration = (DateTime)mySQLReader["expiration"];
                    sl.NumberOfSources = (int)mySQLReader["sources"];
                    sl.ServerMacAddress = (string)mySQLReader["mac_address"];
                    sl.ExtensionExpiration = (DateTime)mySQLReader["expiration_extension"];
                    sl.ServerID = (int)mySQLReader["id"];
                }

                // The connection is closed here on success, before the MAC and date checks, which
                // use only the values already copied into sl.
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            catch (Exception)
            {
                sl.AuthenticationStatus = LICENSE_AUTHENTICATION.ERROR_DB_CONNECTION;
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
                return sl;
            }

            if (iNum == 0)
            {
                sl.AuthenticationStatus = LICENSE_AUTHENTICATION.NOT_FOUND;
                return sl;
            }
            else
            {
                if (sl.ServerMacAddress == "Pending")
                {
                    // Indexing [0] expects at least one address; an empty list throws
                    // ArgumentOutOfRangeException, which nothing in this method catches. If the
                    // update returns false, no branch below sets AuthenticationStatus, so it keeps
                    // the value a new ServerLicense has.
                    macMatch = UpdateServerLicense(serialNumber, macAddresses[0]);
                }
                else
                {
                    // Comparison is exact and case-sensitive, and one matching address is enough.
                    foreach (string item in macAddresses)
                    {
                        if (item == sl.ServerMacAddress)
                            macMatch = true;
                    }
                    if (!macMatch)
                        sl.AuthenticationStatus = LICENSE_AUTHENTICATION.INCORRECT_MAC_ADDRESS;
                }

                if (macMatch)
                {
                    // A past expiration gives EXPIRED while the extension date is still ahead, and
                    // SHUTDOWN once both have passed. Example: expiration yesterday and
                    // extension next week gives EXPIRED.
                    if (sl.Expiration - DateTime.Now < TimeSpan.FromDays(0))
                    {
                        sl.AuthenticationStatus = LICENSE_AUTHENTICATION.EXPIRED;
                        if (sl.ExtensionExpiration - DateTime.Now < TimeSpan.FromDays(0))
                            sl.AuthenticationStatus = LICENSE_AUTHENTICATION.SHUTDOWN;
                    }
                    else
                        sl.AuthenticationStatus = LICENSE_AUTHENTICATION.AUTHENTICATED;
                }

                conn.Close();
                conn.Dispose();
                return sl;
            }
        }

        /// <summary>
        /// Returns true whenever the UPDATE runs without throwing, whatever the number of rows it
        /// changes; for example, a serial number with no row still gives true.
        /// </summary>
        private Boolean UpdateServerLicense(Int64 serialNumber, String macAddress)
        {
            Boolean updated = false;
            MySqlConnection conn;
            string myConnectionString = "server=licensedb.example;user id=DB_USER;password=DB_PASSWORD;persistsecurityinfo=False;database=ew_server";
            conn = new MySqlConnection(myConnectionString);
            try
            {
                string selectString = "UPDATE servers SET mac_address = @macAddress WHERE serial_number = @serialNumber";

                conn.Open();

                MySqlCommand cmd = new MySqlCommand(selectString);
                cmd.Connection = conn;
                cmd.Parameters.AddWithValue("@macAddress", macAddress);
                cmd.Parameters.AddWithValue("@serialNumber", serialNumber);

                // The UPDATE runs through ExecuteReader, and the returned reader is never read.
                MySqlDataReader mySQLReader = cmd.ExecuteReader();
                updated = true;
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                updated = false;
            }

            // Placed after the try/catch so the connection is closed and disposed on both the
            // success and the failure path.
            conn.Close();
            conn.Dispose();
            return updated;
        }
    }
}
