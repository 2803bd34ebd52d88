/*
 * Holds a set of descriptive and capacity values as settable properties and tells bound listeners
 * about changes through PropertyChanged. Only Text and Inputs raise that event from their setters,
 * by calling RaisePropertyChanged with their own names; every other property is a plain
 * auto-property that changes silently. The constructor fills Text with a fixed string and leaves
 * Inputs null until a collection is assigned.
 */
using GalaSoft.MvvmLight;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using NAudio.CoreAudioApi;

namespace Model
{
    [Serializable]
    public class TestModel : INotifyPropertyChanged
    {
        public TestModel()
        {
            _text = "test model test";
        }

        private string _text;

        public string Text
        {
            get { return _text; }
            // Raises the event on every assignment, even when the value is unchanged.
            set { _text = value;
                RaisePropertyChanged("Text");
            }
        }

        private ObservableCollection<Soundcard_Input> strInputs;


        public ObservableCollection<Soundcard_Input> Inputs
        {
            get { return strInputs; }
            // Fires only when the whole collection is replaced; items added to or removed from it
            // raise the collection's own events instead.
            set
            {
                strInputs = value;
                RaisePropertyChanged("Inputs");
            }
        }

        public int EW_ID { get; set; }
        public bool blnSoundcardFound_NAudio { get; set; }
        public bool blnSoundcardFound_ASX { get; set; }
        public bool blnActive { get; set; }
        public string name_ASI { get; set; }
        public int index_ASI { get; set; }
        public int maxRecStreams { get; set; }
        public int maxInputs { get; set; }
        public int maxOutputs { get; set; }
        public bool dualRecordAvailable { get; set; }
        public bool dualMonoAvailable { get; set; }
        public int inputSelected { get; set; }
        public string name_MMDevice { get; set; }
        public string id_MMDevice { get; set; }
        public int recordLevel { get; set; }
        public string modelNumber_ASI { get; set; }
        public int maxInputs_Line_ASI { get; set; }
        public int maxInputs_AES_ASI { get; set; }
        public int numTuners_ASI { get; set; }
        public int numPlayers_ASI { get; set; }
        public int adapterIndex_ASI { get; set; }
        public int pnSampleRate_ASI { get; set; }
        public UInt32 adapterIPAddress_ASI { get; set; }
        public string description_ASI { get; set; }
        public string location_ASI { get; set; }
        public string CNName_ASI { get; set; }
        public int numInputBits_CN { get; set; }
        public int numOutputBits_CN { get; set; }
        /// <summary>
        /// Callers get the stored array itself, so changing its elements changes this object's
        /// data.
        /// </summary>
        public int[] hSampleClock_AvailableRates { get; set; }


        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            // Checked first because invoking the event with no subscribers would throw
            // NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
