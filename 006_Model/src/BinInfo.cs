using static EW.Enums;

namespace Model
{
    /// <summary>
    /// What the clients are told about one bin. Strings default to "" because the repository
    /// writes them with BinaryWriter, which refuses null.
    /// </summary>
    public class BinInfo
    {
        public BinInfo()
        {
            ID = 0;
            IsVisible = false;
            Location = "";
            ShareName = "";
            Type = BIN_TYPE.Logger;
        }

        public int ID { get; set; }
        public bool IsVisible { get; set; }
        public string Location { get; set; }
        public string ShareName { get; set; }
        public BIN_TYPE Type { get; set; }
    }
}
