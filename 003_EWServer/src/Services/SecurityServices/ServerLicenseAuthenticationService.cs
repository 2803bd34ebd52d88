using EW;
using EW_Server.IOC;
using EW_Server.ViewModels;
using GalaSoft.MvvmLight.Ioc;
using Model;
using System;
using System.Collections.Generic;
using EW_Server.Messages.SystemMessages;
using EW_Server.Views;
using GalaSoft.MvvmLight.Messaging;
using System.Net.NetworkInformation;
using System.Windows;

namespace EW_Server.Services.SecurityServices
{
    /// <summary>
    /// The server license must be authenticated every time the application starts.
    /// If some the license is not valid, the server application must exit.
    /// </summary>
    public class ServerLicenseAuthenticationService
    {
        List<string> macAddresses = new List<string>();
        string email = "support@helpdesk.example";
        public ServerLicenseAuthenticationService()
        {

        }

        /// <summary>
        /// Reads the serial number, then the MAC address, then asks the repository for a licence.
        /// An invalid serial number gets one forced prompt and one more lookup, no more. Any status
        /// other than AUTHENTICATED is shown to the user, and retry only changes the wording for a
        /// lost connection.
        /// </summary>
        public ServerLicense Authenticate(bool retry)
        {
            ServerLicense serverLicense = new ServerLicense();
            DAL.IServerLicenseRepository slr = new DAL.ServerLicenseRepository();

            // Gets the Server Serial Number for the server
            ServerInfo serverInfo = new ServerInfo();
            bool PromptForNewSerialNumber = false;
            serverInfo = GetSerialNumber(PromptForNewSerialNumber);

            // Gets the MAC address from the computers NICs
            macAddresses = GetMacAddress();
            // This early return leaves AuthenticationStatus at whatever a new ServerLicense holds
            // and shows no dialog; only the message text is set.
            if (macAddresses.Count == 0)
            {
                serverLicense.Message = "No available NICs found";
                return serverLicense;
            }

            // Gets a license record based on the Server computer's NICs and server ID number from the database
            serverLicense = slr.GetServerLicense(serverInfo.SerialNumber, macAddresses);

            if (serverLicense.AuthenticationStatus == Enums.LICENSE_AUTHENTICATION.NOT_FOUND )
            {
                // This is an invalid serial number, open the edit dialog and try again
                PromptForNewSerialNumber = true;
                serverInfo = GetSerialNumber(PromptForNewSerialNumber);

                serverLicense = slr.GetServerLicense(serverInfo.SerialNumber, macAddresses);
            }

            if ( serverLicense.AuthenticationStatus == Enums.LICENSE_AUTHENTICATION.AUTHENTICATED)
            {
                // the server is good to go
                return serverLicense;
            }

            // Handle authentication failures
            Application.Current.Dispatcher.Invoke((Action)(() => 
            {
                ReportAuthenticationFailure(serverLicense, retry);
            }));

            return serverLicense;
        }


        private ServerInfo GetSerialNumber( bool PromptForNewSerialNumber)
        {
            ServerInfo info = new ServerInfo();
            DAL.IServerInfoRepository serverInfoRepo = new DAL.ServerInfoRepository();
            info = serverInfoRepo.GetServerInfo();

            // A serial number of -1 marks that none is stored. The messenger delivers
            // synchronously, so the re-read picks up whatever the dialog saved before it is
            // written back.
            if (info.SerialNumber == -1 | PromptForNewSerialNumber)
            {
                // Invalid serial number
                // Server will not function without a valid serial number                  
                OpenWindowDialogMessage message = new OpenWindowDialogMessage("UpdateLicenseSerialNumberView");                 
                // The window opens on the UI thread, also when the daily check runs on a pool thread.
                Application.Current.Dispatcher.Invoke((Action)(() => Messenger.Default.Send(message)));
                info = serverInfoRepo.GetServerInfo();
                serverInfoRepo.SaveServerInfo(info);
            }

            return info;
        }


        private List<string> GetMacAddress()
        {
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();

            String sMacAddress = string.Empty;
            List<string> macAddresses = new List<string>();

            // Once an Up adapter yields a non-empty address the rest are skipped, so the list
            // normally holds one address. An Up adapter with an empty address is still added but
            // leaves the search open.
            foreach (NetworkInterface adapter in nics)
            {
                if (sMacAddress == String.Empty)
                {
                    if (adapter.OperationalStatus == OperationalStatus.Up)
                    {
                        sMacAddress = adapter.GetPhysicalAddress().ToString();
                        macAddresses.Add(sMacAddress);
                    }
                }
            }
            return macAddresses;
        }

        private void ReportAuthenticationFailure(ServerLicense serverLicense, bool retry)
        {
            string title = "";
            string message1 = "";
            string message2 = "";

            if (serverLicense.AuthenticationStatus == Enums.LICENSE_AUTHENTICATION.AUTHENTICATED)
                return;

            // An expired extension is only a warning and states the date after which the server
            // stops working.
            if (serverLicense.AuthenticationStatus == Enums.LICENSE_AUTHENTICATION.EXPIRED)
            {
                DateTime Expire = serverLicense.ExtensionExpiration;
                title = "Warning";
                message1 = "The CalneVel server license has expired." 
                    + "\nThe server will no longer function after " + Expire.ToShortDateString() + ".";
                message2 = "Please contact CalneVel Support." + "\n" + email;
            } 
            else if (serverLicense.AuthenticationStatus == Enums.LICENSE_AUTHENTICATION.SHUTDOWN)
            {
                title = "Licensing Error";
                message1 = "The CalneVel server license has expired." 
                    + "\nThe server will shut down";
                message2 = "Please contact CalneVel Support." + "\n" + email;
            } 
            else if (serverLicense.AuthenticationStatus == Enums.LICENSE_AUTHENTICATION.INCORRECT_MAC_ADDRESS)
            {
                title = "Licensing Error";
                message1 = "The CalneVel server is registered with a different MAC address." 
                    + "\nThe server will shut down";
                message2 = "Please contact CalneVel Support." + "\n" + email;
            }
            else if (serverLicense.AuthenticationStatus == Enums.LICENSE_AUTHENTICATION.ERROR_DB_CONNECTION)
            {
                title = "Connection Error";
                // With retry set, the text leaves out the shutdown notice and the support contact.
                if (retry)
                {
                    message1 = "No connection found to the CalneVel registration database."
                        +"\nVerify this computer has access to the Internet.";
                    message2 = "";
                } else
                {
                    message1 = "No connection found to the CalneVel registration database."
                        + "\nVerify this computer has access to the Internet."
                        + "\nThe server will shut down";
                    message2 = "Please contact CalneVel Support." + "\n" + email;
                }
                    
            }
            else
            {
                // Every other status lands here, including a serial number still invalid after the
                // second prompt.
                title = "Error";
                message1 = "The CalneVel server license has not found in the database." 
                    + "\nThe server will shut down.";
                message2 = "Please contact CalneVel Support." + "\n" + email;
            }

            OpenWindowDialogMessage notificationMessage = new OpenWindowDialogMessage("NotificationWindow", -1, title, message1, message2, false);
            Messenger.Default.Send(notificationMessage);
        }

        
    }
}
