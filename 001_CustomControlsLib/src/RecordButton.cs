/*
 * A WPF templated record button that shows one of four colour states and raises a bubbling Click
 * routed event carrying the recording parameters. OnApplyTemplate wires the template's PART_Button
 * to RaiseClickEvent. That method fires only when both EW_Enabled and EW_Available are true, and
 * it builds RecordRoutedEventArgs from EW_Source, EW_RecordType, the remote-delay flags and the
 * inverted EW_State. Changes to EW_State, EW_Enabled and EW_Available rerun SetButtonVisibility,
 * which leaves exactly one of the Gray, LightGray, Red and Green visibilities Visible for the
 * template to bind to. Setting EW_Enabled also acts once on a pending EW_RemoteStart request and
 * then clears it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CustomControlsLib
{
    public class RecordButton : Control, System.ComponentModel.INotifyPropertyChanged
    {

        #region Delegates
        public delegate void RecordRoutedEventHandler(Object sender, RecordRoutedEventArgs e);
        /// <summary>
        /// The add and remove accessors forward to the routed-event handler store, so handlers
        /// attached here and handlers on ancestor elements both receive the bubbling event.
        /// </summary>
        public event RecordRoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }
        #endregion

        #region Constuctors
        static RecordButton()
        {
            // Makes WPF look up a theme style keyed to RecordButton; the template from that style
            // supplies PART_Button and the coloured elements.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RecordButton), new FrameworkPropertyMetadata(typeof(RecordButton)));
        }
        #endregion

        #region Layout
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // If the template has no element named PART_Button, or that element isn't a Button, no
            // click handler is attached, and Click can then only be raised through EW_RemoteStart.
            Button PART_Button = GetTemplateChild("PART_Button") as Button;
            if (PART_Button != null) PART_Button.Click += new RoutedEventHandler(Button_Click);

            // Shows the initial colour once the template exists; with every flag at its default of
            // false, only Gray is Visible.
            SetButtonVisibility();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            RaiseClickEvent();            
        }
        #endregion

        #region Click Event
        /// <summary>
        /// Registered with RecordRoutedEventHandler as its handler type, so listeners receive
        /// RecordRoutedEventArgs rather than plain RoutedEventArgs.
        /// </summary>
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RecordRoutedEventHandler), typeof(RecordButton));

        protected void RaiseClickEvent()
        {
            EW.Enums.CHANNEL_MODE channelMode = EW.Enums.CHANNEL_MODE.STEREO;
            // A disabled or unavailable button raises nothing, whether it is clicked or remotely
            // started.
            if (!EW_Enabled || !EW_Available) return;            
            try
            {
                // The channel mode comes from the source's log mode unless EW_RecordType is
                // Remote, in which case the remote mode replaces it. If EW_Source is null, this
                // read throws, the catch ends the method and no event is raised.
                channelMode = EW_Source.ChannelMode_Log;
                if (EW_RecordType == EW.Enums.RECORD_TYPE.Remote ) channelMode = EW_Source.ChannelMode_Remote;
        
                // The dual-mono mode is read from EW_Source.DualMonoMode, not from the
                // EW_DualMonoMode property. The last argument is the toggled state, so with
                // EW_State true the args carry false. The control itself doesn't change EW_State;
                // it changes only when the property is set.
                RecordRoutedEventArgs args = new RecordRoutedEventArgs(ClickEvent, EW_Tag, EW_RecordType,
                    EW_Source.DualMonoMode, channelMode, EW_RemoteDelay_Start, EW_RemoteDelay_Stop, !EW_State);
                RaiseEvent(args);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region EW_Text
        public string EW_Text
        {
            get { return (string)GetValue(EW_TextProperty); }
            set { SetValue(EW_TextProperty, value); }
        }

        public static readonly DependencyProperty EW_TextProperty =
            DependencyProperty.Register("EW_Text", typeof(string), typeof(RecordButton));
        #endregion

        #region EW_State
        /// <summary>
        /// WPF property-changed callbacks are static, so this one casts the sender and forwards to
        /// the virtual instance method, which subclasses can override.
        /// </summary>
        private static void OnStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RecordButton recordButton = d as RecordButton;
            if (recordButton != null)
            {
                recordButton.OnStatePropertyChanged((bool)e.NewValue);
            }
        }

        protected virtual void OnStatePropertyChanged(bool value)
        {
            SetButtonVisibility();
        }

        public bool EW_State
        {
            get { return (bool)GetValue(EW_StateProperty); }
            set { SetValue(EW_StateProperty, value); }
        }

        /// <summary>
        /// Defaults to false. The callback runs only when the effective value actually changes, so
        /// the initial colour is set by OnApplyTemplate instead.
        /// </summary>
        public static readonly DependencyProperty EW_StateProperty =
            DependencyProperty.Register("EW_State", typeof(bool), typeof(RecordButton), new PropertyMetadata(false, OnStatePropertyChanged));
        #endregion

        #region EW_RemoteDelay_Start
        public bool EW_RemoteDelay_Start
        {
            get { return (bool)GetValue(EW_RemoteDelay_StartProperty); }
            set { SetValue(EW_RemoteDelay_StartProperty, value); }
        }

        public static readonly DependencyProperty EW_RemoteDelay_StartProperty =
            DependencyProperty.Register("EW_RemoteDelay_Start", typeof(bool), typeof(RecordButton), new PropertyMetadata(false));
        #endregion

        #region EW_RemoteDelay_Stop
        public bool EW_RemoteDelay_Stop
        {
            get { return (bool)GetValue(EW_RemoteDelay_StopProperty); }
            set { SetValue(EW_RemoteDelay_StopProperty, value); }
        }

        public static readonly DependencyProperty EW_RemoteDelay_StopProperty =
            DependencyProperty.Register("EW_RemoteDelay_Stop", typeof(bool), typeof(RecordButton), new PropertyMetadata(false));
        #endregion

        #region EW_RemoteStart
        private static void OnRemoteStartPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RecordButton recordButton = d as RecordButton;
            if (recordButton != null)
            {
                if (((bool)e.NewValue) == true)
                {
                }
            }
        }

        /// <summary>
        /// A one-shot request flag. It is consumed only inside OnEnabledPropertyChanged through
        /// SetRemoteStart, which raises Click when allowed and then resets the flag to false.
        /// </summary>
        public bool EW_RemoteStart
        {
            get { return (bool)GetValue(EW_RemoteStartProperty); }
            set { SetValue(EW_RemoteStartProperty, value); }
        }

        public static readonly DependencyProperty EW_RemoteStartProperty =
            DependencyProperty.Register("EW_RemoteStart", typeof(bool), typeof(RecordButton), new PropertyMetadata(false, OnRemoteStartPropertyChanged));
        #endregion

        #region EW_Enabled
        private static void OnEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RecordButton recordButton = d as RecordButton;
            if (recordButton != null)
            {
                recordButton.OnEnabledPropertyChanged((bool)e.NewValue);
            }
        }

        protected virtual void OnEnabledPropertyChanged(bool value)
        {
            // With IsEnabled_Internal starting false, this rule and its counterpart in
            // OnAvailablePropertyChanged keep it equal to EW_Enabled && EW_Available, as long as
            // only these callbacks set it. For example, with Available false, setting Enabled to
            // true leaves it false; a later Available true then sets it to true.
            if(EW_Available ) IsEnabled_Internal = value;

            SetButtonVisibility();
            // This runs after the repaint. Because RaiseClickEvent checks both flags, a pending
            // remote start is dropped without raising Click when Enabled becomes false or the
            // button is unavailable, since SetRemoteStart still clears the flag.
            SetRemoteStart();
        }

        public bool EW_Enabled
        {
            get { return (bool)GetValue(EW_EnabledProperty); }
            set { SetValue(EW_EnabledProperty, value); }
        }

        /// <summary>
        /// Defaults to false, so the button starts Gray and its clicks are ignored until EW_Enabled
        /// is set to true.
        /// </summary>
        public static readonly DependencyProperty EW_EnabledProperty =
            DependencyProperty.Register("EW_Enabled", typeof(bool), typeof(RecordButton), new PropertyMetadata(false, OnEnabledPropertyChanged));
        #endregion

        #region EW_Tag
        public int EW_Tag
        {
            get { return (int)GetValue(EW_TagProperty); }
            set { SetValue(EW_TagProperty, value); }
        }

        public static readonly DependencyProperty EW_TagProperty =
            DependencyProperty.Register("EW_Tag", typeof(int), typeof(RecordButton));
        #endregion

        #region EW_RecorderType
        /// <summary>
        /// Only the Remote value changes behaviour here, by switching the event's channel mode to
        /// EW_Source.ChannelMode_Remote.
        /// </summary>
        public EW.Enums.RECORD_TYPE EW_RecordType
        {
            get { return (EW.Enums.RECORD_TYPE)GetValue(EW_RecordTypeProperty); }
            set { SetValue(EW_RecordTypeProperty, value); }
        }

        public static readonly DependencyProperty EW_RecordTypeProperty =
            DependencyProperty.Register("EW_RecordType", typeof(EW.Enums.RECORD_TYPE), typeof(RecordButton));
        #endregion

        #region EW_DualMonoMode
        public EW.Enums.DUAL_MONO_MODE EW_DualMonoMode
        {
            get { return (EW.Enums.DUAL_MONO_MODE)GetValue(EW_DualMonoModeProperty); }
            set { SetValue(EW_DualMonoModeProperty, value); }
        }

        public static readonly DependencyProperty EW_DualMonoModeProperty =
            DependencyProperty.Register("EW_DualMonoMode", typeof(EW.Enums.DUAL_MONO_MODE), typeof(RecordButton));
        #endregion

        #region EW_Available
        private static void OnAvailablePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RecordButton recordButton = d as RecordButton;
            if (recordButton != null)
            {
                recordButton.OnAvailablePropertyChanged((bool)e.NewValue);
            }
        }

        protected virtual void OnAvailablePropertyChanged(bool value)
        {
            // Counterpart of the rule in OnEnabledPropertyChanged; here EW_Enabled gates whether
            // the new availability is copied into IsEnabled_Internal.
            if (EW_Enabled) IsEnabled_Internal = value;

            SetButtonVisibility();
        }

        public bool EW_Available
        {
            get { return (bool)GetValue(EW_AvailableProperty); }
            set { SetValue(EW_AvailableProperty, value); }
        }

        public static readonly DependencyProperty EW_AvailableProperty =
            DependencyProperty.Register("EW_Available", typeof(bool), typeof(RecordButton), new PropertyMetadata(false, OnAvailablePropertyChanged));
        #endregion

        #region EW_Source
        /// <summary>
        /// Must be non-null when Click is raised, because RaiseClickEvent dereferences it for the
        /// channel and dual-mono modes.
        /// </summary>
        public Model.Source  EW_Source
        {
            get { return (Model.Source )GetValue(EW_SourceProperty); }
            set { SetValue(EW_SourceProperty, value); }
        }

        public static readonly DependencyProperty EW_SourceProperty =
            DependencyProperty.Register("EW_Source", typeof(Model.Source), typeof(RecordButton));
        #endregion

        #region EW_Recorder
        public Model.Recorder EW_Recorder
        {
            get { return (Model.Recorder)GetValue(EW_RecorderProperty); }
            set { SetValue(EW_RecorderProperty, value); }
        }

        public static readonly DependencyProperty EW_RecorderProperty =
            DependencyProperty.Register("EW_Recorder", typeof(Model.Recorder), typeof(RecordButton));
        #endregion

        #region INotifyPropertyChanged
        /// <summary>
        /// A plain CLR property rather than a dependency property, so templates see its changes
        /// through PropertyChanged. The setter notifies even when the value is unchanged.
        /// </summary>
        public bool IsEnabled_Internal
        {
            get
            {
                return isEnabled_Internal;
            }

            set
            {
                isEnabled_Internal = value;
                RaisePropertyChanged("IsEnabled_Internal");
            }
        }

        public Visibility IsVisible_Gray
        {
            get
            {
                return isVisible_Gray;
            }

            set
            {
                isVisible_Gray = value;
                RaisePropertyChanged("IsVisible_Gray");
            }
        }

        public Visibility IsVisible_LightGray
        {
            get
            {
                return isVisible_LightGray;
            }

            set
            {
                isVisible_LightGray = value;
                RaisePropertyChanged("IsVisible_LightGray");
            }
        }

        public Visibility IsVisible_Red
        {
            get
            {
                return isVisible_Red;
            }

            set
            {
                isVisible_Red = value;
                RaisePropertyChanged("IsVisible_Red");
            }
        }

        public Visibility IsVisible_Green
        {
            get
            {
                return isVisible_Green;
            }

            set
            {
                isVisible_Green = value;
                RaisePropertyChanged("IsVisible_Green");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// These start Hidden until SetButtonVisibility first runs, either on template application
        /// or on a property change. Hidden, unlike Collapsed, keeps the elements' layout space.
        /// </summary>
        private Visibility isVisible_Gray = Visibility.Hidden;
        private Visibility isVisible_LightGray = Visibility.Hidden;
        private Visibility isVisible_Red = Visibility.Hidden;
        private Visibility isVisible_Green = Visibility.Hidden;
        private bool isEnabled_Internal = false;

        protected virtual void SetRemoteStart()
        {
            // Returns unless a remote start has been requested.
            if (EW_RemoteStart != true) return;

            RaiseClickEvent();
            // Resetting the flag makes the request one-shot and lets a later true register as a
            // change again.
            EW_RemoteStart = false;
        }

        /// <summary>
        /// Precedence runs Enabled, then Available, then State. Enabled false gives Gray whatever
        /// the other flags are; Enabled true with Available false gives LightGray; both true gives
        /// Red when EW_State is true and Green otherwise.
        /// </summary>
        private void SetButtonVisibility()
        {
            // Every colour is cleared first so that at most one stays Visible. Each setter raises
            // PropertyChanged, so one call sends five notifications.
            IsVisible_Gray = Visibility.Hidden;
            IsVisible_LightGray = Visibility.Hidden;
            IsVisible_Green = Visibility.Hidden;
            IsVisible_Red = Visibility.Hidden;

            if (!EW_Enabled)
                IsVisible_Gray = Visibility.Visible;
            else
                if (!EW_Available)
                    IsVisible_LightGray = Visibility.Visible;
                else
                    if (EW_State == true)
                {
                    IsVisible_Red = Visibility.Visible;
                }
                else
                    if (EW_State != true)
                {
                    IsVisible_Green = Visibility.Visible;
                }
        }
        #endregion
    }
}
