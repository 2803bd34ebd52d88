using NAudio.CoreAudioApi;

using static EW.Enums;

namespace Model
{
    /// <summary>
    /// The capture device of one source and the four files it can record at once: log and remote,
    /// each for the left (A) and the right or split (B) source. MMDevice is null while the device
    /// is not found.
    /// </summary>
    public class Recorder
    {
        public Recorder()
        {
            id_MMDevice = "";
            MMDevice = null;
            // PCM, 44.1 kHz, 16 bit, stereo until the device reports its own format.
            intDeviceDefaultSampleTypeIndex = 0;
            intDeviceDefaultSampleRate = 44100;
            intDeviceDefaultBitDepth = 16;
            intDeviceDefaultChannelCount = 2;
            dual_mono_mode = DUAL_MONO_MODE.DUAL_MONO_NONE;
            // The four details are only read and filled, never replaced.
            Recorder_Log_A = new RecorderDetails();
            Recorder_Log_B = new RecorderDetails();
            Recorder_Remote_A = new RecorderDetails();
            Recorder_Remote_B = new RecorderDetails();
        }

        public string id_MMDevice { get; set; }
        public MMDevice MMDevice { get; set; }

        /// <summary>
        /// 0 PCM, 1 IEEE float.
        /// </summary>
        public int intDeviceDefaultSampleTypeIndex { get; set; }
        public int intDeviceDefaultSampleRate { get; set; }
        public int intDeviceDefaultBitDepth { get; set; }
        public int intDeviceDefaultChannelCount { get; set; }
        public DUAL_MONO_MODE dual_mono_mode { get; set; }
        public RecorderDetails Recorder_Log_A { get; set; }
        public RecorderDetails Recorder_Log_B { get; set; }
        public RecorderDetails Recorder_Remote_A { get; set; }
        public RecorderDetails Recorder_Remote_B { get; set; }
    }
}
