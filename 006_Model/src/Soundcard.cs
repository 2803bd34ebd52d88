/*
 * Describes one sound card with discovery flags, input and output lists, and many capability and
 * adapter fields. Text, Inputs and Outputs raise PropertyChanged through the class's own event,
 * while the remaining fields are plain auto-properties. There are three constructors: an empty one
 * that leaves every field at its type default, one that fills a placeholder card named " None"
 * with one blank input and one blank output, and a copy constructor.
 */
using GalaSoft.MvvmLight;
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Model
{
    [Serializable]
    public class Soundcard : INotifyPropertyChanged
    {
        /// <summary>
        /// These fields back Text, Inputs and Outputs; inputs and outputs are null after the
        /// parameterless constructor.
        /// </summary>
        private String _text;
        private ObservableCollection<Soundcard_Input> inputs;
        private ObservableCollection<Soundcard_Output> outputs;

        /// <summary>
        /// Leaves everything at type defaults: strings and both lists are null and adapterIndex_ASI
        /// is 0, unlike the placeholder constructor.
        /// </summary>
        public Soundcard()
        {
        }

        /// <summary>
        /// Copies another card field by field. Inputs and Outputs are taken by reference, so both
        /// cards share the same lists and an input added through one appears in the other.
        /// hSampleClock_AvailableRates is not copied and stays null.
        /// </summary>
        public Soundcard(Soundcard soundcard)
        {
            EW_ID = soundcard.EW_ID;
            blnSoundcardFound_NAudio = soundcard.blnSoundcardFound_NAudio;
            blnSoundcardFound_ASX = soundcard.blnSoundcardFound_ASX;
            blnActive = soundcard.blnActive;
            // Setting Text raises PropertyChanged, but no handler can be attached yet during
            // construction; the next line assigns the same value to the field directly.
            Text = soundcard.Text;
            _text = soundcard._text;
            name_ASI = soundcard.name_ASI;
            index_ASI = soundcard.index_ASI;
            maxRecStreams = soundcard.maxRecStreams;
            maxInputs = soundcard.maxInputs;
            maxOutputs = soundcard.maxOutputs;
            dualRecordAvailable = soundcard.dualRecordAvailable;
            dualMonoAvailable = soundcard.dualMonoAvailable;
            inputSelected = soundcard.inputSelected;
            name_MMDevice = soundcard.name_MMDevice;
            id_MMDevice = soundcard.id_MMDevice;
            recordLevel = soundcard.recordLevel;
            modelNumber_ASI = soundcard.modelNumber_ASI;
            maxInputs_Line_ASI = soundcard.maxInputs_Line_ASI;
            maxInputs_AES_ASI = soundcard.maxInputs_AES_ASI;
            maxInputs_MIC_ASI = soundcard.maxInputs_MIC_ASI;
            numTuners_ASI = soundcard.numTuners_ASI;
            numPlayers_ASI = soundcard.numPlayers_ASI;
            adapterIndex_ASI = soundcard.adapterIndex_ASI;
            pnSampleRate_ASI = soundcard.pnSampleRate_ASI;
            adapterIPAddress_ASI = soundcard.adapterIPAddress_ASI;
            description_ASI = soundcard.description_ASI;
            location_ASI = soundcard.location_ASI;
            CNName_ASI = soundcard.CNName_ASI;
            // Assigning the fields rather than the properties skips the change notifications for
            // these lists.
            inputs = soundcard.Inputs;
            outputs = soundcard.Outputs;
            numInputBits_CN = soundcard.numInputBits_CN;
            numOutputBits_CN = soundcard.numOutputBits_CN;
        }

        /// <summary>
        /// Builds a placeholder card. The argument is never read, so any call gives inactive flags,
        /// zero counts, adapter index -1, a 44100 sample rate and one blank entry in each list.
        /// </summary>
        public Soundcard(bool blnNewSoundcard)
        {
            EW_ID = 0;
            blnSoundcardFound_NAudio = false;
            blnSoundcardFound_ASX = false;
            blnActive = false;
           Text = " None";
           _text = " None";
            name_ASI = "";
            index_ASI = 0;
            maxRecStreams = 0;
            maxInputs = 0;
            maxOutputs = 0;

            dualRecordAvailable = false;
            dualMonoAvailable = false;

            inputSelected = 0;

            name_MMDevice = "";
            id_MMDevice = "";
            recordLevel = 0;

            modelNumber_ASI = "";
            maxInputs_Line_ASI = 0;
            maxInputs_AES_ASI = 0;
            numTuners_ASI = 0;
            numPlayers_ASI = 0;
            adapterIndex_ASI = -1;
            pnSampleRate_ASI = 44100;
            adapterIPAddress_ASI = 0;
            description_ASI = "";
            location_ASI = "";
            CNName_ASI = "";

            // Each list gets one entry with an empty string rather than staying empty, so a
            // placeholder card's lists always have one item.
            inputs = new ObservableCollection<Soundcard_Input>();
            Soundcard_Input newInput = new Soundcard_Input();
            newInput.Input = "";
            inputs.Add(newInput);

            outputs = new ObservableCollection<Soundcard_Output>();
            Soundcard_Output newOutput = new Soundcard_Output();
            newOutput.Output = "";
            outputs.Add(newOutput);

            numInputBits_CN = 0;
            numOutputBits_CN = 0;
        }

        public int EW_ID { get; set; }
        public Boolean blnSoundcardFound_NAudio { get; set; }
        public Boolean blnSoundcardFound_ASX { get; set; }
        public Boolean blnActive { get; set; }
        public String Text 
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                this.RaisePropertyChanged("Text");
            }
        }
        /// <summary>
        /// Replacing the whole list raises PropertyChanged for Inputs; changes inside the list are
        /// reported only by the collection's own events.
        /// </summary>
        public ObservableCollection<Soundcard_Input> Inputs
        {
            get
            {
                return inputs;
            }
            set
            {
                inputs = value;
                this.RaisePropertyChanged("Inputs");
            }
        }
        public ObservableCollection<Soundcard_Output> Outputs
        {
            get
            {
                return outputs;
            }
            set
            {
                outputs = value;
                this.RaisePropertyChanged("Outputs");
            }
        }
        public String name_ASI { get; set; }
        public int index_ASI { get; set; }
        public int maxRecStreams { get; set; }
        public int maxInputs { get; set; }
        public int maxOutputs { get; set; }
        public Boolean dualRecordAvailable { get; set; }
        public Boolean dualMonoAvailable { get; set; }
        public int inputSelected { get; set; }
        public String name_MMDevice { get; set; }
        public String id_MMDevice { get; set; }
        public int recordLevel { get; set; }
        public String modelNumber_ASI { get; set; }
        public int maxInputs_Line_ASI { get; set; }
        public int maxInputs_AES_ASI { get; set; }
        public int maxInputs_MIC_ASI { get; set; }
        public int numTuners_ASI { get; set; }
        public int numPlayers_ASI { get; set; }
        public int adapterIndex_ASI { get; set; }
        public int pnSampleRate_ASI { get; set; }
        public uint adapterIPAddress_ASI { get; set; }
        public String description_ASI { get; set; }
        public String location_ASI { get; set; }
        public String CNName_ASI { get; set; }

        public int numInputBits_CN { get; set; }
        public int numOutputBits_CN { get; set; }

        /// <summary>
        /// No constructor sets this array, so it is null until something assigns it.
        /// </summary>
        public int[] hSampleClock_AvailableRates { get; set; }

        #region Property Changed Event Notifier
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name only when a handler is attached. The name is
        /// a plain string, so it must match the property exactly.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
