using Model;

namespace NetworkClientLib.Messages
{
    /// <summary>
    /// A command to write to a network GPIO device; the client of that device sends it.
    /// </summary>
    public class NetworkClientSendMessage
    {
        public NetworkClientSendMessage(string message, GPIO gpioDevice)
        {
            Message = message;
            GPIODevice = gpioDevice;
        }

        public string Message { get; private set; }

        public GPIO GPIODevice { get; private set; }
    }
}
