/*
 * Wraps a single shutdown flag that only the constructor can set.
 */
namespace EW_Server.Messages.SystemMessages
{
    class SystemShutdownMessage
    {
        public SystemShutdownMessage(bool shutdown)
        {
            this.Shutdown = shutdown;
        }

        public bool Shutdown { get; private set; }
    }
}
