/*
 * Carries a recorded segment's channel count, name and recording time stamp. Every set raises
 * PropertyChanged through the class's own event, even when the value is unchanged. A new instance
 * has two channels, an empty name and a time stamp of zero.
 */
using System;
using System.ComponentModel;

namespace Model
{
    [Serializable]
    public class SegmentInfo : INotifyPropertyChanged
    {
        private int channels;
        private string segmentName;
        private Int64 timeStamp_Record = (Int64)0;

        public SegmentInfo()
        {
            channels = 2;
            segmentName = "";
        }

        public int Channels
        {
            get
            {
                return channels;
            }
            set
            {
                channels = value;
                this.RaisePropertyChanged("Channels");
            }
        }

        public string SegmentName
        {
            get
            {
                return segmentName;
            }
            set
            {
                segmentName = value;
                this.RaisePropertyChanged("SegmentName");
            }
        }
        public Int64 TimeStamp_Record
        {
            get
            {
                return timeStamp_Record;
            }
            set
            {
                timeStamp_Record = value;
                this.RaisePropertyChanged("TimeStamp_Record");
            }
        }

        #region Property Changed Event Notifier
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name only when a handler is attached. Callers pass
        /// the property name as a string, so renaming a property also means changing its string.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
