namespace Model
{
    /// <summary>
    /// The server's owner, contact and licence details, saved as ServerInfo.dat. Strings default to
    /// "" because the repository writes them with BinaryWriter, which refuses null.
    /// </summary>
    public class ServerInfo
    {
        public ServerInfo()
        {
            AccessKey = 0;
            Address = "";
            Address_2 = "";
            City = "";
            State_Province = "";
            PostalCode = "";
            Country = "";
            CompanyName = "";
            ContactName = "";
            ContactEmail = "";
            ContactPhone = "";
            Description = "";
            ServerName = "";
            ServerBuild = "";
            ServerVersion = 0.0;
            // -1 means no serial number yet: the licence check asks for one.
            SerialNumber = -1;
            ServerID = 0;
        }

        public int AccessKey { get; set; }
        public string Address { get; set; }
        public string Address_2 { get; set; }
        public string City { get; set; }
        public string State_Province { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string CompanyName { get; set; }
        public string ContactName { get; set; }
        public string ContactEmail { get; set; }
        public string ContactPhone { get; set; }
        public string Description { get; set; }
        public string ServerName { get; set; }
        public string ServerBuild { get; set; }
        public double ServerVersion { get; set; }
        public long SerialNumber { get; set; }
        public int ServerID { get; set; }
    }
}
