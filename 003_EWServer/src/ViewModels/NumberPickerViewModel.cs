/*
 * Drives a reusable numeric picker dialog. A caller fills it by sending a NumberPickerMessage on
 * the default MvvmLight messenger, and OnMessageReceived copies the sender name, parameter label,
 * units, range, step sizes and starting value into notifying properties the view binds to. When
 * the user applies, the Apply command sends a NumberPickerApplyMessage with SenderName, Parameter
 * and the current Value to whichever recipient is registered. The instance registers in its
 * constructor, so it must exist before a request is sent, or that request does not reach it.
 */
using EW_Server.Commands;
using EW_Server.Messages;
using GalaSoft.MvvmLight.Messaging;
using System.ComponentModel;
using System.Windows.Input;


namespace EW_Server.ViewModels
{
    public class NumberPickerViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults until the first NumberPickerMessage arrives: range 0 to 100 and a large step of
        /// 5. The small step, the value and the position start at 0.
        /// </summary>
        int _max = 100;
        int _min = 0;
        int _largeChange = 5;
        int _smallChange;
        int _value;
        int _position_left;
        int _position_top;
        string _parameter;
        string _units;

        /// <summary>
        /// Holds the last apply message sent; a new one is built on each Apply.
        /// </summary>
        NumberPickerApplyMessage numberPickerApplyMessage;

        public NumberPickerViewModel()
        {
            LoadCommands();
            LoadServices();
        }

        #region Commands Binding Functions
        private void LoadCommands()
        {
            cmdApply = new CustomCommand(this.Apply, this.CanApply);
        }


        private bool CanApply(object obj)
        {
            return true;
        }

        private void Apply(object obj)
        {
            // SenderName and Parameter are echoed back unchanged from the request, so a reply to a
            // "Threshold" request also carries "Threshold" and the value the user chose.
            numberPickerApplyMessage = new NumberPickerApplyMessage(SenderName, Parameter, Value);
            Messenger.Default.Send<NumberPickerApplyMessage>(numberPickerApplyMessage);
            

        }


        #endregion

        #region Services
        private void LoadServices()
        {
            Messenger.Default.Register<NumberPickerMessage>(this, OnMessageReceived);
        }


        #endregion
        #region Service Messages
        /// <summary>
        /// Every NumberPickerMessage on the default messenger lands here and replaces all earlier
        /// settings. Setters raise PropertyChanged only when a value differs, so repeating a
        /// request notifies nothing for unchanged fields. SenderName is a plain property and never
        /// notifies.
        /// </summary>
        private void OnMessageReceived(NumberPickerMessage obj)
        {
            SenderName = obj.SenderName;
            Parameter = obj.Parameter;
            Units = obj.Units;
            Max = obj.Max;
            Min = obj.Min;
            LargeChange = obj.LargeChange;
            SmallChange = obj.SmallChange;
            // For a meter threshold request this sets Min to -100, Max to 0, LargeChange to 5 and
            // SmallChange to 1, and then Value to the meter's current threshold.
            Value = obj.Value;
        }
        #endregion
        #region Public Properties
        public ICommand cmdLostFocus { get; set; }
        public ICommand cmdApply { get; set; }


        /// <summary>
        /// Like each notifying property below, the setter compares first and raises PropertyChanged
        /// with the literal property name only on a change. Renaming a property means changing that
        /// string as well.
        /// </summary>
        public string Units
        {
            get { return _units; }
            set
            {
                if (value != _units)
                {
                    _units = value;
                    RaisePropertyChanged("Units");
                }
            }
        }

        public string SenderName { get; set; }
        public string Parameter
        {
            get { return _parameter; }
            set
            {
                if (value != _parameter)
                {
                    _parameter = value;
                    RaisePropertyChanged("Parameter");
                }
            }
        }
        public int Max
        {
            get { return _max; }
            set
            {
                if (value != _max)
                {
                    _max = value;
                    RaisePropertyChanged("Max");
                }
            }
        }
        public int Min
        {
            get { return _min; }
            set
            {
                if (value != _min)
                {
                    _min = value;
                    RaisePropertyChanged("Min");
                }
            }
        }

        public int LargeChange
        {
            get { return _largeChange; }
            set
            {
                if (value != _largeChange)
                {
                    _largeChange = value;
                    RaisePropertyChanged("LargeChange");
                }
            }
        }
        public int SmallChange
        {
            get { return _smallChange; }
            set
            {
                if (value != _smallChange)
                {
                    _smallChange = value;
                    RaisePropertyChanged("SmallChange");
                }
            }
        }

        public int Value
        {
            get { return _value; }
            set
            {
                if (value != _value)
                {
                    _value = value;
                    RaisePropertyChanged("Value");
                }
            }
        }
        /// <summary>
        /// Position_Left and Position_Top are not filled from the request message. They keep
        /// whatever is assigned from outside, 0 by default.
        /// </summary>
        public int Position_Left
        {
            get { return _position_left; }
            set
            {
                if (value != _position_left)
                {
                    _position_left = value;
                    RaisePropertyChanged("Position_Left");
                }
            }
        }

        public int Position_Top
        {
            get { return _position_top; }
            set
            {
                if (value != _position_top)
                {
                    _position_top = value;
                    RaisePropertyChanged("Position_Top");
                }
            }
        }
        #endregion
        #region Property Changed Functions and event handler




        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
