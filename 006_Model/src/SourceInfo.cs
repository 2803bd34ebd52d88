using static EW.Enums;

namespace Model
{
    /// <summary>
    /// What the clients are told about one source. Strings default to "" because the repository
    /// writes them with BinaryWriter, which refuses null.
    /// </summary>
    public class SourceInfo
    {
        public SourceInfo()
        {
            ID = 0;
            SourceID = 0;
            SourceName = "";
            Comment = "";
            BinNumber = 0;
            BinType = BIN_TYPE.Logger;
            IsCurrent = false;
            IsDefault = false;
            IsVisible = false;
            EWLiveEnabled = false;
        }

        public long ID { get; set; }
        public int SourceID { get; set; }
        public string SourceName { get; set; }
        public string Comment { get; set; }
        public int BinNumber { get; set; }
        public BIN_TYPE BinType { get; set; }
        public bool IsCurrent { get; set; }
        public bool IsDefault { get; set; }
        public bool IsVisible { get; set; }
        public bool EWLiveEnabled { get; set; }
    }
}
