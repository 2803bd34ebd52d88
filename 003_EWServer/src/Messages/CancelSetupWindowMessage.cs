/*
 * Wraps one boolean, fixed by the constructor, as a setup-window cancel message.
 */
namespace EW_Server.Messages
{
    class CancelSetupWindowMessage
    {
        public CancelSetupWindowMessage(bool cancelSetup)
        {
            this.CancelSetup = cancelSetup;
        }

        public bool CancelSetup { get; private set; }
    }
}
