/*
 * Builds one fader per source and seeds each with two volume levels, channels 0 and 1, read from
 * the matching recorder's audio endpoint.
 */
using System;
using Model;
using System.Collections.ObjectModel;

namespace EW_Server.Services.FaderServices
{
    public class FaderService
    {
        public FaderService() 
        {
        
        }

        public ObservableCollection<Fader> GetFaders(ObservableCollection<Recorder> recorders, int numSources)
        {
            ObservableCollection<Fader> faders = new ObservableCollection<Fader>();

            // Recorders are taken by position, so the collection must hold at least numSources
            // entries or the indexer throws; with numSources of zero the result is empty.
            for (int i = 0; i < numSources; i++)
            {
                Fader fader = new Fader();
                fader.Volume_Line_In = GetVolume_LineIn(recorders[i]);
                fader.LargeChange = 0.1;
                faders.Add(fader);
            }

            return faders;
        }

        private double[] GetVolume_LineIn(Recorder recorder)
        {
            double[] vol = new double[2];
            // With no device both levels stay 0. If either channel read throws, the exception is
            // caught and both levels also stay 0, because vol is replaced only after both reads
            // succeed.
            if (recorder.MMDevice == null) return vol;

            //GET THE LINE INPUT FOR THIS SOURCE CARD
            try
            {
                float value = recorder.MMDevice.AudioEndpointVolume.Channels[0].VolumeLevelScalar;
                float value_2 = recorder.MMDevice.AudioEndpointVolume.Channels[1].VolumeLevelScalar;
                vol = new double[2] { value, value_2};
            }
            catch (Exception e)
            {
                Console.Write("Exception - " + e.Message);
                return vol;
            }

            return vol;
        }
    }
}
