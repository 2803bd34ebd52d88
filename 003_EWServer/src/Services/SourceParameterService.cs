/*
 * Supplies the fixed option lists behind the source settings: modes, file types, sample rates, bit
 * depths, bit rates, processing location, yes/no, save bins, record intervals and start/stop
 * commands. Each call builds a new collection, so a caller can change what it gets without
 * affecting other callers. GetModeNameByID turns a mode ID back into its label, and
 * GetOptionParameters builds a list from any enum at run time.
 */
using System;
using System.Collections.ObjectModel;
using EW;
using Model;

namespace EW_Server.Services
{
    public class SourceParameterService
    {
        public object Enumerations { get; private set; }

        public SourceParameterService()
        {
            
        }

        /// <summary>
        /// IDs 0, 1 and 2 are what GetModeNameByID matches against a source's ModeSelector.
        /// SourcePanelDataService tests for the label "Dual Mono Mode", so that text can't change
        /// without updating those comparisons.
        /// </summary>
        public ObservableCollection<Option> GetModes()
        {
            ObservableCollection<Option> collection = new ObservableCollection<Option>();

            Option newOption = new Option("Standard Mode", 0);
            collection.Add(newOption);
            newOption = new Option("Overlap Mode", 1);
            collection.Add(newOption);
            newOption = new Option("Dual Mono Mode", 2);
            collection.Add(newOption);

            return collection;
        }

        /// <summary>
        /// Rebuilds the mode list on each call and returns the first label whose ID matches.
        /// Example: 2 gives "Dual Mono Mode", while 7 or -1 falls through to "Standard Mode", so
        /// callers that compare labels treat an out-of-range ID like mode 0.
        /// </summary>
        public string GetModeNameByID(int id)
        {
            ObservableCollection<Option> collection;
            collection = GetModes();

            for (int i = 0; i < collection.Count; i++)
            {
                if (collection[i].ID == id)
                    return collection[i].Name;
            }
            return "Standard Mode";
        }

        /// <summary>
        /// Four encodings, with IDs 0 to 3 in list order.
        /// </summary>
        public ObservableCollection<Option> GetFileTypes()
        {
            ObservableCollection<Option> collection = new ObservableCollection<Option>();

            Option newOption = new Option("WAV (PCM)", 0);
            collection.Add(newOption);
            newOption = new Option("MP3", 1);
            collection.Add(newOption);
            newOption = new Option("AAC", 2);
            collection.Add(newOption);
            newOption = new Option("OGG (Vorbis)", 3);
            collection.Add(newOption);

            return collection;
        }

        /// <summary>
        /// Each entry holds the rate in hertz and a second number running 0 to 13 in list order.
        /// "Device Ref." carries -1 instead of a rate, a value no real rate can take.
        /// </summary>
        public ObservableCollection<Option> GetSampleRate()
        {
            ObservableCollection<Option> collection = new ObservableCollection<Option>();

            Option newOption = new Option("Device Ref.", -1, 0);
            collection.Add(newOption);
            newOption = new Option("192KHz", 192000, 1);
            collection.Add(newOption);
            newOption = new Option("96KHz", 96000, 2);
            collection.Add(newOption);
            newOption = new Option("88.2KHz", 88200, 3);
            collection.Add(newOption);
            newOption = new Option("64KHz", 64000, 4);
            collection.Add(newOption);
            newOption = new Option("48KHz", 48000, 5);
            collection.Add(newOption);
            newOption = new Option("44.1KHz", 44100, 6);
            collection.Add(newOption);
            newOption = new Option("32KHz", 32000, 7);
            collection.Add(newOption);
            newOption = new Option("24KHz", 24000, 8);
            collection.Add(newOption);
            newOption = new Option("22.05KHz", 22050, 9);
            collection.Add(newOption);
            newOption = new Option("16KHz", 16000, 10);
            collection.Add(newOption);
            newOption = new Option("12KHz", 12000, 11);
            collection.Add(newOption);
            newOption = new Option("11.025KHz", 11025, 12);
            collection.Add(newOption);
            newOption = new Option("8KHz", 8000, 13);
            collection.Add(newOption);

            return collection;
        }

        /// <summary>
        /// Each entry pairs a bit depth with a second number; those second numbers are 0, 1, 3, 4
        /// and 5. "Device Ref." again carries -1 as its depth.
        /// </summary>
        public ObservableCollection<Option> GetBitsPerSample()
        {
            ObservableCollection<Option> collection = new ObservableCollection<Option>();

            Option newOption = new Option("Device Ref.", -1, 0);
            collection.Add(newOption);
            newOption = new Option("32 Bit IEEE Flt Pt", 32, 1);
            collection.Add(newOption);
            newOption = new Option("24 Bit", 24, 3);
            collection.Add(newOption);
            newOption = new Option("16 Bit", 16, 4);
            collection.Add(newOption);
            newOption = new Option("8 Bit", 8, 5);
            collection.Add(newOption);

            return collection;
        }

