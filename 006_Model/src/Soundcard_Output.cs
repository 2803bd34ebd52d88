/*
 * Wraps one output name and raises a change notification through the MVVM Light base class on
 * every set of Output, even an unchanged one.
 */
using GalaSoft.MvvmLight;
using System;

namespace Model
{
    [Serializable]
    public class Soundcard_Output : ObservableObject
    {
        private String _output;

        public Soundcard_Output()
        {
        }

        public String Output
        {
            get
            {
                return _output;
            }
            set
            {
                _output = value;
                this.RaisePropertyChanged(() => Output);
            }
        }
    }
}
