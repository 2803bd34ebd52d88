using System;
using System.ComponentModel;

namespace Model
{
    /// <summary>
    /// The level meter and silence detector of one source. Left and Right notify on every
    /// assignment, because the meter timer updates them while the rack shows them.
    /// </summary>
    [Serializable]
    public class Meter : INotifyPropertyChanged
    {
        private float left;
        private float right;

        public Meter()
        {
            Index = 0;
            Left = 0;
            Right = 0;
            // Detection is off; when on, 30 seconds below -50 dB raise the alarm.
            SDEnabled_Left = false;
            SDEnabled_Right = false;
            SDThreshold_Left = -50;
            SDThreshold_Right = -50;
            SDDelay_Left = 30;
            SDDelay_Right = 30;
            SDAlarm_Left = false;
            SDAlarm_Right = false;
            SDAlarm_LR = false;
            SDAlarmPending_Left = false;
            SDAlarmPending_Right = false;
            SDTimeStamp_Left = DateTime.Now;
            SDTimeStamp_Right = DateTime.Now;
        }

        /// <summary>
        /// Copies the meter. With clearSDAlarms the alarm and pending flags start cleared, so a
        /// copy never carries an alarm that its detector did not raise.
        /// </summary>
        public Meter(Meter meter, bool clearSDAlarms)
        {
            Index = meter.Index;
            Left = meter.Left;
            Right = meter.Right;
            SDEnabled_Left = meter.SDEnabled_Left;
            SDEnabled_Right = meter.SDEnabled_Right;
            SDThreshold_Left = meter.SDThreshold_Left;
            SDThreshold_Right = meter.SDThreshold_Right;
            SDDelay_Left = meter.SDDelay_Left;
            SDDelay_Right = meter.SDDelay_Right;
            SDAlarm_Left = meter.SDAlarm_Left && !clearSDAlarms;
            SDAlarm_Right = meter.SDAlarm_Right && !clearSDAlarms;
            SDAlarm_LR = meter.SDAlarm_LR && !clearSDAlarms;
            SDAlarmPending_Left = meter.SDAlarmPending_Left && !clearSDAlarms;
            SDAlarmPending_Right = meter.SDAlarmPending_Right && !clearSDAlarms;
            SDTimeStamp_Left = meter.SDTimeStamp_Left;
            SDTimeStamp_Right = meter.SDTimeStamp_Right;
        }

        public int Index { get; set; }

        /// <summary>
        /// Peak level from 0 to 1.
        /// </summary>
        public float Left
        {
            get
            {
                return left;
            }
            set
            {
                left = value;
                this.RaisePropertyChanged("Left");
            }
        }
        public float Right
        {
            get
            {
                return right;
            }
            set
            {
                right = value;
                this.RaisePropertyChanged("Right");
            }
        }
        public bool SDEnabled_Left { get; set; }
        public bool SDEnabled_Right { get; set; }
        public int SDThreshold_Left { get; set; }
        public int SDThreshold_Right { get; set; }
        public int SDDelay_Left { get; set; }
        public int SDDelay_Right { get; set; }
        public bool SDAlarm_Left { get; set; }
        public bool SDAlarm_Right { get; set; }
        public bool SDAlarm_LR { get; set; }
        public bool SDAlarmPending_Left { get; set; }
        public bool SDAlarmPending_Right { get; set; }

        /// <summary>
        /// When silence began.
        /// </summary>
        public DateTime SDTimeStamp_Left { get; set; }
        public DateTime SDTimeStamp_Right { get; set; }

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
