/*
 * Opens and drives WASAPI audio captures for a list of recorders, holding two parallel collections
 * of NAudioCapture objects taken from NAudioGetCaptureService and indexed by recorder tag.
 * StartRecordMonitor opens both captures for each recorder that has a device, in the device's
 * default format, and starts them under IDs i and i + 100. Record then routes Log and Remote
 * requests to set A or set B, copying file paths and encoding settings onto the capture and
 * raising its recording flags. Stop_A, Stop_B and ShutdownRecorder end recording. Start failures
 * are published as EventLoggingMessage through the MvvmLight messenger. Render monitoring and
 * volume work through the captures and the MMDevice endpoint volume, with IDs above 99 mapped back
 * to set B.
 */
using System;
using System.Collections.ObjectModel;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using Model;
using EW_Server.Messages.RecordMessages;
using EW_Server.Services.MonitorServices;

namespace EW_Server.Services_NAudio
{

    /// <summary>
    /// This class keeps two capture sets, A and B, indexed by recorder tag. Set B serves recorders
    /// in DUAL_MONO_RIGHT mode; set A serves all others.
    /// </summary>
    public class NAudioRecordService
    {

        #region Member Variables

        //Private
        private ObservableCollection<NAudioCapture> _NAudioCaptures_A;
        /// <summary>
        /// Entries are reached by tag in Record and Stop_B, and by ID minus 100 in ShutdownRecorder
        /// and ChangeRenderDeviceParameters.
        /// </summary>
        private ObservableCollection<NAudioCapture> _NAudioCaptures_B;
        /// <summary>
        /// Used only by SetVolume_Render, to turn a device ID string into an MMDevice.
        /// </summary>
        private MonitorService monitorService = new MonitorService();

        #endregion

        #region Constructors

        public NAudioRecordService()
        {
            // Both sets are filled from the same service, and StartRecordMonitor reads
            // _NAudioCaptures_B[i] for every index below set A's count, so set B is expected to
            // have at least as many entries as set A.
            NAudioGetCaptureService nAudioGetCaptureService = new NAudioGetCaptureService();
            _NAudioCaptures_A = nAudioGetCaptureService.GetCaptures();
            _NAudioCaptures_B = nAudioGetCaptureService.GetCaptures();
        }

        #endregion

        #region Public Methods
        
