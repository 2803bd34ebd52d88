/*
 * Captures audio from a WASAPI device and sends each captured block to up to three consumers: a
 * live monitor output, a log recording and a remote recording. Each recording is encoded by an
 * external CaptureProcess. That process is started with ffmpeg-style arguments built from the
 * capture format and the DualMonoMode, ChannelMode, BitRate, SampleRate and BitsPerSample
 * settings. A caller assigns Capture, sets a file path and the IsRecording_ and StartNewRecording_
 * flags, and the next DataAvailable callback creates the encoder and begins streaming buffered
 * chunks to it. The StopCapture methods and the RecordingStopped handler end recordings, and
 * recordLock serialises the stop methods against the callback.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using EW_Server.IOC;
using EW_Server.Services.IOServices;
using EW_Server.Services.MonitorServices;
using GalaSoft.MvvmLight.Messaging;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using Model;
using GalaSoft.MvvmLight.Ioc;
using EW;
using static EW.Enums;

namespace EW_Server.Services_NAudio
{
    public class NAudioCapture
    {

        /// <summary>
        /// Arguments that describe the raw capture format to the encoder. Both recordings share
        /// this field, and it is rebuilt whenever either one starts a new file.
        /// </summary>
        private String inputArgs;
        private String outputArgs_Log;
        private String outputArgs_Remote;

        /// <summary>
        /// Encoders for the log and remote recordings. They are created in CaptureOnDataAvailable,
        /// fed through Data, and closed by the stop methods or OnRecordingStopped.
        /// </summary>
        private CaptureProcess captureProcess_Log;
        private CaptureProcess captureProcess_Remote;

        /// <summary>
        /// Monitor feeds the render output. The two Record buffers collect captured bytes until
        /// more than bufferLength seconds are queued, then flush them to their encoder. A null
        /// Record buffer makes the next new recording allocate a fresh one.
        /// </summary>
        private BufferedWaveProvider bufferedWaveProvider_Monitor;
        private BufferedWaveProvider bufferedWaveProvider_Record;
        private BufferedWaveProvider bufferedWaveProvider_Record_Remote;

        private WasapiOut Render;

        private int SourceID;

        /// <summary>
        /// Folder under Program Files (x86), built in the constructor and passed to each
        /// CaptureProcess.
        /// </summary>
        private string programFolder = "";
        private string waveFormatTag = "f";
        /// <summary>
        /// Seconds of audio to accumulate before each write to an encoder. The constructor replaces
        /// this value through SetBufferSize.
        /// </summary>
        private double bufferLength = .1;
        /// <summary>
        /// Guards the Record buffers and encoders between the capture callback thread and callers
        /// of the stop methods.
        /// </summary>
        private readonly object recordLock = new object();

        NAudioGetRenderService getRenderService = new NAudioGetRenderService();
        MonitorService monitorService = new MonitorService();
        FileService fileService = new FileService();

        /// <summary>
        /// Construction reads the record buffer size from the IRackService registered in SimpleIoc,
        /// so that service has to be registered before any instance is created.
        /// </summary>
        public NAudioCapture()
        {
            FilePath_Log = "";
            FilePath_Remote = "";

            StartNewRecording_Log = false;
            StartNewRecording_Remote = false;

            programFolder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\CalneVel Latitude Server";

            SetBufferSize();
        }

        public Boolean StartNewRecording_Log { get; set; }
        public Boolean StartNewRecording_Remote { get; set; }
        public DUAL_MONO_MODE DualMonoMode { get; set; }
        public CHANNEL_MODE ChannelMode { get; set; }
        public int BitRate { get; set; }
        public int SampleRate { get; set; }
        public int BitsPerSample { get; set; }

        public WasapiCapture Capture { get; set; }
        public string FilePath_Log { get; set; }
        public string FilePath_Remote { get; set; }
        public Boolean IsRecording_Log { get; set; }
        public Boolean IsRecording_Remote { get; set; }

        #region Public Methods

        /// <summary>
        /// Returns 1 and does nothing when no log recording with an open encoder input is running;
        /// otherwise returns 0. The flag is cleared first so the callback stops adding samples.
        /// Then, under the lock, leftover bytes go to the encoder, the buffer is dropped so the
        /// next recording allocates a new one, and the encoder is closed.
        /// </summary>
        public int StopCapture_Log()
        {
            if (!IsRecording_Log || captureProcess_Log == null || captureProcess_Log.ffmpegIn == null)
                return 1;

            IsRecording_Log = false;

            // The lock covers only the following if block. A failed final write is ignored, so
            // Close still runs.
            lock (recordLock)
            if (bufferedWaveProvider_Record != null)
            {

                if (bufferedWaveProvider_Record.BufferedDuration.TotalSeconds > 0)
                {
                    Byte[] buffer = new byte[bufferedWaveProvider_Record.BufferedBytes];
                    bufferedWaveProvider_Record.Read(buffer, 0, buffer.Length);
                    try
                    {
                        captureProcess_Log.Data(buffer);
                    }
                    catch (Exception ex)
                    {

                    }
                }

                if (bufferedWaveProvider_Record != null)
                    bufferedWaveProvider_Record = null;

                captureProcess_Log.Close();
            }
            return 0;
        }

        /// <summary>
        /// Same sequence and same 1/0 return values as StopCapture_Log, applied to the remote
        /// recording.
        /// </summary>
        public int StopCapture_Remote()
        {
            if (!IsRecording_Remote || captureProcess_Remote == null || captureProcess_Remote.ffmpegIn == null)
                return 1;

            IsRecording_Remote = false;

            lock (recordLock)
            if (bufferedWaveProvider_Record_Remote != null)
            {

                if (bufferedWaveProvider_Record_Remote.BufferedDuration.TotalSeconds > 0)
                {
                    Byte[] buffer = new byte[bufferedWaveProvider_Record_Remote.BufferedBytes];
                    bufferedWaveProvider_Record_Remote.Read(buffer, 0, buffer.Length);
                    try
                    {
                        captureProcess_Remote.Data(buffer);
                    }
                    catch (Exception ex)
                    {

                    }
                }

                if (bufferedWaveProvider_Record_Remote != null)
                    bufferedWaveProvider_Record_Remote = null;

                captureProcess_Remote.Close();
            }
            return 0;
        }

        #region NAudioCapture Methods
        /// <summary>
        /// Stops monitoring and disposes the capture device. Capture must be assigned again before
        /// StartCapture can be used.
        /// </summary>
        public void DisposeCapture()
        {
            StopRender();

            if (Capture != null)
            {
                Capture.Dispose();
                Capture = null;
            }
        }

        /// <summary>
        /// Capture must already be assigned. The handlers are attached before StartRecording so the
        /// first data block reaches them. Monitoring is started separately through StartRender.
        /// </summary>
        public void StartCapture(int sourceID)
        {
            SourceID = sourceID;

            Capture.RecordingStopped += OnRecordingStopped;
            Capture.DataAvailable += CaptureOnDataAvailable;

            MMDevice defaultRenderDevice = null;
            if (defaultRenderDevice != null)
            {
                Render = getRenderService.GetRender(defaultRenderDevice);
                bufferedWaveProvider_Monitor = new BufferedWaveProvider(Capture.WaveFormat);
                bufferedWaveProvider_Monitor.DiscardOnBufferOverflow = true;
                Render.Init(bufferedWaveProvider_Monitor);
                Render.Play();
            }
            
            Capture.StartRecording();
        }
        

        /// <summary>
        /// Runs on the capture thread for each block. The block goes to the monitor buffer without
        /// locking, then to each active recording under recordLock. A pending StartNewRecording
        /// flag first creates that recording's encoder from the current settings; later blocks only
        /// buffer and flush.
        /// </summary>
        private void CaptureOnDataAvailable(object sender, WaveInEventArgs waveInEventArgs)
        {
            // monitor;
            if (bufferedWaveProvider_Monitor != null)
                bufferedWaveProvider_Monitor.AddSamples(waveInEventArgs.Buffer, 0, waveInEventArgs.BytesRecorded);

            // The buffers and encoders are checked and written under the lock that a stop from
            // another thread takes to drain and close them.
            lock (recordLock)
            if (IsRecording_Log)
            {
                // ffmpeg
                if (StartNewRecording_Log)
                {
                    // need new bufferedWaveProvider.

                    if (bufferedWaveProvider_Record == null)
                    {
                        // Up to 20 seconds can queue. With DiscardOnBufferOverflow set, samples
                        // that do not fit are dropped instead of raising an error.
                        bufferedWaveProvider_Record = new BufferedWaveProvider(Capture.WaveFormat);
                        bufferedWaveProvider_Record.BufferDuration = TimeSpan.FromSeconds(20);
                        bufferedWaveProvider_Record.DiscardOnBufferOverflow = true;
                    }

                    // Raw input sample type: IEEE float becomes "f", and PCM or any other encoding
                    // becomes "s". For example, 32-bit float gives -f f32le and 16-bit PCM gives
                    // -f s16le.
                    if (Capture.WaveFormat.Encoding == WaveFormatEncoding.IeeeFloat)
                        waveFormatTag = "f";
                    else if (Capture.WaveFormat.Encoding == WaveFormatEncoding.Pcm)
                        waveFormatTag = "s";
                    else
                        waveFormatTag = "s";


                    // The pan filter always outputs stereo. By default it keeps left and right.
                    // Dual mono copies one input channel to both outputs. With DUAL_MONO_NONE,
                    // ChannelMode can mix both inputs into each output or copy one side to both.
                    string outputA = "-af pan=\"stereo| c0=FL | c1=FR\"";

                    if (DualMonoMode == DUAL_MONO_MODE.DUAL_MONO_LEFT)
                        outputA = "-af pan=\"stereo| c0=FL | c1=FL\"";
                    else if (DualMonoMode == DUAL_MONO_MODE.DUAL_MONO_RIGHT)
                        outputA = "-af pan=\"stereo| c0=FR | c1=FR\"";
                    else if (DualMonoMode == DUAL_MONO_MODE.DUAL_MONO_NONE)
                    {
                        if (ChannelMode == CHANNEL_MODE.MONO_L_PLUS_R)
                            outputA = "-af pan=\"stereo| c0<c0+c1 | c1<c0+c1\"";
                        else if (ChannelMode == CHANNEL_MODE.MONO_L_TO_STEREO)
                            outputA = "-af pan=\"stereo| c0=FL | c1=FL\"";
                        else if (ChannelMode == CHANNEL_MODE.MONO_R_TO_STEREO)
                            outputA = "-af pan=\"stereo| c0=FR | c1=FR\"";
                    }

                    // BitRate is passed unchanged as -ab. The output rate follows the capture rate
                    // unless SampleRate is positive; for example, a 48000 capture with SampleRate
                    // 44100 gives -ar 44100.
                    string outputB = "-ab " + this.BitRate.ToString();
                    string outputC = "-ar " + Capture.WaveFormat.SampleRate.ToString();

                    if (SampleRate > 0)
                        outputC = "-ar " + SampleRate.ToString();

                    string outputD = "";
                    // A BitsPerSample of zero leaves the encoder's default sample format. A value
                    // of 16 gives "-sample_fmt s16", and 32 (float) gives "-sample_fmt flt".
                    if (BitsPerSample > 0)
                    {
                        outputD = "-sample_fmt s" + BitsPerSample;
                         
                        if (BitsPerSample == 32)
                            outputD = "-sample_fmt flt";
                    }

                    // Describes the raw little-endian stream read from standard input (-i -). For
                    // example, a 48 kHz stereo float capture gives "-f f32le -ar 48000 -ac 2 -i
                    // -".
                    inputArgs = "-f " + waveFormatTag + Capture.WaveFormat.BitsPerSample + "le -ar " + Capture.WaveFormat.SampleRate + " -ac " + Capture.WaveFormat.Channels + " -i -";
                    // Double quotes are removed from the path so it stays one quoted argument. A
                    // null path becomes an empty quoted string.
                    outputArgs_Log = outputC + " -ac 2 " + " " + outputD + " " + outputA + " " + outputB + " \"" + (FilePath_Log ?? "").Replace("\"", "") + "\"";

                    captureProcess_Log = new CaptureProcess(inputArgs, outputArgs_Log, FilePath_Log, programFolder);

                    // Clearing the flag once the encoder exists sends later blocks straight to the
                    // write step.
                    StartNewRecording_Log = false;
                }

                // write.
                try
                {
                    // When the queued duration exceeds bufferLength, everything queued is read out
                    // and sent in one call. For example, with bufferLength 0.1 and 48 kHz stereo
                    // float (384000 bytes per second), chunks of just over 38400 bytes reach the
                    // encoder.
                    bufferedWaveProvider_Record.AddSamples(waveInEventArgs.Buffer, 0, waveInEventArgs.BytesRecorded);
                    if (bufferedWaveProvider_Record.BufferedDuration.TotalSeconds > bufferLength)
                    {
                        Byte[] buffer = new byte[bufferedWaveProvider_Record.BufferedBytes];
                        bufferedWaveProvider_Record.Read(buffer, 0, buffer.Length);
                        try
                        {
                            captureProcess_Log.Data(buffer);
                        }
                        catch (Exception ex)
                        {
                            // A failed encoder write shows a dialog to the user and is logged to
                            // the console.
                            MessageBox.Show("Unsupported Sample Rate or Bit Depth.", "Error");

                            Console.WriteLine("EXCEPTION - " + ex.Message);
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Errors outside the encoder write, including any from AddSamples, are only
                    // logged to the console.
                    Console.WriteLine("EXCEPTION - " + ex.Message);
                }
            }

            //Remote
            lock (recordLock)
            if (IsRecording_Remote)
            {
                // ffmpeg
                if (StartNewRecording_Remote)
                {
                    // need new bufferedWaveProvider.

                    if (bufferedWaveProvider_Record_Remote == null)
                    {
                        bufferedWaveProvider_Record_Remote = new BufferedWaveProvider(Capture.WaveFormat);
                        bufferedWaveProvider_Record_Remote.BufferDuration = TimeSpan.FromSeconds(20);
                        bufferedWaveProvider_Record_Remote.DiscardOnBufferOverflow = true;
                    }

                    if (Capture.WaveFormat.Encoding == WaveFormatEncoding.IeeeFloat)
                        waveFormatTag = "f";
                    else if (Capture.WaveFormat.Encoding == WaveFormatEncoding.Pcm)
                        waveFormatTag = "s";
                    else
                        waveFormatTag = "s";


                    string outputA = "-af pan=\"stereo| c0=FL | c1=FR\"";

                    if (DualMonoMode == DUAL_MONO_MODE.DUAL_MONO_LEFT)
                        outputA = "-af pan=\"stereo| c0=FL | c1=FL\"";
                    else if (DualMonoMode == DUAL_MONO_MODE.DUAL_MONO_RIGHT)
                        outputA = "-af pan=\"stereo| c0=FR | c1=FR\"";
                    else if (DualMonoMode == DUAL_MONO_MODE.DUAL_MONO_NONE)
                    {
                        if (ChannelMode == CHANNEL_MODE.MONO_L_PLUS_R)
                            outputA = "-af pan=\"stereo| c0<c0+c1 | c1<c0+c1\"";
                        else if (ChannelMode == CHANNEL_MODE.MONO_L_TO_STEREO)
                            outputA = "-af pan=\"stereo| c0=FL | c1=FL\"";
                        else if (ChannelMode == CHANNEL_MODE.MONO_R_TO_STEREO)
                            outputA = "-af pan=\"stereo| c0=FR | c1=FR\"";
                    }

                    string outputB = "-ab " + this.BitRate.ToString();
                    string outputC = "-ar " + Capture.WaveFormat.SampleRate.ToString();

                    if (SampleRate > 0)
                        outputC = "-ar " + SampleRate.ToString();

                    inputArgs = "-f " + waveFormatTag + Capture.WaveFormat.BitsPerSample + "le -ar " + Capture.WaveFormat.SampleRate + " -ac " + Capture.WaveFormat.Channels + " -i -";
                    // Unlike the log arguments, no -sample_fmt option is added, so BitsPerSample
                    // does not affect the remote file.
                    outputArgs_Remote = outputC + " -ac 2 " + outputA + " " + outputB + " \"" + (FilePath_Remote ?? "").Replace("\"", "") + "\"";

                    captureProcess_Remote = new CaptureProcess(inputArgs, outputArgs_Remote, FilePath_Remote, programFolder);

                    StartNewRecording_Remote = false;
                }

                // write.
                try
                {
                    bufferedWaveProvider_Record_Remote.AddSamples(waveInEventArgs.Buffer, 0, waveInEventArgs.BytesRecorded);
                    if (bufferedWaveProvider_Record_Remote.BufferedDuration.TotalSeconds > bufferLength)
                    {
                        Byte[] buffer = new byte[bufferedWaveProvider_Record_Remote.BufferedBytes];
                        bufferedWaveProvider_Record_Remote.Read(buffer, 0, buffer.Length);
                        try
                        {
                            captureProcess_Remote.Data(buffer);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Unsupported Sample Rate or Bit Depth.", "Error");

                            Console.WriteLine("EXCEPTION - " + ex.Message);
                        }

                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("EXCEPTION - " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Raised when the capture device stops recording. It disposes and releases Capture, clears
        /// both recording flags, and closes any encoder still referenced. A new Capture must be
        /// assigned before capturing again.
        /// </summary>
        private void OnRecordingStopped(object sender, StoppedEventArgs e)
        {
            #region ReSetCapture;
            if (Capture != null)
            {
                try {
                    Capture.Dispose();
                }
                catch (Exception ex) 
                {
                    Console.WriteLine("EXCEPTION - " + ex.Message);
                }
                try {
                    Capture = null;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("EXCEPTION - " + ex.Message);
                }
            }
            #endregion
            
            IsRecording_Log = false;
            IsRecording_Remote = false;
            
            if(captureProcess_Log != null)
                captureProcess_Log.Close();

            if (captureProcess_Remote != null)
                captureProcess_Remote.Close();
         }

        #endregion

        #region NAudio Render

        #region Public Methods
        /// <summary>
        /// Clears the monitor buffer first so the capture callback stops feeding it, then stops and
        /// disposes the output. Does nothing when no monitor is active.
        /// </summary>
        public void StopRender()
        {
            if (bufferedWaveProvider_Monitor != null)
            {
                bufferedWaveProvider_Monitor = null;
            }
            if (Render != null)
            {
                Render.Stop();
                Render.Dispose();
                Render = null;
            }
        }

        /// <summary>
        /// Starts monitoring on the device that the monitor service resolves from the argument; if
        /// no device is resolved, monitoring stays off. Capture must be assigned, because the
        /// monitor buffer takes its wave format. Audio that overflows is dropped when playback
        /// falls behind.
        /// </summary>
        public void StartRender(object mmDeviceIDString)
        {
            MMDevice defaultRenderDevice = monitorService.GetMMDeviceFromIDString(mmDeviceIDString);

            if (defaultRenderDevice != null)
            {
                Render = getRenderService.GetRender(defaultRenderDevice);
                bufferedWaveProvider_Monitor = new BufferedWaveProvider(Capture.WaveFormat);
                bufferedWaveProvider_Monitor.DiscardOnBufferOverflow = true;
                Render.Init(bufferedWaveProvider_Monitor);
                Render.Play();
            }
        }

        #endregion

        #endregion


        #endregion


        /// <summary>
        /// RecordBufferSize is in seconds, since it is compared with BufferedDuration.TotalSeconds.
        /// It affects only flushes made after this call.
        /// </summary>
        public void SetBufferSize()
        {
            IRackService _rs = SimpleIoc.Default.GetInstance<IRackService>();
            AppSettings _curAppSettings = _rs.GetAppSettings();
            bufferLength = _curAppSettings.RecordBufferSize;
        }

    }
}
