using System;
using System.Linq;
using System.Text;

using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using EW_Server.Messages.RecordMessages;
using static EW.Enums;
using System.Collections.ObjectModel;
using Model;
using EW_Server.Services.SourceServices;
using EW_Server.IOC;
using GalaSoft.MvvmLight.Ioc;

namespace EW_Server.Pipes
{
    /// <summary>
    /// Synchronous pipe server that runs on a background task. Each request is handled on the
    /// scheduler captured at construction, and the read loop waits for that handling before it
    /// reads again.
    /// </summary>
    public class NPServerSyn
    {
        private NamedPipeServerStream namedPipeServer;
        private Task reportProgressTask;

        int Command = 0;
        int bytesToRead = 0;
        byte[] buffer = new byte[8];
        /// <summary>
        /// FromCurrentSynchronizationContext throws when the constructing thread has no
        /// synchronization context, so this object must be created on the UI thread.
        /// </summary>
        private TaskScheduler taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

        private string PipeName = "";


        public void StartServer(string pipeName)
        {
            PipeName = pipeName;

            // The blocking wait and the reads run off the calling thread. Only the handlers are
            // marshalled back.
            Task.Factory.StartNew(() => StartServer());
        }

        private void StartServer()
        {
            bool connected = false;
            try
            {
                // This constructor creates a two-way pipe, which lets replies be written on the
                // same stream.
                namedPipeServer = new NamedPipeServerStream(PipeName);

                namedPipeServer.WaitForConnection();
                connected = true;

                //MAKE CONNECTED
                reportProgressTask = Task.Factory.StartNew(() =>
                {
                    // DO STUFF HERE
                    Console.WriteLine("ew-pipe - Connected");

                }, CancellationToken.None, TaskCreationOptions.None, taskScheduler);
                // Waiting keeps reading and handling strictly alternating, so Command, bytesToRead
                // and buffer are not overwritten while a handler still uses them.
                reportProgressTask.Wait();

                //IF CONNECTED CHECK THE STATUS
                while (namedPipeServer.IsConnected)
                {
                    //READ THE DATA FROM THE PIPE
                    Command = namedPipeServer.ReadByte();

                    Console.WriteLine("COMMAND " + Command.ToString());

                    bytesToRead = namedPipeServer.ReadByte();

                    Console.WriteLine("BYTES TO READ " + bytesToRead.ToString());

                    buffer = new byte[bytesToRead];

                    namedPipeServer.Read(buffer, 0, bytesToRead);

                    //IF THE CONDITIONS MATCH, DO STUFF IN THE UI THREAD
                    reportProgressTask = Task.Factory.StartNew(() =>
                    {
                        // DO STUFF HERE

                        if (Command == 1 && bytesToRead == 2)
                        {
                            // DISPLAY THE PIPE MESSAGE
                            foreach (int b in buffer)
                            {
                                Console.WriteLine(b.ToString());
                            }

                            // The reply is always the full 256-byte packet.
                            byte[] output = SendCommand_AllAvailableSourceDetailsRequest(buffer);

                            //WRITE BACK THE OUTPUT IF REQUESTED
                            if (namedPipeServer.IsConnected)
                                namedPipeServer.Write(output, 0, output.Length);
                        }
                        else if (Command == 2 && bytesToRead == 10) // PACKET SOURCE DETAILS
                        {
                            // DISPLAY THE PIPE MESSAGE
                            foreach (int b in buffer)
                            {
                                Console.WriteLine(b.ToString());
                            }

                            SendCommand_SourceDetailsRequest(buffer);
                            // The acknowledgement is the first payload byte plus 10, kept to one
                            // byte. For example, 5 gives 15 and 250 gives 4.
                            if (namedPipeServer.IsConnected)
                                namedPipeServer.WriteByte((byte)(buffer[0] + 10));
                        }
                        else if (Command == 16 && bytesToRead == 4) // RECORD STATE CHANGED
                        {
                            //DISPLAY THE PIPE MESSAGE
                            foreach (int b in buffer)
                            {
                                Console.WriteLine(b.ToString());
                            }

                            //IF THE CHANNEL CHANGE IS FROM THE SERVICE, SEND THE CHANGE TO ALL SECONDARY WINDOWS
                            SendCommand_RecordStatusChanged(buffer);
                            if (namedPipeServer.IsConnected)
                                namedPipeServer.WriteByte((byte)(buffer[0] + 10));
                        }

                    }, CancellationToken.None, TaskCreationOptions.None, taskScheduler);
                    reportProgressTask.Wait();
                }
            }
            catch (Exception)
            {
            }
            // The client's disconnect (ReadByte gives -1, which fails the buffer's allocation) or a
            // failed read ends the connection: the pipe is closed and the next client awaited. A
            // pipe that could not be created or connected is not tried again.
            if (connected)
            {
                ClosePipe();
                StartServer(PipeName);
            }
        }

