/*
 * Records a WASAPI capture device straight to WAV files and can also play the same audio live on a
 * render device. Each DataAvailable block goes to an optional monitor buffer and to up to two
 * writers, log and remote, each created on the first block after its IsRecording flag is set. The
 * caller assigns Capture and the file paths, sets the flags, then calls StartCapture; StartRender
 * also needs Capture, since the buffer takes its WaveFormat. Stop methods and the data handler
 * share writerLock; a stopped recording releases every writer and the device.
 */
using EW_Server.Services.MonitorServices;
using GalaSoft.MvvmLight.Messaging;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using System;

namespace EW_Server.Services_NAudio
{
    public class NAudioCapture_DirectToDisc
    {
        public NAudioCapture_DirectToDisc()
        {
            FilePath = "";
        }

        /// <summary>
        /// Must be set by the caller before StartCapture or StartRender; OnRecordingStopped and
        /// DisposeCapture set it back to null.
        /// </summary>
        public WasapiCapture Capture { get; set; }
        WaveFileWriter writer;
        WaveFileWriter writer_remote;
        public string FilePath { get; set; }
        public string FilePath_Remote { get; set; }
        public bool IsRecording_Log { get; set; }
        public bool IsRecording_Remote { get; set; }

        /// <summary>
        /// Returns 1 when there is nothing to stop, 0 after closing the writer; called before the
        /// first block has created the writer, it returns 1 and leaves IsRecording_Log set.
        /// </summary>
        public int StopCapture_Log()
        {
            if (!IsRecording_Log|| writer == null)
                return 1;

            // The flag is cleared first, so a block that takes the lock right after this one does
            // not open a fresh writer.
            IsRecording_Log = false;
            lock (writerLock)
            if (writer != null)
            {
                writer.Dispose();
                writer = null;
                // Marks the writer closed so the next log recording opens a new file.
                blnIsWriterDisposed = true;
            }
            return 0;
        }

        public int StopCapture_Remote()
        {
            if (!IsRecording_Remote || writer_remote == null)
                return 1;

            IsRecording_Remote = false;
            lock (writerLock)
            if (writer_remote != null)
            {
                writer_remote.Dispose();
                writer_remote = null;
                blnIsWriterDisposed_Remote = true;
            }
            return 0;
        }

        public void DisposeCapture()
        {
            // Only the monitor and the device are released; open writers are left to the stop
            // methods or OnRecordingStopped.
            StopRender();
            if (Capture != null)
            {
                Capture.Dispose();
                Capture = null;
            }
        }

        BufferedWaveProvider bufferedWaveProvider;
        WasapiOut Render;
        int SourceID;
        /// <summary>
        /// Both start true, so the first block of a recording always creates its writer.
        /// </summary>
        bool blnIsWriterDisposed = true;
        bool blnIsWriterDisposed_Remote = true;
        /// <summary>
        /// One lock guards both writers and both stop methods.
        /// </summary>
        readonly object writerLock = new object();

        NAudioGetRenderService getRenderService = new NAudioGetRenderService();
        MonitorService monitorService = new MonitorService();
 
        public void StartCapture(int sourceID)
        {
            SourceID = sourceID;
            // The handlers are attached each time this runs, on the current Capture object.
            Capture.RecordingStopped += new EventHandler<StoppedEventArgs>(OnRecordingStopped);
            Capture.DataAvailable += CaptureOnDataAvailable;

            Capture.StartRecording();
        }

        private void CaptureOnDataAvailable(object sender, WaveInEventArgs waveInEventArgs)
        {
            // Set only between StartRender and StopRender; otherwise the monitor path is skipped.
            if (bufferedWaveProvider != null)
                bufferedWaveProvider.AddSamples(waveInEventArgs.Buffer, 0, waveInEventArgs.BytesRecorded);

            // The writers are checked and written under the lock that a stop from another thread
            // takes to dispose them.
            lock (writerLock)
            if (IsRecording_Log)
            {
                if (writer == null || blnIsWriterDisposed)
                {
                    blnIsWriterDisposed = false;
                    // The file is opened lazily with the capture format, so FilePath only has to
                    // be valid when the first block arrives.
                    writer = new WaveFileWriter(FilePath, Capture.WaveFormat);
                }

                // BytesRecorded is used, not Buffer.Length, because the buffer can be larger than
                // the data in it.
                writer.Write(waveInEventArgs.Buffer, 0, waveInEventArgs.BytesRecorded);
            }

            lock (writerLock)
            if (IsRecording_Remote)
            {
                if (writer_remote == null || blnIsWriterDisposed_Remote)
                {
                    blnIsWriterDisposed_Remote = false;
                    writer_remote = new WaveFileWriter(FilePath_Remote, Capture.WaveFormat);
                }

                writer_remote.Write(waveInEventArgs.Buffer, 0, waveInEventArgs.BytesRecorded);
            }
        }

        /// <summary>
        /// Runs when the device stops, closes both writers and the device, and clears both flags; a
        /// new Capture must be assigned before recording again.
        /// </summary>
        void OnRecordingStopped(object sender, StoppedEventArgs e)
        {
            if (writer != null)
            {
                writer.Dispose();
                writer = null;
                blnIsWriterDisposed = true;
            }
            if (writer_remote != null)
            {
                writer_remote.Dispose();
                writer_remote = null;
                blnIsWriterDisposed_Remote = true;
            }
            if (Capture != null)
            {
                Capture.Dispose();
                Capture = null;
            }

            IsRecording_Log = false;
            IsRecording_Remote = false;
        }

        public void StopRender()
        {
            if (bufferedWaveProvider != null)
            {
                // Clearing the reference makes the data handler stop feeding the monitor.
                bufferedWaveProvider = null;
            }
            if (Render != null)
            {
                Render.Stop();
                Render.Dispose();
                Render = null;
            }
        }

        public void StartRender(object mmDeviceIDString)
        {
            MMDevice mmDevice = monitorService.GetMMDeviceFromIDString(mmDeviceIDString);

            // An ID string that matches no device leaves monitoring off without error.
            if (mmDevice != null)
            {
                Render = getRenderService.GetRender(mmDevice);
                // Using the capture's own format means the blocks are added unconverted.
                bufferedWaveProvider = new BufferedWaveProvider(Capture.WaveFormat);
                // When playback lags, samples that do not fit are dropped instead of raising an
                // exception.
                bufferedWaveProvider.DiscardOnBufferOverflow = true;
                Render.Init(bufferedWaveProvider);
                Render.Play();
            }
        }    
    }
}
