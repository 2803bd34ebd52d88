using System;
using System.ComponentModel;

using static EW.Enums;

namespace Model
{
    /// <summary>
    /// A folder that recordings are saved to: four logger bins, then four remote bins. A bin whose
    /// Location is "Not Configured" has no folder yet. Only Location notifies.
    /// </summary>
    [Serializable]
    public class Bin : INotifyPropertyChanged
    {
        private string location;

        public Bin()
        {
            Index = 0;
            Type = BIN_TYPE.Logger;
            Location = "Not Configured";
            ShareName = "";
            IsVisibleToClient = false;
            DiskSpace_BytesTotal = 0;
            DiskSpace_BytesRemaining = 0;
            DiskSpace_PercentFull = 0;
            // Archiving and deleting free the disk until at least 10% is free.
            MinimumRemainingDiskSpacePercent = 10;
        }

        /// <summary>
        /// An unconfigured bin of the given number and type.
        /// </summary>
        public Bin(int index, BIN_TYPE type) : this()
        {
            Index = index;
            Type = type;
        }

        public Bin(Bin bin)
        {
            Index = bin.Index;
            Type = bin.Type;
            Location = bin.Location;
            ShareName = bin.ShareName;
            IsVisibleToClient = bin.IsVisibleToClient;
            DiskSpace_BytesTotal = bin.DiskSpace_BytesTotal;
            DiskSpace_BytesRemaining = bin.DiskSpace_BytesRemaining;
            DiskSpace_PercentFull = bin.DiskSpace_PercentFull;
            MinimumRemainingDiskSpacePercent = bin.MinimumRemainingDiskSpacePercent;
        }

        public int Index { get; set; }
        public BIN_TYPE Type { get; set; }
        public string Location
        {
            get
            {
                return location;
            }
            set
            {
                location = value;
                this.RaisePropertyChanged("Location");
            }
        }
        public string ShareName { get; set; }
        public bool IsVisibleToClient { get; set; }
        public long DiskSpace_BytesTotal { get; set; }
        public long DiskSpace_BytesRemaining { get; set; }
        public int DiskSpace_PercentFull { get; set; }
        public double MinimumRemainingDiskSpacePercent { get; set; }

        #region Property Changed Event Notifier
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers, nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
