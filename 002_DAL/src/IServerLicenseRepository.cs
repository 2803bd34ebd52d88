/*
 * Declares getting a ServerLicense from a serial number and MAC addresses.
 */
using System.Collections.Generic;
using Model;

namespace DAL
{
    public interface IServerLicenseRepository
    {
        ServerLicense GetServerLicense(long SerialNumber, List<string> MACAddresses);
    }
}
