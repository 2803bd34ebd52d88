/*
 * Runs ffmpeg.exe from the given program folder as a child process and streams raw bytes into its
 * standard input. The constructor starts the process at once, so Data can be called as soon as the
 * object exists. Close ends the input by flushing and closing the stdin stream, which lets ffmpeg
 * see end of input. When the process exits, the stored file path is passed to
 * FileService.RemoveTildeFromFileName.
 */
using EW_Server.Services.IOServices;
using System;
using System.IO;
using System.Diagnostics;
using NAudio.Wave;

namespace EW_Server.Services_NAudio
{
    public class CaptureProcess : IDisposable
    {
        Process process;
        /// <summary>
        /// Base stream of the child's redirected standard input, so byte arrays are written as-is
        /// with no text encoding; it is null after Close.
        /// </summary>
        public Stream ffmpegIn;
        /// <summary>
        /// Read only by ProcessExited, after ffmpeg has ended.
        /// </summary>
        private readonly string _filePath = "";
        private bool disposedValue = false;

        public CaptureProcess(string inputArgs, string outputArgs, string filePath, string programFolder)
        {
            _filePath = filePath;
            StartProcess(inputArgs, outputArgs, programFolder);
        }

        public void StartProcess(string inputArgs, string outputArgs, string programFolder)
        {
            process = new Process
            {
                StartInfo =
                {
                    FileName = programFolder + "\\ffmpeg.exe",
                    Arguments = inputArgs + " " + outputArgs,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardInput = true
                }
            };
            // Without EnableRaisingEvents the Exited event is never raised, and the tilde step
            // would not run.
            process.EnableRaisingEvents = true;
            process.Exited += ProcessExited;
            process.Start();

            ffmpegIn = process.StandardInput.BaseStream;

        }


        public void Data(byte[] readBuffer)
        {
            // Writes the whole array, so the caller must pass a buffer holding only valid audio;
            // after Close ffmpegIn is null and this call throws.
            ffmpegIn.Write(readBuffer, 0, readBuffer.Length);
        }

        public void StopProcess()
        {
        }

        /// <summary>
        /// Any failure of the file step is swallowed, so an exit with a missing or locked file
        /// raises nothing.
        /// </summary>
        private void ProcessExited(object sender, EventArgs e)
        {
            try
            {
                FileService fileService = new FileService();
                fileService.RemoveTildeFromFileName(_filePath);
            }
            catch (Exception)
            {
            }
        }

        public void Close()
        {
            try
            {
                // Flush before Close so bytes still buffered reach ffmpeg before the pipe ends.
                ffmpegIn.Flush();
                ffmpegIn.Close();
                // A second Close hits a null stream inside the try, and the exception is
                // swallowed, so repeated calls are harmless.
                ffmpegIn = null;
            }
            catch (Exception)
            {
            }
            Dispose();
        }

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes later Dispose calls do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                }


                disposedValue = true;
            }
        }


        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
    }
}
