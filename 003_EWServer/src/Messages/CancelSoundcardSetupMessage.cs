/*
 * Wraps one boolean, fixed by the constructor, as a soundcard-setup cancel message.
 */
namespace EW_Server.Messages
{
    class CancelSoundcardSetupMessage
    {
        public CancelSoundcardSetupMessage(bool cancelSetup)
        {
            this.CancelSetup = cancelSetup;
        }

        public bool CancelSetup { get; private set; }
    }
}
