using Model;

namespace NetworkClientLib.Messages
{
    /// <summary>
    /// One text read from a network GPIO device, with the device it came from.
    /// </summary>
    public class NetworkClientReceivedMessage
    {
        public NetworkClientReceivedMessage(string message, GPIO gpioDevice)
        {
            Message = message;
            GPIODevice = gpioDevice;
        }

        public string Message { get; private set; }

        public GPIO GPIODevice { get; private set; }
    }
}
