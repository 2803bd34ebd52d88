using System;

using static EW.Enums;

namespace Model
{
    /// <summary>
    /// The file one recorder writes and its format. The record service fills it when a recording
    /// starts.
    /// </summary>
    public class RecorderDetails
    {
        public RecorderDetails()
        {
            strFileName = "";
            strFileExtension = "";
            strFilePath = "";
            strFolderPath = "";
            intSampleRate = 44100;
            intBitsPerSample = 16;
            intBitRate_MPEG = 128000;
            channel_mode = CHANNEL_MODE.STEREO;
            TimeStamp_Record = DateTime.Now;
            // Every channel mode is written as a stereo file: the mono modes copy or mix one
            // channel into both.
            intChannels = 2;
        }

        public string strFileName { get; set; }
        public string strFileExtension { get; set; }
        public string strFilePath { get; set; }
        public string strFolderPath { get; set; }
        public int intSampleRate { get; set; }
        public int intBitsPerSample { get; set; }
        public int intBitRate_MPEG { get; set; }
        public CHANNEL_MODE channel_mode { get; set; }
        public DateTime TimeStamp_Record { get; set; }
        public int intChannels { get; set; }
    }
}
