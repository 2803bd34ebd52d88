/*
 * Holds a server's licence state: model, version, source count, serial number, MAC address,
 * message, server ID and two expiry dates. None of its properties raises a change notification.
 */
using System;

using static EW.Enums;

using GalaSoft.MvvmLight;

namespace Model
{
    public class ServerLicense : ObservableObject
    {
        /// <summary>
        /// The defaults carry no licence data: the serial number and server ID are -1,
        /// authentication is PENDING, and both expiry dates are set ten years before construction,
        /// so they already lie in the past.
        /// </summary>
        public ServerLicense()
        {
            this.ServerVersion = 0.0;
            this.ServerModel = "";
            this.NumberOfSources = 0;
            this.AuthenticationStatus = LICENSE_AUTHENTICATION.PENDING;
            this.SerialNumber = -1;
            this.Expiration = DateTime.Now.AddYears(-10);
            this.ExtensionExpiration = DateTime.Now.AddYears(-10);
            this.ServerMacAddress = "";
            this.Message = "";
            this.ServerID = -1;
        }

        public DateTime Expiration { get; set; }
        public DateTime ExtensionExpiration { get; set; }
        public string ServerModel { get; set; }
        public double ServerVersion { get; set; }
        public LICENSE_AUTHENTICATION AuthenticationStatus { get; set; }
        public int NumberOfSources { get; set; }
        public long SerialNumber { get; set; }
        public string ServerMacAddress { get; set; }
        public string Message { get; set; }
        public int ServerID { get; set; }

    }
}
