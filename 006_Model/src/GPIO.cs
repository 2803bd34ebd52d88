using System;
using System.ComponentModel;
using System.Xml.Serialization;

using static EW.Enums;

namespace Model
{
    /// <summary>
    /// A remote device or automation drop file that starts and stops recordings. Saved as
    /// GPIODevices.xml. Setting one of the device's settings raises PropertyChanged and marks the
    /// device dirty, so that closing the device list saves it.
    /// </summary>
    [Serializable]
    public class GPIO : INotifyPropertyChanged
    {
        private string name;
        private GPIO_TYPE gPIOType;
        private string iP;
        private int port;
        private int sourceID;
        private string fileLocation;
        private string fileName;

        public GPIO()
        {
            // Ticks give each new device its own ID, as for scheduled events.
            ID = DateTime.Now.Ticks;
            Name = "";
            GPIOType = GPIO_TYPE.TEXT_FILE;
            IP = "";
            Port = -1;
            SourceID = -1;
            FileLocation = @"C:\Export";
            FileName = "";
            // A device is polled unless it is switched off.
            Status = true;
            Index = 0;
            hDevice = 0;
            Manufacturer = "";
            NumOptos = 0;
            NumRelays = 0;
            IsDirty = false;
        }

        public long ID { get; set; }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                this.RaisePropertyChanged("Name");
            }
        }
        public GPIO_TYPE GPIOType
        {
            get
            {
                return gPIOType;
            }
            set
            {
                gPIOType = value;
                this.RaisePropertyChanged("GPIOType");
            }
        }
        public string IP
        {
            get
            {
                return iP;
            }
            set
            {
                iP = value;
                this.RaisePropertyChanged("IP");
            }
        }
        public int Port
        {
            get
            {
                return port;
            }
            set
            {
                port = value;
                this.RaisePropertyChanged("Port");
            }
        }
        public int SourceID
        {
            get
            {
                return sourceID;
            }
            set
            {
                sourceID = value;
                this.RaisePropertyChanged("SourceID");
            }
        }
        public string FileLocation
        {
            get
            {
                return fileLocation;
            }
            set
            {
                fileLocation = value;
                this.RaisePropertyChanged("FileLocation");
            }
        }
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
                this.RaisePropertyChanged("FileName");
            }
        }

        /// <summary>
        /// Whether the device is polled.
        /// </summary>
        public bool Status { get; set; }

        /// <summary>
        /// The card's index, handle, maker and port counts, as the card reports them.
        /// </summary>
        public int Index { get; set; }
        public int hDevice { get; set; }
        public string Manufacturer { get; set; }
        public int NumOptos { get; set; }
        public int NumRelays { get; set; }

        /// <summary>
        /// Set by every change of a setting; cleared when the devices are saved.
        /// </summary>
        [XmlIgnore]
        public bool IsDirty { get; set; }

        #region Property Changed Event Notifier
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            IsDirty = true;
            // With no subscribers, nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
