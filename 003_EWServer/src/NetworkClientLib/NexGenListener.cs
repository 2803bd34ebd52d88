/*
 * Accepts TCP connections on one GPIO device's port and sends each received text through the MVVM
 * Light messenger as a NetworkClientReceivedMessage carrying that device. StartListener starts one
 * background accept thread, and each accepted client gets its own background thread that reads up
 * to 4096 bytes at a time until the peer closes. Shutdown needs StartListener to have run first;
 * it sets a flag the accept loop checks and stops the listener, so a waiting accept ends.
 */
using GalaSoft.MvvmLight.Messaging;
using Model;
using NetworkClientLib.Messages;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace NetworkClientLib
{
    /// <summary>
    /// Listens on the port of one NexGen device's GPIO settings for the messages NexGen sends and
    /// sends each text it reads on as a NetworkClientReceivedMessage.
    /// </summary>
    public class NexGenListener
    {
        private GPIO GPIODevice;
        private TcpListener listener;
        /// <summary>
        /// Volatile so the accept thread sees the flag that Shutdown sets.
        /// </summary>
        private volatile bool ShutdownPending = false;

        public void StartListener(GPIO gpio)
        {
            GPIODevice = gpio;
            listener = new TcpListener(IPAddress.Any, gpio.Port);
            try
            {
                listener.Start();
            }
            catch (Exception) { return; }

            // Reached only when the listener started; otherwise no accept thread runs.
            Thread thread = new Thread(Listen);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Shutdown()
        {
            ShutdownPending = true;
            listener.Stop();
        }

        private void Listen()
        {
            while (!ShutdownPending)
            {
                try
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Thread thread = new Thread(() => Receive(client));
                    thread.IsBackground = true;
                    thread.Start();
                }
                catch (Exception) { }
            }
        }

        private void Receive(TcpClient client)
        {
            byte[] buffer = new byte[4096];
            int read;

            try
            {
                NetworkStream stream = client.GetStream();
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    Messenger.Default.Send(new NetworkClientReceivedMessage(Encoding.UTF8.GetString(buffer, 0, read), GPIODevice));
            }
            catch (Exception) { }
            client.Close();
        }
    }
}
