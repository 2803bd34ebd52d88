/*
 * Runs a small SMTP server on the loopback interface so tests can check the recipients of the mail
 * they cause to be sent. The constructor starts the listener and an accept loop; each connection
 * is then served on its own task. That task reads the session line by line, collecting RCPT
 * addresses. On DATA it reads past the message body and adds the collected list to Mails, where a
 * test waits for it with a timeout.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace EW.Tests.Helpers
{
    /// <summary>
    /// A minimal SMTP server on 127.0.0.1, on a port of its own choosing, for the mail tests: it
    /// answers every command with 250 and keeps the recipients (RCPT TO) of each mail it receives.
    /// </summary>
    public sealed class SmtpListener : IDisposable
    {
        /// <summary>
        /// Port 0 lets the operating system pick a free port; Port reads the chosen one back once
        /// Start has run.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Each element holds the recipients of one mail. Being a BlockingCollection lets a test
        /// call TryTake with a timeout instead of polling.
        /// </summary>
        public readonly BlockingCollection<List<string>> Mails = new BlockingCollection<List<string>>();

        public SmtpListener()
        {
            listener.Start();
            Task.Run(Accept);
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        private async Task Accept()
        {
            while (true)
            {
                TcpClient client;
                // Dispose stops the listener, which makes the pending accept throw; returning here
                // ends the loop.
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                // Each connection gets its own task, so a client that stays open does not hold up
                // later accepts.
                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
                var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                var recipients = new List<string>();
                writer.WriteLine("220 localhost");
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    // Only the first four characters decide the command, so "rcpt TO:<a@b>" gives
                    // "RCPT"; lines shorter than four characters are compared whole.
                    string command = line.Length < 4 ? line : line.Substring(0, 4).ToUpperInvariant();
                    if (command == "RCPT")
                        recipients.Add(line.Substring(line.IndexOf('<') + 1).TrimEnd('>'));
                    if (command == "QUIT")
                    {
                        writer.WriteLine("221 bye");
                        return;
                    }
                    if (command == "DATA")
                    {
                        writer.WriteLine("354 end with .");
                        // The body is thrown away up to a line holding only "."; then the
                        // recipients gathered so far become one mail, and a new list starts for a
                        // further mail on the same connection.
                        while ((line = reader.ReadLine()) != null && line != ".") { }
                        Mails.Add(recipients);
                        recipients = new List<string>();
                    }
                    // After DATA, this 250 acknowledges the end of the message.
                    writer.WriteLine("250 ok");
                }
            }
        }

        public void Dispose() => listener.Stop();
    }
}