        /// <summary>
        /// Sixteen bit rates in bits per second, from 384000 down to 8000, with second numbers 0 to
        /// 15 in list order.
        /// </summary>
        public ObservableCollection<Option> GetBitRate()
        {
            ObservableCollection<Option> collection = new ObservableCollection<Option>();

            Option newOption = new Option("384Kbps", 384000, 0);
            collection.Add(newOption);
            newOption = new Option("320Kbps", 320000, 1);
            collection.Add(newOption);
            newOption = new Option("192Kbps", 192000, 2);
            collection.Add(newOption);
            newOption = new Option("160Kbps", 160000, 3);
            collection.Add(newOption);
            newOption = new Option("128Kbps", 128000, 4);
            collection.Add(newOption);
            newOption = new Option("112Kbps", 112000, 5);
            collection.Add(newOption);
            newOption = new Option("96Kbps", 96000, 6);
            collection.Add(newOption);
            newOption = new Option("80Kbps", 80000, 7);
            collection.Add(newOption);
            newOption = new Option("64Kbps", 64000, 8);
            collection.Add(newOption);
            newOption = new Option("56Kbps", 56000, 9);
            collection.Add(newOption);
            newOption = new Option("48Kbps", 48000, 10);
            collection.Add(newOption);
            newOption = new Option("40Kbps", 40000, 11);
            collection.Add(newOption);
            newOption = new Option("32Kbps", 32000, 12);
            collection.Add(newOption);
            newOption = new Option("24Kbps", 24000, 13);
            collection.Add(newOption);
            newOption = new Option("16Kbps", 16000, 14);
            collection.Add(newOption);
            newOption = new Option("8Kbps", 8000, 15);
            collection.Add(newOption);

            return collection;
        }

        /// <summary>
        /// Going by the labels, ID 0 means processing on the soundcard and ID 1 on the computer's
        /// CPU.
        /// </summary>
        public ObservableCollection<Option> GetAudioProcessing()
        {
            ObservableCollection<Option> collection = new ObservableCollection<Option>();

            Option newOption = new Option("Soundcard DSP", 0);
            collection.Add(newOption);
            newOption = new Option("Computer CPU", 1);
            collection.Add(newOption);

            return collection;
        }

        /// <summary>
        /// "Yes" is 0 and "No" is 1, the reverse of the usual true-is-1 convention, so a stored 0
        /// means yes.
        /// </summary>
        public ObservableCollection<Option> GetBool()
        {
            ObservableCollection<Option> collection = new ObservableCollection<Option>();

            Option newOption = new Option("Yes", 0);
            collection.Add(newOption);
            newOption = new Option("No", 1);
            collection.Add(newOption);

            return collection;
        }

        /// <summary>
        /// Four logger bins with IDs 0 to 3; GetSaveBin_Remote follows the same scheme for remote
        /// bins.
        /// </summary>
        public ObservableCollection<Option> GetSaveBin_Log()
        {
            ObservableCollection<Option> collection = new ObservableCollection<Option>();

            Option newOption = new Option("Logger Bin", 0);
            collection.Add(newOption);
            newOption = new Option("Logger Bin 2", 1);
            collection.Add(newOption);
            newOption = new Option("Logger Bin 3", 2);
            collection.Add(newOption);
            newOption = new Option("Logger Bin 4", 3);
            collection.Add(newOption);

            return collection;
        }

        /// <summary>
        /// Lists every value of enum T as an Option holding its name, 0, its description from
        /// EW.Enums.GetEnumDescription, and its integer value. The (int)(object) cast unboxes the
        /// value, which works only for enums whose underlying type is int; any other underlying
        /// type throws InvalidCastException.
        /// </summary>
        public ObservableCollection<Option> GetOptionParameters<T>()
        {
            Type enumType = typeof(T);

            // Can't use type constraints on value types, so have to do check like this
            if (enumType.IsEnum == false)
                throw new InvalidOperationException("Type is not Enum");

            ObservableCollection<Option> optionCollection = new ObservableCollection<Option>();

            foreach (Enum item in Enum.GetValues(enumType))
            {
                Option newOption = new Option(item.ToString(), 0, EW.Enums.GetEnumDescription(item), (int)(object)(item));
                optionCollection.Add(newOption);

            }
            return optionCollection;
        }

        public ObservableCollection<Option> GetSaveBin_Remote()
        {
            ObservableCollection<Option> collection = new ObservableCollection<Option>();

            Option newOption = new Option("Remote Bin", 0);
            collection.Add(newOption);
            newOption = new Option("Remote Bin 2", 1);
            collection.Add(newOption);
            newOption = new Option("Remote Bin 3", 2);
            collection.Add(newOption);
            newOption = new Option("Remote Bin 4", 3);
            collection.Add(newOption);

            return collection;
        }

        /// <summary>
        /// Values are in minutes and each one divides 60 evenly; GetNextRecordService steps by a
        /// source's interval in minutes from the top of the hour.
        /// </summary>
        public ObservableCollection<Option> GetRecordInterval()
        {
            ObservableCollection<Option> collection = new ObservableCollection<Option>();

            Option newOption = new Option("60 Minutes", 60, 0);
            collection.Add(newOption);
            newOption = new Option("30 Minutes", 30, 1);
            collection.Add(newOption);
            newOption = new Option("20 Minutes", 20, 2);
            collection.Add(newOption);
            newOption = new Option("15 Minutes", 15, 3);
            collection.Add(newOption);
            newOption = new Option("10 Minutes", 10, 4);
            collection.Add(newOption);
            newOption = new Option("5 Minutes", 5, 5);
            collection.Add(newOption);

            return collection;
        }

        /// <summary>
        /// Two commands, with ID 0 for on and ID 1 for off, as the labels give.
        /// </summary>
        public ObservableCollection<Option> GetStartStopCommands()
        {
            ObservableCollection<Option> collection = new ObservableCollection<Option>();

            Option newOption = new Option("Opto On", 0);
            collection.Add(newOption);
            newOption = new Option("Opto Off", 1);
            collection.Add(newOption);

            return collection;
        }
    }
}
