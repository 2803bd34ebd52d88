/*
 * Lists the active audio endpoints for one direction, capture or render, and maps each to a
 * Soundcard with fixed capability values. Capture devices get one input pair and render devices
 * one output pair. The list is then ordered by display name and EW_ID is set to each card's place
 * in that order. GetNAudioMMDeviceCollection gives the raw endpoint collection for the same query.
 */
using Model;
using NAudio.CoreAudioApi;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace EW_Server.Services_NAudio
{
    public class NAudioGetDevicesService
    {
        public NAudioGetDevicesService()
        {
        }

        // DEVICE RELATED METHODS
        private MMDeviceCollection GetCaptureDevices(DataFlow dataFlow)
        {
            // A new enumerator per call; only endpoints in the Active state are returned, so
            // disabled or unplugged devices are left out.
            MMDeviceEnumerator deviceEnum = new MMDeviceEnumerator();
            MMDeviceCollection DevCollectionList = deviceEnum.EnumerateAudioEndPoints(dataFlow, DeviceState.Active);
            return DevCollectionList;
        }

        /// <summary>
        /// An empty device list gives an empty result.
        /// </summary>
        public List<Soundcard> GetNAudioSoundcard(DataFlow dataFlow)
        {
            MMDeviceCollection DevCollectionList = GetCaptureDevices(dataFlow);

            //populate sourceDevices with audio input source devices
            List<Soundcard> tempSoundcards = new List<Soundcard>();
            for (int i = 0; i < DevCollectionList.Count; i++)
            {
                MMDevice Device = DevCollectionList[i];

                Soundcard NewSoundcard = new Soundcard(true);
                NewSoundcard.id_MMDevice = Device.ID;
                NewSoundcard.Text = Device.FriendlyName;
                NewSoundcard.name_MMDevice = Device.FriendlyName;
                // Capability values are fixed, not read from the device.
                NewSoundcard.dualRecordAvailable = true;  //we are assuming this is true right now.
                NewSoundcard.dualMonoAvailable = false;    //we are assuming this is false right now.
                NewSoundcard.maxInputs = 1;             //we are assuming this is true right now.
                NewSoundcard.maxOutputs = 1;             //we are assuming this is true right now.
                NewSoundcard.maxRecStreams = 1;          //we are assuming this is true right now.

                // Any other DataFlow value, such as All, leaves both Inputs and Outputs unset.
                if (dataFlow == DataFlow.Capture)
                    NewSoundcard.Inputs = GetInputs(NewSoundcard.maxInputs);
                else if (dataFlow == DataFlow.Render)
                    NewSoundcard.Outputs = GetOutputs(NewSoundcard.maxOutputs);

                tempSoundcards.Add(NewSoundcard);
            }

            //Now sort it and re-assign SoundcardIDs
            List<Soundcard> sortedSoundcards = tempSoundcards.OrderBy(Soundcard => Soundcard.Text).ToList();
            for (int i = 0; i < sortedSoundcards.Count; i++)
            {
                tempSoundcards[i] = sortedSoundcards[i];
                tempSoundcards[i].EW_ID = i;
            }

            return tempSoundcards;
        }

        private ObservableCollection<Soundcard_Input> GetInputs(int numInputs)
        {
            ObservableCollection<Soundcard_Input> inputs = new ObservableCollection<Soundcard_Input>();

            for (int i = 0; i < numInputs; i++)
            {
                Soundcard_Input input = new Soundcard_Input();
                // Channel pairs are numbered from one: i = 0 gives "1/2", i = 1 gives "3/4".
                input.Input = (i * 2 + 1).ToString() + "/" + (i * 2 + 1 + 1).ToString();
                inputs.Add(input);
            }

            return inputs;
        }

        private ObservableCollection<Soundcard_Output> GetOutputs(int numOutputs)
        {
            ObservableCollection<Soundcard_Output> outputs = new ObservableCollection<Soundcard_Output>();

            for (int i = 0; i < numOutputs; i++)
            {
                Soundcard_Output output = new Soundcard_Output();
                output.Output = (i * 2 + 1).ToString() + "/" + (i * 2 + 1 + 1).ToString();
                outputs.Add(output);
            }

            return outputs;
        }

        /// <summary>
        /// Returns the raw collection, without mapping or sorting.
        /// </summary>
        public MMDeviceCollection GetNAudioMMDeviceCollection(DataFlow dataFlow)
        {
            MMDeviceCollection DevCollectionList = GetCaptureDevices(dataFlow);
            return DevCollectionList;
        }
    }
}
