/*
 * A WPF templated on/off switch that turns its bool EW_Value into a display Caption, chosen by the
 * code in EW_Label. OnApplyTemplate and every change of EW_Value both call SetLabel, so Caption is
 * set once the template exists and follows each later value change. Caption is a plain property
 * that raises PropertyChanged for template bindings. Changing EW_Label alone doesn't recompute
 * Caption, because EW_Label has no change callback.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace CustomControlsLib
{
    public class Switch : Control, System.ComponentModel.INotifyPropertyChanged
    {
        #region Constructors
        static Switch()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Switch), new FrameworkPropertyMetadata(typeof(Switch)));
        }

        #endregion

        #region Layout
        public override void OnApplyTemplate()
        {

            // Needed for the starting caption: the EW_Value callback doesn't fire for the default
            // false, so without this Caption would stay empty until the value changes.
            SetLabel(EW_Value);

        }
        #endregion

        #region EW_Value
        public bool EW_Value
        {
            get { return (bool)GetValue(EW_ValueProperty); }
            set { SetValue(EW_ValueProperty, value); }
        }


        /// <summary>
        /// The static WPF callback casts the sender and forwards the new bool to the virtual
        /// instance method, which subclasses can override.
        /// </summary>
        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Switch Switch = d as Switch;
            if (Switch != null)
            {
                Switch.OnValuePropertyChanged((bool)e.NewValue);
            }
        }

        protected virtual void OnValuePropertyChanged(bool value)
        {
            SetLabel(value);
        }

        /// <summary>
        /// Defaults to false; the registered callback keeps Caption in step with every later
        /// change.
        /// </summary>
        public static readonly DependencyProperty EW_ValueProperty =
            DependencyProperty.Register("EW_Value", typeof(bool), typeof(Switch), new PropertyMetadata(false, OnValuePropertyChanged));
        #endregion

        #region EW_Label
        public string EW_Label
        {
            get { return (string)GetValue(EW_LabelProperty); }
            set { SetValue(EW_LabelProperty, value); }
        }

        public static readonly DependencyProperty EW_LabelProperty =
            DependencyProperty.Register("EW_Label", typeof(string), typeof(Switch));
        #endregion

        #region EW_LabelsCollection
        public ObservableCollection<string> EW_LabelsCollection
        {
            get { return (ObservableCollection<string>)GetValue(EW_LabelsCollectionProperty); }
            set { SetValue(EW_LabelsCollectionProperty, value); }
        }

        public static readonly DependencyProperty EW_LabelsCollectionProperty =
            DependencyProperty.Register("EW_LabelsCollection", typeof(ObservableCollection<string>), typeof(Switch));
        #endregion

        #region Caption
        /// <summary>
        /// Starts empty and stays empty until SetLabel matches a known EW_Label code.
        /// </summary>
        private string caption = "";
        public string Caption
        {
            get
            {
                return caption;
            }

            set
            {
                caption = value;
                RaisePropertyChanged("Caption");
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// Compares EW_Label case-sensitively with four fixed codes. For example, with "OO", true
        /// gives "On" and false gives "Off"; with "YN", false gives "No". A null or unrecognised
        /// EW_Label leaves Caption at its previous value.
        /// </summary>
        private void SetLabel(bool value)
        {
            if (value)
            {
                if (EW_Label == "YN")
                    Caption = "Yes";
                else
                    if (EW_Label == "ED")
                    Caption = "Enabled";
                else
                        if (EW_Label == "OO") Caption = "On";
                else
                            if (EW_Label == "TF") Caption = "True";
            }
            else
            {
                if (EW_Label == "YN")
                    Caption = "No";
                else
                    if (EW_Label == "ED")
                    Caption = "Disabled";
                else
                        if (EW_Label == "OO") Caption = "Off";
                else
                            if (EW_Label == "TF") Caption = "False";
            }

            RaisePropertyChanged("LabelText");
        }
        #endregion

        #region INotifyPropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the delegate before the null check, so a handler removed concurrently can't cause
        /// a NullReferenceException during the call.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
