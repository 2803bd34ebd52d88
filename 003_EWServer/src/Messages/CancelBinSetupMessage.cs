/*
 * Wraps one boolean, fixed by the constructor, as a bin-setup cancel message.
 */
namespace EW_Server.Messages
{
    class CancelBinSetupMessage
    {
        public CancelBinSetupMessage(bool cancelSetup)
        {
            this.CancelSetup = cancelSetup;
        }

        public bool CancelSetup { get; private set; }
    }
}
