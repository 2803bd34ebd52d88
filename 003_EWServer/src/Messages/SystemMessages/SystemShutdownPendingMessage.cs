/*
 * Wraps a single flag telling whether a shutdown is pending; only the constructor sets it.
 */
namespace EW_Server.Messages.SystemMessages
{
     class SystemShutdownPendingMessage
    {
        public SystemShutdownPendingMessage(bool shutdownPending)
        {
            this.ShutdownPending = shutdownPending;
        }

        public bool ShutdownPending { get; private set; }
    }
}
