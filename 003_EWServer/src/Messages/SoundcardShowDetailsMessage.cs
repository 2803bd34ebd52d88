/*
 * Wraps one soundcard reference, set by the constructor, for a request to show its details.
 */
using Model;

namespace EW_Server.Messages
{
    class SoundcardShowDetailsMessage
    {
        public SoundcardShowDetailsMessage(Soundcard selectedSoundcard)
        {
            this.SelectedSoundcard = selectedSoundcard;
        }

        public Soundcard SelectedSoundcard { get; private set; }
    }
}