        /// <summary>
        /// starts monitoring the source
        /// </summary>
        /// <param name="recorders"></param>
        public void StartRecordMonitor(ObservableCollection<Recorder> recorders)
        {
            // The loop is bounded by set A's count and also indexes recorders by position. The try
            // wraps each iteration, so an exception for one index is written to the console and
            // the loop moves on to the next index. Such an exception includes an index past the
            // end of recorders or set B.
            for (int i = 0; i < _NAudioCaptures_A.Count; i++) try
                {
                    // A recorder without a device is skipped, so its captures keep whatever
                    // Capture they already had. A null Capture later makes Stop_A and Stop_B
                    // return 1.
                    if (recorders[i].MMDevice != null)
                       {
                            _NAudioCaptures_A[i].Capture = new WasapiCapture(recorders[i].MMDevice)
                            {
                                ShareMode = AudioClientShareMode.Shared,
                            };
                            //get the input device helper
                            GetDefaultRecordingFormat(recorders[i]);
                            // Index 1 means the device reported IEEE float. For example, a float
                            // device at 48000 Hz with 2 channels gets
                            // CreateIeeeFloatWaveFormat(48000, 2), and the stored bit depth is not
                            // used. Any other device gets PCM built from rate, bit depth and
                            // channel count.
                            if (recorders[i].intDeviceDefaultSampleTypeIndex == 1)
                                _NAudioCaptures_A[i].Capture.WaveFormat = WaveFormat.CreateIeeeFloatWaveFormat(recorders[i].intDeviceDefaultSampleRate, recorders[i].intDeviceDefaultChannelCount);
                            else
                                _NAudioCaptures_A[i].Capture.WaveFormat = new WaveFormat(recorders[i].intDeviceDefaultSampleRate, recorders[i].intDeviceDefaultBitDepth, recorders[i].intDeviceDefaultChannelCount);
                            // Set A captures are started with their plain index as ID. Set B uses
                            // the index plus 100, so IDs of the two sets stay distinct while set A
                            // has at most 100 entries.
                            _NAudioCaptures_A[i].StartCapture(i);

                            // Set B opens its own WasapiCapture on the same device. It reuses the
                            // format values just stored on the recorder instead of reading them
                            // again.
                            _NAudioCaptures_B[i].Capture = new WasapiCapture(recorders[i].MMDevice)
                            {
                                ShareMode = AudioClientShareMode.Shared,
                            };
                            if (recorders[i].intDeviceDefaultSampleTypeIndex == 1)
                                _NAudioCaptures_B[i].Capture.WaveFormat = WaveFormat.CreateIeeeFloatWaveFormat(recorders[i].intDeviceDefaultSampleRate, recorders[i].intDeviceDefaultChannelCount);
                            else
                                _NAudioCaptures_B[i].Capture.WaveFormat = new WaveFormat(recorders[i].intDeviceDefaultSampleRate, recorders[i].intDeviceDefaultBitDepth, recorders[i].intDeviceDefaultChannelCount);
                            // The +100 offset is what ShutdownRecorder and
                            // ChangeRenderDeviceParameters undo when they see an ID above 99.
                            _NAudioCaptures_B[i].StartCapture(i + 100);
                       }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
        }

        /// <summary>
        /// start a new recorder
        /// </summary>
        /// <param name="recorder"></param>
        /// <param name="tag"></param>
        /// <param name="recordType"></param>
        /// <param name="restart"></param>
        /// <returns></returns>
        public EW.Errors.ERROR Record(Recorder recorder, int tag, EW.Enums.RECORD_TYPE recordType, bool restart)
        {
            // Zero is success. Any nonzero code from a start helper is returned at once.
            EW.Errors.ERROR result = (EW.Errors.ERROR)0;
            // Log and Remote are tested in two separate ifs. Since a single recordType can match
            // only one of them, at most one start helper runs per call.
            if (recordType == EW.Enums.RECORD_TYPE.Log)
            {
                if (recorder.dual_mono_mode == EW.Enums.DUAL_MONO_MODE.DUAL_MONO_RIGHT)
                {
                    result = StartRecorder_B(recorder, tag, recordType, restart);
                    if (result != (EW.Errors.ERROR)0)
                        return result;
                    _NAudioCaptures_B[tag].IsRecording_Log = true;
                }
                else
                {
                    // Set A never gets a new WasapiCapture on this path. It relies on the capture
                    // StartRecordMonitor opened for this tag, and the restart flag has no effect
                    // here.
                    result = StartRecorder_A(recorder, tag, recordType, restart);
                    if (result != (EW.Errors.ERROR)0)
                        return result;
                }
            }
            // A record type other than Log or Remote starts nothing and returns success.
            if (recordType == EW.Enums.RECORD_TYPE.Remote)
            {
                if (recorder.dual_mono_mode == EW.Enums.DUAL_MONO_MODE.DUAL_MONO_RIGHT)
                {
                    result = StartRecorder_B(recorder, tag, recordType, restart);
                    if (result != (EW.Errors.ERROR)0)
                        return result;
                    _NAudioCaptures_B[tag].IsRecording_Remote = true;
                }
                else
                {
                    result = StartRecorder_A(recorder, tag, recordType, restart);
                    if (result != (EW.Errors.ERROR)0)
                        return result;
                }
            }
            return result;
        }

        /// <summary>
        /// start the recorder for one system
        /// </summary>
        /// <param name="recorder"></param>
        /// <param name="tag"></param>
        /// <param name="recordType"></param>
        /// <param name="restart"></param>
        /// <returns></returns>
        private EW.Errors.ERROR StartRecorder_A(Recorder recorder, int tag, EW.Enums.RECORD_TYPE recordType, bool restart)
        {
            EW.Errors.ERROR result = (EW.Errors.ERROR)0;
            try
            {
                // With no device, the method reports RECORD_DEVICE_NOT_FOUND as a critical event
                // and returns that same code. It returns before touching any capture, so no flags
                // change.
                if (recorder.MMDevice == null)
                {
                    result = EW.Errors.ERROR.RECORD_DEVICE_NOT_FOUND;
                    var eventReportItem = new EventReportItem()
                    {
                        TimeStamp = DateTime.Now,
                        Type = EW.Enums.REPORT_TYPE.REPORT_ERROR,
                        Error = EW.Errors.ERROR.RECORD_DEVICE_NOT_FOUND,
                        Details = EW.Errors.GetErrorDescription(result),
                        Severity = EW.Errors.SEVERITY.CRITICAL
                    };
                    var eventLoggingMessage = new EW_Server.Messages.EventLoggingMessages.EventLoggingMessage(eventReportItem);
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(eventLoggingMessage);
                    return result;
                }
                // The Log path takes its settings from Recorder_Log_A and the Remote path from
                // Recorder_Remote_A. DualMonoMode, ChannelMode, BitRate, SampleRate and
                // BitsPerSample are written through the same capture properties for both record
                // types, so the later start's values are the ones left on the capture.
                if (recordType == EW.Enums.RECORD_TYPE.Log)
                {
                    _NAudioCaptures_A[tag].FilePath_Log = recorder.Recorder_Log_A.strFilePath;
                    _NAudioCaptures_A[tag].DualMonoMode = recorder.dual_mono_mode;

                    _NAudioCaptures_A[tag].ChannelMode = recorder.Recorder_Log_A.channel_mode;
                    _NAudioCaptures_A[tag].BitRate = recorder.Recorder_Log_A.intBitRate_MPEG;
                    _NAudioCaptures_A[tag].SampleRate = recorder.Recorder_Log_A.intSampleRate;
                    _NAudioCaptures_A[tag].BitsPerSample = recorder.Recorder_Log_A.intBitsPerSample;
                }
                else
                    if (recordType == EW.Enums.RECORD_TYPE.Remote)
                    {
                        _NAudioCaptures_A[tag].FilePath_Remote = recorder.Recorder_Remote_A.strFilePath;
                        _NAudioCaptures_A[tag].DualMonoMode = recorder.dual_mono_mode;

                        _NAudioCaptures_A[tag].ChannelMode = recorder.Recorder_Remote_A.channel_mode;
                        _NAudioCaptures_A[tag].BitRate = recorder.Recorder_Remote_A.intBitRate_MPEG;
                        _NAudioCaptures_A[tag].SampleRate = recorder.Recorder_Remote_A.intSampleRate;
                        _NAudioCaptures_A[tag].BitsPerSample = recorder.Recorder_Remote_A.intBitsPerSample;
                    }
                // The recording flags are raised only after every assignment above succeeded. An
                // exception, such as a tag outside set A, jumps to the catch first and leaves them
                // unchanged.
                if (recordType == EW.Enums.RECORD_TYPE.Log)
                {
                    _NAudioCaptures_A[tag].IsRecording_Log = true;
                    _NAudioCaptures_A[tag].StartNewRecording_Log = true;
                }
                else
                    if (recordType == EW.Enums.RECORD_TYPE.Remote)
                    {
                        _NAudioCaptures_A[tag].IsRecording_Remote = true;
                        _NAudioCaptures_A[tag].StartNewRecording_Remote = true;
                    }
            }
            catch (Exception ex)
            {
                // Any exception becomes RECORD_GENERAL_ERROR, both in the event and in the return
                // value. The exception message is used as the event details.
                var eventReportItem = new EventReportItem()
                {
                    TimeStamp = DateTime.Now,
                    Type = EW.Enums.REPORT_TYPE.REPORT_ERROR,
                    Error = EW.Errors.ERROR.RECORD_GENERAL_ERROR,
                    Details = ex.Message,
                    Severity = EW.Errors.SEVERITY.CRITICAL
                };
                var eventLoggingMessage = new EW_Server.Messages.EventLoggingMessages.EventLoggingMessage(eventReportItem);
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(eventLoggingMessage);
                return EW.Errors.ERROR.RECORD_GENERAL_ERROR;
            }
            return result;
        }

        /// <summary>
        /// start the recorder for two systems
        /// </summary>
        /// <param name="recorder"></param>
        /// <param name="tag"></param>
        /// <param name="recordType"></param>
        /// <param name="restart"></param>
        /// <returns></returns>
        private EW.Errors.ERROR StartRecorder_B(Recorder recorder, int tag, EW.Enums.RECORD_TYPE recordType, bool restart)
        {
            EW.Errors.ERROR result = (EW.Errors.ERROR)0;
            try
            {
                if (recorder.MMDevice == null)
                {
                    result = EW.Errors.ERROR.RECORD_DEVICE_NOT_FOUND;
                    string errorMessage = EW.Errors.GetErrorDescription(result);
                    // The event reports RECORD_GENERAL_ERROR, while the caller receives
                    // RECORD_DEVICE_NOT_FOUND.
                    var eventReportItem = new EventReportItem()
                    {
                        TimeStamp = DateTime.Now,
                        Type = EW.Enums.REPORT_TYPE.REPORT_ERROR,
                        Error = EW.Errors.ERROR.RECORD_GENERAL_ERROR,
                        Details = EW.Errors.GetErrorDescription(result),
                        Severity = EW.Errors.SEVERITY.CRITICAL
                    };
                    var eventLoggingMessage = new EW_Server.Messages.EventLoggingMessages.EventLoggingMessage(eventReportItem);
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(eventLoggingMessage);
                    return result;
                }
                // Set B copies the same fields as set A, but from Recorder_Log_B or
                // Recorder_Remote_B.
                if (recordType == EW.Enums.RECORD_TYPE.Log)
                {
                    _NAudioCaptures_B[tag].FilePath_Log = recorder.Recorder_Log_B.strFilePath;
                    _NAudioCaptures_B[tag].DualMonoMode = recorder.dual_mono_mode;

                    _NAudioCaptures_B[tag].ChannelMode = recorder.Recorder_Log_B.channel_mode;
                    _NAudioCaptures_B[tag].BitRate = recorder.Recorder_Log_B.intBitRate_MPEG;
                    _NAudioCaptures_B[tag].SampleRate = recorder.Recorder_Log_B.intSampleRate;
                    _NAudioCaptures_B[tag].BitsPerSample = recorder.Recorder_Log_B.intBitsPerSample;
                }
                else
                    if (recordType == EW.Enums.RECORD_TYPE.Remote)
                    {
                        _NAudioCaptures_B[tag].FilePath_Remote = recorder.Recorder_Remote_B.strFilePath;
                        _NAudioCaptures_B[tag].DualMonoMode = recorder.dual_mono_mode;

                        _NAudioCaptures_B[tag].ChannelMode = recorder.Recorder_Remote_B.channel_mode;
                        _NAudioCaptures_B[tag].BitRate = recorder.Recorder_Remote_B.intBitRate_MPEG;
                        _NAudioCaptures_B[tag].SampleRate = recorder.Recorder_Remote_B.intSampleRate;
                        _NAudioCaptures_B[tag].BitsPerSample = recorder.Recorder_Remote_B.intBitsPerSample;
                    }
                // When restart is true, the existing Capture and the format values already stored
                // on the recorder are reused. If no Capture exists yet, the format assignment
                // below throws, and the call returns RECORD_GENERAL_ERROR.
                if (!restart)
                {
                    // Without restart, a new WasapiCapture replaces the one on this tag. The
                    // device's default format is then read again onto the recorder before it is
                    // applied below.
                    _NAudioCaptures_B[tag].Capture = new WasapiCapture(recorder.MMDevice)
                    {
                        ShareMode = AudioClientShareMode.Shared,
                    };
                    //get the input device helper
                    GetDefaultRecordingFormat(recorder);
                }
                // The format is chosen with the same rule as in StartRecordMonitor: float when
                // index 1, otherwise PCM at the stored rate, bit depth and channel count.
                if (recorder.intDeviceDefaultSampleTypeIndex == 1)
                    _NAudioCaptures_B[tag].Capture.WaveFormat = WaveFormat.CreateIeeeFloatWaveFormat(recorder.intDeviceDefaultSampleRate,
                        recorder.intDeviceDefaultChannelCount);
                else
                    _NAudioCaptures_B[tag].Capture.WaveFormat = new WaveFormat(recorder.intDeviceDefaultSampleRate,
                        recorder.intDeviceDefaultBitDepth,
                        recorder.intDeviceDefaultChannelCount);
                // The chained assignment sets IsRecording and StartNewRecording to true together
                // for the chosen record type.
                if (recordType == EW.Enums.RECORD_TYPE.Log)
                    _NAudioCaptures_B[tag].IsRecording_Log = _NAudioCaptures_B[tag].StartNewRecording_Log = true; //new recorder creates can record
                else
                    if (recordType == EW.Enums.RECORD_TYPE.Remote)
                        _NAudioCaptures_B[tag].IsRecording_Remote = _NAudioCaptures_B[tag].StartNewRecording_Remote = true; //new recorder creates can record
            }
            catch (Exception ex)
            {
                // The event and the caller both get RECORD_GENERAL_ERROR.
                var eventReportItem = new EventReportItem()
                {
                    TimeStamp = DateTime.Now,
                    Type = EW.Enums.REPORT_TYPE.REPORT_ERROR,
                    Error = EW.Errors.ERROR.RECORD_GENERAL_ERROR,
                    Details = ex.Message,
                    Severity = EW.Errors.SEVERITY.CRITICAL
                };
                var eventLoggingMessage = new EW_Server.Messages.EventLoggingMessages.EventLoggingMessage(eventReportItem);
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(eventLoggingMessage);
                // Unlike StartRecorder_A, the catch stores the code and falls through to the
                // single return.
                result = EW.Errors.ERROR.RECORD_GENERAL_ERROR;
            }
            return result;
        }

        /// <summary>
        /// stop recording
        /// </summary>
        /// <param name="recorder"></param>
        /// <param name="recordType"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public int Stop_A(Recorder recorder, EW.Enums.RECORD_TYPE recordType, int tag)
        {

            // Returns 1 when this tag has no capture. Otherwise it passes back the integer from
            // the capture's stop call for the record type, and 0 for any other record type.
            if (_NAudioCaptures_A[tag].Capture == null) return 1;
            if (recordType == EW.Enums.RECORD_TYPE.Log)
                return _NAudioCaptures_A[tag].StopCapture_Log();
            if (recordType == EW.Enums.RECORD_TYPE.Remote)
                return _NAudioCaptures_A[tag].StopCapture_Remote();
            return 0;
        }

        /// <summary>
        /// stop recording for the second set
        /// </summary>
        /// <param name="recorder"></param>
        /// <param name="recordType"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public int Stop_B(Recorder recorder, EW.Enums.RECORD_TYPE recordType, int tag)
        {

            // The tag here is the plain index into set B, not the index plus 100 used as the
            // capture ID.
            if (_NAudioCaptures_B[tag].Capture == null) return 1;
            if (recordType == EW.Enums.RECORD_TYPE.Log)
                return _NAudioCaptures_B[tag].StopCapture_Log();
            if (recordType == EW.Enums.RECORD_TYPE.Remote)
                return _NAudioCaptures_B[tag].StopCapture_Remote();
            return 0;
        }

        /// <summary>
        /// shut down recorder
        /// </summary>
        public void ShutdownRecorder(int tag)
        {
            // A tag above 99 shuts down set B at tag - 100, as the captures' IDs run; any other tag
            // set A. Both record types are stopped before the capture is disposed.
            NAudioCapture capture = tag > 99 ? _NAudioCaptures_B[tag - 100] : _NAudioCaptures_A[tag];
            capture.StopCapture_Log();
            capture.StopCapture_Remote();
            capture.DisposeCapture();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// gets the devices default sound format
        /// </summary>
        /// <param name="recorder"></param>
        private void GetDefaultRecordingFormat(Recorder recorder)
        {
            // The capture exists only to read the device's default WaveFormat. The using block
            // disposes it before the method returns. For example, a 44100 Hz, 16-bit, 2-channel
            // PCM format stores index 0, rate 44100, bit depth 16 and 2 channels.
            using (var capture = new WasapiCapture(recorder.MMDevice))
            {
                // Only an IeeeFloat encoding gives index 1. Every other encoding is treated as PCM
                // by the callers.
                if (capture.WaveFormat.Encoding == WaveFormatEncoding.IeeeFloat)
                    recorder.intDeviceDefaultSampleTypeIndex = 1;
                else
                    recorder.intDeviceDefaultSampleTypeIndex = 0;

                recorder.intDeviceDefaultSampleRate = capture.WaveFormat.SampleRate;
                recorder.intDeviceDefaultBitDepth = capture.WaveFormat.BitsPerSample;
                recorder.intDeviceDefaultChannelCount = capture.WaveFormat.Channels;
            }
        }
        #endregion

        /// <summary>
        /// sets the volume of the device
        /// </summary>
        /// <param name="recorder"></param>
        /// <param name="level"></param>
        /// <param name="channel"></param>
        public void SetVolume(Recorder recorder, float level, int channel)
        {
            // Without a device, or with a level outside the 0 to 1 scalar range, the call returns
            // silently and changes nothing.
            if (recorder.MMDevice == null) return;
            if ((level > 1.0f) || (level < 0f)) return;
            try
            {
                // Channel 0 and channel 1 set the first and second endpoint channels, and channel
                // 2 sets the master level. Any value from 3 to 99, or a negative value, matches no
                // branch.
                if (channel == 0)
                    recorder.MMDevice.AudioEndpointVolume.Channels[0].VolumeLevelScalar = level;
                else
                    if (channel == 1)
                        recorder.MMDevice.AudioEndpointVolume.Channels[1].VolumeLevelScalar = level;
                    else
                        if (channel == 2)
                            recorder.MMDevice.AudioEndpointVolume.MasterVolumeLevelScalar = level;
                // A channel above 99 sets both of the first two endpoint channels. For example,
                // channel 105 writes the level to Channels[0] and Channels[1]. Because 0, 1 and 2
                // are not above 99, at most one branch runs per call.
                if (channel > 99)
                {
                    recorder.MMDevice.AudioEndpointVolume.Channels[0].VolumeLevelScalar = level;
                    recorder.MMDevice.AudioEndpointVolume.Channels[1].VolumeLevelScalar = level;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the endpoint volume calls are written to the console and not
                // rethrown, so callers cannot tell the level was not applied.
                Console.Write(ex.Message);
            }
        }

        /// <summary>
        /// changes parameter for monitor render device
        /// </summary>
        /// <param name="obj"></param>
        public void ChangeRenderDeviceParameters(ChangeRenderDeviceParametersMessage obj)
        {
            // Render on the old source is stopped, then render on the new source is stopped, and
            // only then is the new source started, so it is never started twice. For example, old
            // ID 3 and new ID 104 with State true stop A[3], stop B[4], then start B[4] on
            // MMDeviceIDString.
            try
            {
                //Handle monitor deactivate
                if (obj.MonitorMap_Old.SourceID > 99)
                {
                    _NAudioCaptures_B[obj.MonitorMap_Old.SourceID - 100].StopRender();
                }
                else
                {
                    _NAudioCaptures_A[obj.MonitorMap_Old.SourceID].StopRender();
                }

                //Handle monitor activate
                if (obj.MonitorMap_New.SourceID > 99)
                {
                    _NAudioCaptures_B[obj.MonitorMap_New.SourceID - 100].StopRender();
                }
                else
                {
                    _NAudioCaptures_A[obj.MonitorMap_New.SourceID].StopRender();
                }

                // If the new ID is above 99 but State is false, control falls to the else branch,
                // whose State test is also false. Nothing is started in that case. The empty catch
                // swallows any exception, so a failed step leaves the later steps undone with no
                // report.
                if (obj.MonitorMap_New.SourceID > 99 && obj.MonitorMap_New.State)
                {
                    _NAudioCaptures_B[obj.MonitorMap_New.SourceID - 100].StartRender(obj.MonitorMap_New.MMDeviceIDString);
                }
                else
                    if (obj.MonitorMap_New.State)
                    {
                        _NAudioCaptures_A[obj.MonitorMap_New.SourceID].StartRender(obj.MonitorMap_New.MMDeviceIDString);
                    }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// sets the volume of the monitor render device
        /// </summary>
        /// <param name="mmDeviceIDString"></param>
        /// <param name="value"></param>
        public void SetVolume_Render(string mmDeviceIDString, double value)
        {
            // A null device ID or a value outside 0 to 1 returns without change. The double is
            // narrowed to float for the master scalar.
            if (mmDeviceIDString == null) return;
            if ((value > 1.0) || (value < 0.0)) return;
            // There is no try here, unlike SetVolume, so an exception from the lookup or the
            // volume write reaches the caller.
            MMDevice mmDevice = monitorService.GetMMDeviceFromIDString(mmDeviceIDString);
            mmDevice.AudioEndpointVolume.MasterVolumeLevelScalar = (float)value;
        }

        public void SetRecordSizeBuffer()
        {
            // SetBufferSize is called on every capture in set A and then every capture in set B.
            // The size itself is decided inside NAudioCapture.
            foreach (var obj in this._NAudioCaptures_A)
            {
                obj.SetBufferSize();
            }

            foreach (var obj in this._NAudioCaptures_B)
            {
                obj.SetBufferSize();
            }
        }

    }
}
