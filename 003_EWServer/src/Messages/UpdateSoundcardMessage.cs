/*
 * Wraps the soundcard collection by reference; the property is named SoundcardForSources, without
 * the plural of its constructor argument.
 */
using Model;
using System.Collections.ObjectModel;

namespace EW_Server.Messages
{
    class UpdateSoundcardMessage
    {
        public UpdateSoundcardMessage(ObservableCollection<Soundcard> soundcardsForSources)
        {
            this.SoundcardForSources = soundcardsForSources;
        }

        public ObservableCollection<Soundcard> SoundcardForSources { get; private set; }
    }
}
