/*
 * Wraps one boolean, fixed by the constructor, as a source-setup cancel message.
 */
namespace EW_Server.Messages
{
    class CancelSourceSetupMessage
    {
        public CancelSourceSetupMessage(bool cancelSetup)
        {
            this.CancelSetup = cancelSetup;
        }

        public bool CancelSetup { get; private set; }
    }
}
