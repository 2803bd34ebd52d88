/*
 * Hosts a vertical fader whose range, step and identifying values are dependency properties that
 * XAML can bind. When the slider's value changes, the control packs that value with its current
 * EW_Tag, EW_hVolume and EW_Channel into a FaderRoutedEventArgs. It then raises the bubbling
 * ValueChanged routed event, so a parent element can handle many faders in one place and tell them
 * apart by those identifiers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using UserControlsLib.Args;

namespace UserControlsLib
{
    /// <summary>
    /// Interaction logic for Fader_Vertical.xaml
    /// </summary>
    public partial class Fader_Vertical : UserControl
    {

        /// <summary>
        /// Registered without metadata, so the tag is 0 until set; its current value travels in
        /// every ValueChanged event args to tell faders apart.
        /// </summary>
        public static readonly DependencyProperty EW_TagProperty =
            DependencyProperty.Register("EW_Tag", typeof(int), typeof(Fader_Vertical));

        public int EW_Tag
        {
            get { return (int)GetValue(EW_TagProperty); }
            set { SetValue(EW_TagProperty, value); }
        }

        #region EW_Channel

        public static readonly DependencyProperty EW_ChannelProperty =
            DependencyProperty.Register("EW_Channel", typeof(int), typeof(Fader_Vertical));

        public int EW_Channel
        {
            get { return (int)GetValue(EW_ChannelProperty); }
            set { SetValue(EW_ChannelProperty, value); }
        }

        #endregion

        public static readonly DependencyProperty EW_ValueProperty =
            DependencyProperty.Register("EW_Value", typeof(float), typeof(Fader_Vertical));

        public float EW_Value
        {
            get { return (float)GetValue(EW_ValueProperty); }
            set { SetValue(EW_ValueProperty, value); }
        }

        /// <summary>
        /// Upper bound, 20 by default; with EW_FaderMin at its default of -100, the default range
        /// spans 120 units.
        /// </summary>
        public static readonly DependencyProperty EW_FaderMaxProperty =
            DependencyProperty.Register("EW_FaderMax", typeof(int), typeof(Fader_Vertical),
            new PropertyMetadata(20));

        public int EW_FaderMax
        {
            get { return (int)GetValue(EW_FaderMaxProperty); }
            set { SetValue(EW_FaderMaxProperty, value); }
        }

        #region EW_FaderLargeChange

        /// <summary>
        /// Step size, 5.0 by default, typed double unlike the int bounds.
        /// </summary>
        public static readonly DependencyProperty EW_FaderLargeChangeProperty =
            DependencyProperty.Register("EW_FaderLargeChange", typeof(double), typeof(Fader_Vertical),
            new PropertyMetadata(5.0));

        public double EW_FaderLargeChange
        {
            get { return (double)GetValue(EW_FaderLargeChangeProperty); }
            set { SetValue(EW_FaderLargeChangeProperty, value); }
        }

        #endregion

        #region EW_FaderMin

        public static readonly DependencyProperty EW_FaderMinProperty =
            DependencyProperty.Register("EW_FaderMin", typeof(int), typeof(Fader_Vertical),
            new PropertyMetadata(-100));

        public int EW_FaderMin
        {
            get { return (int)GetValue(EW_FaderMinProperty); }
            set { SetValue(EW_FaderMinProperty, value); }
        }

        #endregion

        /// <summary>
        /// A native handle, IntPtr.Zero by default, passed untouched into each ValueChanged event
        /// args.
        /// </summary>
        public static readonly DependencyProperty EW_hVolumeProperty =
            DependencyProperty.Register("EW_hVolume", typeof(IntPtr), typeof(Fader_Vertical));

        public IntPtr EW_hVolume
        {
            get { return (IntPtr)GetValue(EW_hVolumeProperty); }
            set { SetValue(EW_hVolumeProperty, value); }
        }

        public Fader_Vertical()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Receives the slider's double-valued change and re-raises only the new value; the old
        /// value is dropped.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.RaiseValueChangedEvent((double)e.NewValue);
        }

        public delegate void FaderRoutedEventHandler(object sender, FaderRoutedEventArgs e);

        /// <summary>
        /// Bubble routing lets the event climb from this control through its ancestors, so a
        /// container can attach one handler for many faders.
        /// </summary>
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(FaderRoutedEventHandler), typeof(Fader_Vertical));


        /// <summary>
        /// Wraps AddHandler and RemoveHandler so callers can subscribe with ordinary += syntax.
        /// </summary>
        public event FaderRoutedEventHandler ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        protected void RaiseValueChangedEvent(double value)
        {
            // The identifiers are read at raise time, so changing EW_Tag or EW_Channel later
            // affects only later events.
            FaderRoutedEventArgs newEventArgs = new FaderRoutedEventArgs(Fader_Vertical.ValueChangedEvent, this.EW_Tag, this.EW_hVolume, this.EW_Channel, value);
            RaiseEvent(newEventArgs);
        }
    }
}
