/*
 * Builds WASAPI output players in shared mode with 100 ms latency and event sync off. GetRenders
 * makes numOutputs players on the default device; GetRender makes one for a given device. None is
 * initialised, so the caller must call Init with a source and then Play.
 */
using NAudio.CoreAudioApi;
using NAudio.Wave;
using System.Collections.Generic;

namespace EW_Server.Services_NAudio
{
    class NAudioGetRenderService
    {
        /// <summary>
        /// Sets how many players GetRenders returns: two.
        /// </summary>
        private int numOutputs = 2;
        public NAudioGetRenderService()
        {
        }

        public List<WasapiOut> GetRenders()
        {
            List<WasapiOut> NewRenderlist = new List<WasapiOut>();

            for (int i = 0; i < numOutputs; i++)
            {
                WasapiOut NewRender = new WasapiOut();

                //set properties in EDIT.
                AudioClientShareMode shareMode = AudioClientShareMode.Shared;
                int latency = 100;
                bool useEventSync = false;
                // No device is passed, so this player uses the default render device.
                NewRender = new WasapiOut(shareMode, useEventSync, latency);

                NewRenderlist.Add(NewRender);
            }
            return NewRenderlist;
        }


        public WasapiOut GetRender(MMDevice device)
        {
            WasapiOut NewRender = new WasapiOut();

            //set properties in EDIT.
            AudioClientShareMode shareMode = AudioClientShareMode.Shared;
            int latency = 100;
            bool useEventSync = false;
            // Same settings as GetRenders, bound to the given device.
            NewRender = new WasapiOut(device, shareMode, useEventSync, latency);

            return NewRender;
        }
    }
}
