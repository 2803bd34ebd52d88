using System.ComponentModel;

namespace Model
{
    /// <summary>
    /// What one source's record buttons show: which record types are available and which are
    /// recording. Every record type is available until the shutdown sets them all to off
    /// (RecordButtonService.SetAllRecordButtonsToOff). Each change notifies, because the rack's
    /// buttons and LEDs show the state while the record services change it.
    /// </summary>
    public class RecordButtonParam : INotifyPropertyChanged
    {
        private bool isAvailable_Log = true;
        private bool isAvailable_Manual = true;
        private bool isAvailable_Remote = true;
        private bool isAvailable_Scheduled = true;
        private bool isOn_Log;
        private bool isOn_Manual;
        private bool isOn_Remote;

        public RecordButtonParam()
        {
        }

        public bool IsAvailable_Log { get { return isAvailable_Log; } set { isAvailable_Log = value; RaisePropertyChanged("IsAvailable_Log"); } }
        public bool IsAvailable_Manual { get { return isAvailable_Manual; } set { isAvailable_Manual = value; RaisePropertyChanged("IsAvailable_Manual"); } }
        public bool IsAvailable_Remote { get { return isAvailable_Remote; } set { isAvailable_Remote = value; RaisePropertyChanged("IsAvailable_Remote"); } }
        public bool IsAvailable_Scheduled { get { return isAvailable_Scheduled; } set { isAvailable_Scheduled = value; RaisePropertyChanged("IsAvailable_Scheduled"); } }
        public bool IsOn_Log { get { return isOn_Log; } set { isOn_Log = value; RaisePropertyChanged("IsOn_Log"); } }
        public bool IsOn_Manual { get { return isOn_Manual; } set { isOn_Manual = value; RaisePropertyChanged("IsOn_Manual"); } }
        public bool IsOn_Remote { get { return isOn_Remote; } set { isOn_Remote = value; RaisePropertyChanged("IsOn_Remote"); } }

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
