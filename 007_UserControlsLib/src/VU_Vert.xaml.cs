/*
 * Drives an eleven-segment level meter whose EW_Value dependency property holds a float level.
 * Each change runs LevelValue, which hides every segment and then shows those whose thresholds the
 * level exceeds. Segment visibility lives in plain CLR properties VU_1 to VU_10 and VU_Peak. Each
 * of them raises PropertyChanged through INotifyPropertyChanged so XAML bindings can follow it.
 * The dependency-property callback is the path from an incoming value to the segments on screen.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace UserControlsLib
{
    /// <summary>
    /// Interaction logic for VU_Vert.xaml
    /// </summary>
    public partial class VU_Vert : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Default 0.0f; the callback fires only when the stored value changes, so the default
        /// never runs LevelValue and all segments start from their Hidden field initialisers.
        /// </summary>
        public static readonly DependencyProperty EW_ValueProperty =
            DependencyProperty.Register("EW_Value", typeof(float), typeof(VU_Vert), 
            new FrameworkPropertyMetadata(0.0f, new PropertyChangedCallback(VU_Vert.OnEWValuePropertyChanged)));

        public VU_Vert()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called when the EW_Value property changed.
        /// </summary>
        private static void OnEWValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The static callback is shared by all instances; the cast recovers which meter
            // changed, and any other object type is ignored.
            VU_Vert p = d as VU_Vert;
            if (p != null)
            {
                p.OnEWValuePropertyChanged((float)e.NewValue);
            }
        }

        /// <summary>
        /// Virtual so a derived meter can react differently; the base simply redraws the segments.
        /// </summary>
        protected virtual void OnEWValuePropertyChanged(float value)
        {
            LevelValue(value);
        }

        /// <summary>
        /// The stored value is a float, but this wrapper exposes it as int: the getter truncates
        /// toward zero (0.75 reads as 0) and the setter widens the int back to float.
        /// </summary>
        public int EW_Value
        {
            get { return (int)(float)GetValue(EW_ValueProperty); }
            set { SetValue(EW_ValueProperty, (float)value); }
        }

        /// <summary>
        /// Levelvalue - floating point value between 0 and 1
        /// </summary>
        /// <param name="levelValue"></param>
        public void LevelValue(float levelValue)
        {
            //reset all LEDs to be turned off...
            TurnOffAllLEDs();

            // The peak needs exactly 1: a level of 1.2 lights VU_1 through VU_10 but leaves the
            // peak hidden.
            if (levelValue == 1)
                VU_Peak = Visibility.Visible;
            // These are independent ifs, not else-ifs, so a level lights its own segment and every
            // one below. Example: 0.65 passes the tests from > 0.6 downward, so VU_7 to VU_1 show
            // while VU_8 to VU_10 stay hidden. The float is widened to double here, so 0.9f,
            // stored just below 0.9, does not light VU_10.
            if (levelValue > 0.9)
                VU_10 = Visibility.Visible;
            if (levelValue > 0.8)
                VU_9 = Visibility.Visible;
            if (levelValue > 0.7)
                VU_8 = Visibility.Visible;
            if (levelValue > 0.6)
                VU_7 = Visibility.Visible;
            if (levelValue > 0.5)
                VU_6 = Visibility.Visible;
            if (levelValue > 0.4)
                VU_5 = Visibility.Visible;
            if (levelValue > 0.3)
                VU_4 = Visibility.Visible;
            if (levelValue > 0.2)
                VU_3 = Visibility.Visible;
            if (levelValue > 0.1)
                VU_2 = Visibility.Visible;
            // Zero or any negative level fails every test, leaving all segments hidden.
            if (levelValue > 0.0)
                VU_1 = Visibility.Visible;
        }

        /// <summary>
        /// Turns off all LEDs.
        /// </summary>
        private void TurnOffAllLEDs()
        {
            // Each setter raises PropertyChanged even when the value is unchanged, so every update
            // notifies for all eleven segments before LevelValue re-shows the lit ones.
            VU_Peak = Visibility.Hidden;
            VU_10 = Visibility.Hidden;
            VU_9 = Visibility.Hidden;
            VU_8 = Visibility.Hidden;
            VU_7 = Visibility.Hidden;
            VU_6 = Visibility.Hidden;
            VU_5 = Visibility.Hidden;
            VU_4 = Visibility.Hidden;
            VU_3 = Visibility.Hidden;
            VU_2 = Visibility.Hidden;
            VU_1 = Visibility.Hidden;
        }

        //public properties that control the visibility of the different LEDs on the meter
        Visibility isVisible_Peak = Visibility.Hidden;
        /// <summary>
        /// Every segment repeats this pattern: a private Visibility field starting Hidden and a
        /// property whose setter stores the value and notifies by name, where the string must match
        /// the property name for bindings to refresh.
        /// </summary>
        public Visibility VU_Peak
        {
            get
            {
                return isVisible_Peak;
            }
            set
            {
                isVisible_Peak = value;
                this.RaisePropertyChanged("VU_Peak");
            }
        }

        Visibility isVisible_10 = Visibility.Hidden;
        public Visibility VU_10
        {
            get
            {
                return isVisible_10;
            }
            set
            {
                isVisible_10 = value;
                this.RaisePropertyChanged("VU_10");
            }
        }

        Visibility isVisible_9 = Visibility.Hidden;
        public Visibility VU_9
        {
            get
            {
                return isVisible_9;
            }
            set
            {
                isVisible_9 = value;
                this.RaisePropertyChanged("VU_9");
            }
        }

        Visibility isVisible_8 = Visibility.Hidden;
        public Visibility VU_8
        {
            get
            {
                return isVisible_8;
            }
            set
            {
                isVisible_8 = value;
                this.RaisePropertyChanged("VU_8");
            }
        }

        Visibility isVisible_7 = Visibility.Hidden;
        public Visibility VU_7
        {
            get
            {
                return isVisible_7;
            }
            set
            {
                isVisible_7 = value;
                this.RaisePropertyChanged("VU_7");
            }
        }

        Visibility isVisible_6 = Visibility.Hidden;
        public Visibility VU_6
        {
            get
            {
                return isVisible_6;
            }
            set
            {
                isVisible_6 = value;
                this.RaisePropertyChanged("VU_6");
            }
        }

        Visibility isVisible_5 = Visibility.Hidden;
        public Visibility VU_5
        {
            get
            {
                return isVisible_5;
            }
            set
            {
                isVisible_5 = value;
                this.RaisePropertyChanged("VU_5");
            }
        }

        Visibility isVisible_4 = Visibility.Hidden;
        public Visibility VU_4
        {
            get
            {
                return isVisible_4;
            }
            set
            {
                isVisible_4 = value;
                this.RaisePropertyChanged("VU_4");
            }
        }

        Visibility isVisible_3 = Visibility.Hidden;
        public Visibility VU_3
        {
            get
            {
                return isVisible_3;
            }
            set
            {
                isVisible_3 = value;
                this.RaisePropertyChanged("VU_3");
            }
        }

        Visibility isVisible_2 = Visibility.Hidden;
        public Visibility VU_2
        {
            get
            {
                return isVisible_2;
            }
            set
            {
                isVisible_2 = value;
                this.RaisePropertyChanged("VU_2");
            }
        }

        /// <summary>
        /// VU_1 is the lowest segment, lit by any positive level.
        /// </summary>
        Visibility isVisible_1 = Visibility.Hidden;
        public Visibility VU_1
        {
            get
            {
                return isVisible_1;
            }
            set
            {
                isVisible_1 = value;
                this.RaisePropertyChanged("VU_1");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when no handler is attached; the sender passed is the control itself.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
