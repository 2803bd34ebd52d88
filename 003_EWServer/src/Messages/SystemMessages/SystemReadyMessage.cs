/*
 * Reports startup state as a text message plus a ready flag; both are fixed once the constructor
 * has run.
 */
namespace EW_Server.Messages.SystemMessages
{
    public class SystemReadyMessage
    {
        public SystemReadyMessage(string startupMessage, bool systemReady)
        {
            this.StartupMessage = startupMessage;
            this.SystemReady = systemReady;
        }

        public string StartupMessage { get; private set; }
        public bool SystemReady { get; private set; }
    }
}
