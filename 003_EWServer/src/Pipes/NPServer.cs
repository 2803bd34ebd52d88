using System;
using System.Linq;

using System.IO.Pipes;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using EW_Server.Messages.RecordMessages;
using static EW.Enums;

namespace EW_Server.Pipes
{
    /// <summary>
    /// Single-instance, inbound-only named pipe server that turns 8-byte messages into record state
    /// messages.
    /// </summary>
    class NPServer
    {
        private string _pipeName;

        public event DelegateMessage PipeMessage;


        public void StartServer(string PipeName)
        {
            try
            {
                _pipeName = PipeName;

                // The asynchronous option is what allows BeginWaitForConnection. An exception here
                // is caught and leaves no wait pending.
                NamedPipeServerStream pipeServer = new NamedPipeServerStream(PipeName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);    //heres where my named pipe for receiving events from the Serv is created

                // Wait for a client to connect
                pipeServer.BeginWaitForConnection(new AsyncCallback(WaitForConnectionCallBack), pipeServer);
            }
            catch (Exception)
            {
            }
        }

        private void WaitForConnectionCallBack(IAsyncResult iar)
        {
            try
            {
                // Get the named pipe server stream for the call back notification
                NamedPipeServerStream pipeServer = (NamedPipeServerStream)iar.AsyncState;

                // End waiting for the connection
                pipeServer.EndWaitForConnection(iar);

                // Each message is 8 bytes. Byte 0 equal to 16 marks a record state change. Bytes
                // 2, 3 and 4 supply the first constructor argument, the RECORD_TYPE and the
                // RECORD_ACTION.
                byte[] buffer = new byte[8];

                //IF CONNECTED CHECK THE STATUS
                while (pipeServer.IsConnected)
                {
                pipeServer.Read(buffer, 0, 8);

                // DISPLAY THE PIPE MESSAGE
                  for (int i = 0; i < 8; i++)
                  {
                      Console.WriteLine(buffer[i].ToString());
                  }

                if (buffer[0] == 16)
                {
                    //SEND MESSAGE TO RECORD CONTROLS
                    RecordStateChangedMessage m = new RecordStateChangedMessage(buffer[2], (RECORD_TYPE)buffer[3], DUAL_MONO_MODE.DUAL_MONO_NONE, CHANNEL_MODE.STEREO, (RECORD_ACTION)buffer[4], true);
                    // The messenger delivers on this callback thread, not on the UI thread.
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<RecordStateChangedMessage>(m);
                }

                // close the stream to let the client disconnect
                pipeServer.Close();
                // Closing after one read means each connection carries one message. A new server
                // is then created under the same name and waits again with this same callback.
                pipeServer = null;

                // Create a new named pipe server so we can restart the cycle of waiting for a connection
                pipeServer = new NamedPipeServerStream(_pipeName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                // pipeServer now refers to the new, unconnected instance, and that is what ends
                // the while loop.
                pipeServer.BeginWaitForConnection(new AsyncCallback(WaitForConnectionCallBack), pipeServer);
                }
            }
            catch (Exception)
            {
                // An early disconnect or a failed read closes this server and waits again, as after
                // a message.
                ((NamedPipeServerStream)iar.AsyncState).Close();
                StartServer(_pipeName);
            }
        }
    }
}
