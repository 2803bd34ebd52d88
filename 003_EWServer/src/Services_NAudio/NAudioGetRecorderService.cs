/*
 * Builds a Recorder for a chosen sound card by finding its capture endpoint and reading that
 * device's native WASAPI format.
 */
using EW_Server.Services_NAudio;
using GalaSoft.MvvmLight.Ioc;
using Model;
using NAudio.CoreAudioApi;
using System;

namespace EW_Server.Services_NAudio
{
    public class NAudioGetRecorderService
    {
        public NAudioGetRecorderService()
        {
          
        }

        /// <summary>
        /// The endpoint search covers active, disabled, not-present and unplugged devices and stops
        /// at the first ID match. On a match, a WasapiCapture is opened briefly to copy the sample
        /// rate, bit depth, channel count and sample type (0 for PCM or other encodings, 1 for IEEE
        /// float). If no match exists or opening fails, those fields keep their defaults and the
        /// recorder is still returned.
        /// </summary>
        public Recorder GetRecorder(Soundcard _selectedSoundcard, Source source)
        {
            Recorder recorder = new Recorder
            {
                id_MMDevice = _selectedSoundcard.id_MMDevice
            };

            // enumerate for master capture device object, note devicestate param
            var mmde = new MMDeviceEnumerator();
            foreach (var d in mmde.EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active | DeviceState.Disabled | DeviceState.NotPresent | DeviceState.Unplugged))
            {
                if (d.ID == recorder.id_MMDevice)
                {
                    // found the match
                    recorder.MMDevice = d;
                    break;
                }
            }
            
            // NAudio Code
            if (recorder.MMDevice != null)
            {
                try
                {
                    using (WasapiCapture capture = new WasapiCapture(recorder.MMDevice))
                    {
                        recorder.intDeviceDefaultSampleTypeIndex = 0;

                        if (capture.WaveFormat.Encoding == NAudio.Wave.WaveFormatEncoding.IeeeFloat)
                            recorder.intDeviceDefaultSampleTypeIndex = 1;

                        recorder.intDeviceDefaultSampleRate = capture.WaveFormat.SampleRate;
                        recorder.intDeviceDefaultBitDepth = capture.WaveFormat.BitsPerSample;
                        recorder.intDeviceDefaultChannelCount = capture.WaveFormat.Channels;
                    }
                }
                catch (Exception)
                {
                }
            }

            return recorder;
        }

    }
}
