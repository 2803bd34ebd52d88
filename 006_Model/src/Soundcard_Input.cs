/*
 * Wraps one input name and raises PropertyChanged through its own event on every set of Input,
 * even when the value is unchanged. A new instance has a null name until Input is assigned.
 */
using System;
using System.ComponentModel;

namespace Model
{
    [Serializable]
    public class Soundcard_Input : INotifyPropertyChanged
    {
        private String _input;

        public Soundcard_Input()
        {
        }

        public String Input 
        {
            get
            {
                return _input;
            }
            set
            {
                _input = value;
                this.RaisePropertyChanged("Input");
            }
        }

        #region Property Changed Event Notifier
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
