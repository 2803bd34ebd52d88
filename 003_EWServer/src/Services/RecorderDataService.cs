/*
 * Creates one NAudio recorder per configured source, pairing each with the soundcard and left
 * source at the same index.
 */
using System.Collections.ObjectModel;
using EW_Server.Services_NAudio;
using Model;
using EW_Server.IOC;
using GalaSoft.MvvmLight.Ioc;

namespace EW_Server.Services
{
    public class RecorderDataService
    {
        public RecorderDataService()
        {

        }

        public ObservableCollection<Recorder> GetRecorders(ObservableCollection<Soundcard> selectedSoundcards, ObservableCollection<Source> sources, ObservableCollection<Source> sources_R)
        {
            ObservableCollection<Recorder> _collection = new ObservableCollection<Recorder>();
            IAppConfigService appConfigService = SimpleIoc.Default.GetInstance<IAppConfigService>();

            int numSources = appConfigService.GetNumberOfSources();

            // The count comes from app config, not from the collections. selectedSoundcards must
            // hold at least numSources items, while a null or short sources list falls back to a
            // new default Source.
            for (int i = 0; i < numSources; i++)
            {
                Recorder _recorder = new Recorder();
                Model.Soundcard sndcrd = selectedSoundcards[i];
                Model.Source source = new Source();
                Model.Source source_R = new Source();

                if (sources != null)
                {
                    if (sources.Count > i)
                        source = sources[i];
                }

                if (sources_R != null)
                {
                    if (sources_R.Count > i)
                        source_R = sources_R[i];                    
                }                
                // A new NAudio service is made for each source. Each recorder is added at index i,
                // which MeterService.GetLevels relies on when it reads recorders by meter index.
                NAudioGetRecorderService getRecorderService = new NAudioGetRecorderService();
                _recorder = getRecorderService.GetRecorder(sndcrd, source);
                _collection.Add(_recorder);
            }

            return _collection;
        }
    }
}
