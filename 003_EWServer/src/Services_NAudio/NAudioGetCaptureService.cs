/*
 * Creates one NAudioCapture per source counted by the configuration service and returns them as an
 * ObservableCollection.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using EW_Server.IOC;
using GalaSoft.MvvmLight.Ioc;
using NAudio.CoreAudioApi;
using EW_Server.Services_NAudio;
using System.Media;

namespace EW_Server.Services_NAudio
{
    public class NAudioGetCaptureService
    {
        public NAudioGetCaptureService()
        {
            
        }

        /// <summary>
        /// List positions match source indexes. A capture whose constructor throws is logged and
        /// replaced by null, so callers must check entries. No Capture device is assigned to these
        /// objects yet.
        /// </summary>
        public ObservableCollection<NAudioCapture> GetCaptures()
        {
            IAppConfigService _cfgServ = SimpleIoc.Default.GetInstance<IAppConfigService>();
            int numSources = _cfgServ.GetNumberOfSources();
            ObservableCollection<NAudioCapture> captures = new ObservableCollection<NAudioCapture>();


            for (int sourceIdx = 0; sourceIdx < numSources; ++sourceIdx)
            {
                try
                {
                    NAudioCapture capture = new NAudioCapture();
                    captures.Add(capture);
                }
                catch (Exception ex)
                {
                    Console.Write(ex.Message);
                    captures.Add(null);
                }

            }
            return captures; 
        }
    }
}
