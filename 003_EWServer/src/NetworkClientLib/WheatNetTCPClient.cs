using GalaSoft.MvvmLight.Messaging;
using Model;
using NetworkClientLib.Messages;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace NetworkClientLib
{
    /// <summary>
    /// TCP client of one WheatNet-IP device, at the IP and port of its GPIO settings. Each text it
    /// reads, such as "&lt;SLIOEVENT:4|LVL:1&gt;", is sent on as a NetworkClientReceivedMessage, and
    /// each NetworkClientSendMessage for this device is written to it. A refused or lost connection
    /// is tried again every 5 s until Shutdown. The remote events are not needed for this: every
    /// message is passed on, and NetworkClientReceivedMessageService matches them to the events.
    /// </summary>
    public class WheatNetTCPClient
    {
        private GPIO GPIODevice;
        private TcpClient tcpClient;
        private ManualResetEvent shutdownEvent = new ManualResetEvent(false);

        public void StartClient(GPIO gpio, List<RemoteEvent> remoteEvents)
        {
            GPIODevice = gpio;
            Messenger.Default.Register<NetworkClientSendMessage>(this, OnNetworkClientSendMessage);

            Thread thread = new Thread(ReadDevice);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Shutdown()
        {
            Messenger.Default.Unregister(this);
            shutdownEvent.Set();
            // Closing the client ends a read that is waiting.
            TcpClient client = tcpClient;
            if (client != null) client.Close();
        }

        private void ReadDevice()
        {
            byte[] buffer = new byte[4096];
            int read;

            do
            {
                TcpClient client = new TcpClient();
                tcpClient = client;
                try
                {
                    client.Connect(GPIODevice.IP, GPIODevice.Port);
                    NetworkStream stream = client.GetStream();
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                        PassOn(Encoding.UTF8.GetString(buffer, 0, read));
                }
                catch (Exception) { }
                client.Close();
            }
            while (!shutdownEvent.WaitOne(5000));
        }

        /// <summary>
        /// A text that a receiver cannot read does not end the connection.
        /// </summary>
        private void PassOn(string message)
        {
            try
            {
                Messenger.Default.Send(new NetworkClientReceivedMessage(message, GPIODevice));
            }
            catch (Exception) { }
        }

        private void OnNetworkClientSendMessage(NetworkClientSendMessage msg)
        {
            if (msg.GPIODevice.ID != GPIODevice.ID) return;

            try
            {
                byte[] data = Encoding.UTF8.GetBytes(msg.Message);
                tcpClient.GetStream().Write(data, 0, data.Length);
            }
            catch (Exception) { }
        }
    }
}