        private void ClosePipe()
        {
            try
            {
                if (namedPipeServer == null) return;
                if (namedPipeServer.IsConnected)
                    namedPipeServer.Flush();
            }
            catch (Exception e) { }

            namedPipeServer.Close();
            namedPipeServer.Dispose();
        }

        /// <summary>
        /// Payload byte 0 is the first constructor argument, byte 1 the RECORD_TYPE and byte 2 the
        /// RECORD_ACTION. Byte 3 is not read. The mono and channel modes are fixed.
        /// </summary>
        private void SendCommand_RecordStatusChanged(byte[] buffer)
        {
            Console.WriteLine("SENDSENDSENDSENDSEND");

            //SEND MESSAGE TO RECORD CONTROLS
            RecordStateChangedMessage m = new RecordStateChangedMessage(buffer[0], (RECORD_TYPE)buffer[1], DUAL_MONO_MODE.DUAL_MONO_NONE, CHANNEL_MODE.STEREO, (RECORD_ACTION)buffer[2], true);
            Messenger.Default.Send<RecordStateChangedMessage>(m);
        }

        private void SendCommand_SourceDetailsRequest(byte[] buffer)
        {
            Console.WriteLine("GET SOURCE DETAILS - " + buffer[0].ToString() + " - " + buffer[1].ToString());
        }

        /// <summary>
        /// The packet is 101 and 0, then for each source its ID byte, its UTF-8 name length and the
        /// name, then 254 and 255. Unused bytes stay zero. For example, source 3 named "A" gives
        /// 101 0 3 1 65 254 255 followed by zeros. The listing stops at the first source whose
        /// entry would not fit in the 256 bytes with the four framing bytes.
        /// </summary>
        private byte[] SendCommand_AllAvailableSourceDetailsRequest(byte[] buffer)
        {
            Console.WriteLine("GET ALL AVAILABLE SOURCE DETAILS - " + buffer[0].ToString() + " - " + buffer[1].ToString());

            SourceService service = new SourceService();
            ObservableCollection<Source> sources = new ObservableCollection<Source>();
            sources = service.GetAllActiveSources();

            byte[] packet = new byte[256];
            //ADD PACKET ID AND ACK
            byte packetID = 101;
            byte ACK = 0;
            packet[0] = packetID;
            packet[1] = ACK;

            int next = 2;
            foreach (Source source in sources)
            {
                if (next + 2 + UTF8Encoding.UTF8.GetByteCount(source.SourceName) > packet.Length - 2)
                    break;

                //ADD SOURCE ID
                packet[next] = (byte)source.SourceID;
                next++;

                // GET SOURCE NAMES
                byte[] bytes = UTF8Encoding.UTF8.GetBytes(source.SourceName);

                //ADD LENGTH OF SOURCE NAMES
                packet[next] = (byte)bytes.Length;
                next++;

                //ADD SOURCE NAMES
                foreach (byte b in bytes)
                {
                    packet[next] = b;
                    next++;
                }
            }

            //ADD CHECKSUM AND END OF PACKET
            byte checkSum = 254;
            byte endOfPACKET = 255;
            packet[next] = checkSum;
            next++;
            packet[next] = endOfPACKET;

            return packet;
        }
    }
}
