/*
 * Finds which selected capture soundcards are missing from the devices currently available. It
 * fetches the available capture devices once, then walks the selected cards by index alongside the
 * left and right source lists. It skips sources that cannot be used and matches cards by
 * id_MMDevice. Each card with no match is reported as a pair of its index and its device name.
 */
using EW;
using EW_Server.Services.SoundcardServices;
using Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace EW_Server.Services.SoundcardServices
{
    /// <summary>
    /// Checks to verify the soundcards selected for Soundcard-Type sources
    /// are currently available.
    /// </summary>
    public class VerifySoundcardsSelectedService
    {

        public VerifySoundcardsSelectedService()
        {

        }

        public List<Tuple<int, string>> VerifySoundcards(ObservableCollection<Source> _sources, 
            ObservableCollection<Source> _sources_Right, ObservableCollection<Soundcard> soundcardsSelected )
        {
            List<Tuple<int, string>> soundcardsMissingList = new List<Tuple<int, string>>();

            SoundcardsAvailableDataService scads = new SoundcardsAvailableDataService();
            // Fetching the list also sends the completion message from
            // SoundcardsAvailableDataService, and the list starts with the "None" entry, so a
            // selection with that entry's id counts as found.
            ObservableCollection<Soundcard> soundcardsAvailble = scads.GetAvailableSoundcards( NAudio.CoreAudioApi.DataFlow.Capture);

            // Verify the soundcard selected for each source is available
            bool soundcardFound = false;
            // Index s ties a selected card to the left and right sources at the same position, so
            // the loop ends at the shortest of the three lists; with 4 selected cards and 3 left
            // sources, only indexes 0 to 2 are checked.
            for (int s = 0; s < soundcardsSelected.Count; s++)
            {
                if (_sources.Count <= s)
                    break;

                if (_sources_Right.Count <= s)
                    break;

                // A source with no dual-mono mode is skipped when it doesn't exist; a left
                // dual-mono source is skipped only when neither it nor its right partner exists.
                if ( (_sources[s].DualMonoMode == Enums.DUAL_MONO_MODE.DUAL_MONO_NONE)  &&  (!_sources[s].SourceExists) )
                {
                    // this is an invalide source entry and cannot be used.
                    continue;
                }

                if ((_sources[s].DualMonoMode == Enums.DUAL_MONO_MODE.DUAL_MONO_LEFT) && (!_sources[s].SourceExists && !_sources_Right[s].SourceExists))
                {
                    // neither are valid sources
                    continue;
                }

                
                // Reset for each source so that a match found for an earlier card doesn't carry
                // over.
                soundcardFound = false;
                foreach (Soundcard cardAvailable in soundcardsAvailble)
                {
                    if (soundcardsSelected[s].id_MMDevice == cardAvailable.id_MMDevice)
                    {
                        soundcardFound = true;
                        break;
                    }
                }

                if (!soundcardFound)
                {   
                    // For example, an unmatched third selected card gives the entry (2, its device
                    // name).
                    Tuple<int, string> entry = new Tuple<int, string> ( s, soundcardsSelected[s].name_MMDevice);
                    soundcardsMissingList.Add( entry );
                }

            }

            return soundcardsMissingList;
        }
    }
}
