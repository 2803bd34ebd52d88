/*
 * Keeps messaging settings as files packed by hand with BinaryWriter in the same server folder the
 * GPIO XML files use: one SMTP configuration record, a list of message recipients and a list of
 * message items. SaveSMTPSettings and SaveMessageRecipients write to memory, then to a .new file,
 * then move that over the saved file. Each Get method reads fields back in exactly the order they
 * were written, so a writer and its reader must change together. Adding, editing and deleting a
 * recipient each read the whole list, change it and save it again. Message items come from their
 * file when it exists, otherwise from a generated default list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using static EW.Enums;
using static EW.Errors;
using Model;

namespace DAL
{
    /// <summary>
    /// Has no fields. Every method rebuilds its file path from Environment.
    /// </summary>
    public class MessagingRepository : IMessagingRepository
    {
        #region Constructor

        public MessagingRepository()
        {
            
        }

        #endregion

        #region Methods

        /// <summary>
        /// Assumes the server folder already exists. Nothing here creates it. A failure is written
        /// to the console and returned as IO_SAVE_FILE_ERROR, and the saved file stays as it was.
        /// </summary>
        public ERROR SaveSMTPSettings(SMTPConfig smtpConfig)
        {
            string commonStoreFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // SMTPConfig.dat holds a single record with no header.
            string dataFileName = commonStoreFolder + @"\EchoWave\Latitude\Server\" + @"SMTPConfig.dat";

            try
            {
                // Written in memory and then to a new file that replaces the saved one only when
                // complete, so a failed write leaves the saved file as it was.
                MemoryStream fs = new MemoryStream();
                BinaryWriter bwriter = new BinaryWriter(fs);


                // This field order is the file format: bool, string, Port, then four strings.
                // GetSMTPSettings reads Port with ReadInt32, so it must stay a 4-byte int.
                bwriter.Write(smtpConfig.EnableSSL);
                // Strings are written length-prefixed, so a null value throws and the catch below
                // reports it before any file is touched.
                bwriter.Write(smtpConfig.Password);
                bwriter.Write(smtpConfig.Port);
                bwriter.Write(smtpConfig.Sender);
                bwriter.Write(smtpConfig.SMTPServerName);
                bwriter.Write(smtpConfig.TestRecipient);
                bwriter.Write(smtpConfig.Username); 
                // Runs only after every field has been written to the buffer, so the .new file
                // never holds a partial record.
                File.WriteAllBytes(dataFileName + ".new", fs.ToArray());

                if (File.Exists(dataFileName))
                {
                    try
                    {
                        // If the delete fails, the move below fails too and the save reports it.
                        File.Delete(dataFileName);
                    }
                    catch (Exception exc)
                    {
                        Console.Write(exc.Message);
                    }
                }
                File.Move(dataFileName + ".new", dataFileName);

                // Closing the writer closes the memory stream.
                bwriter.Close();
            }
        
            catch (Exception exc)
            {
                Console.Write("Exception - " + exc.Message);
                return ERROR.IO_SAVE_FILE_ERROR;
            }
            return ERROR.NO_ERROR;
        }

        /// <summary>
        /// Returns a default SMTPConfig when the file is missing. If the file ends early or is
        /// corrupt, the catch keeps the fields read so far and leaves the rest at their defaults.
        /// Example: a file holding only EnableSSL and the first string gives those two values and
        /// defaults for Port and the later strings.
        /// </summary>
        public SMTPConfig GetSMTPSettings()
        {
            SMTPConfig smtpSettings = new SMTPConfig();

            string commonStoreFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string dataFileName = commonStoreFolder + @"\EchoWave\Latitude\Server\" + @"SMTPConfig.dat";

            FileStream fs;
            BinaryReader breader;

            if (!File.Exists(dataFileName))
                return smtpSettings;

            fs = new FileStream(dataFileName, FileMode.Open, FileAccess.Read);
            breader = new BinaryReader(fs);

            breader.BaseStream.Position = 0;

            try
            {
                smtpSettings.EnableSSL = breader.ReadBoolean();
                smtpSettings.Password = breader.ReadString();
                smtpSettings.Port = breader.ReadInt32();
                smtpSettings.Sender = breader.ReadString();
                smtpSettings.SMTPServerName = breader.ReadString();
                smtpSettings.TestRecipient = breader.ReadString();
                smtpSettings.Username = breader.ReadString();
            }
            catch (Exception exc)
            {
                Console.Write(exc.Message);
            }

            // Closing the BinaryReader also closes the FileStream under it.
            breader.Close();

            return smtpSettings;
        }

        /// <summary>
        /// Checks the folder first, then the file, and returns false when either is absent. The
        /// contents are not looked at, so an empty or truncated file still counts as present.
        /// </summary>
        public bool SMTPConfigFileExists()
        {
            string commonStoreFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            if (!Directory.Exists(commonStoreFolder + @"\EchoWave\Latitude\Server"))
                return false;

            string dataFileName = commonStoreFolder + @"\EchoWave\Latitude\Server\" + @"SMTPConfig.dat";

            return File.Exists(dataFileName);
        }

        /// <summary>
        /// Each record holds fixed fields, then a count, then that many source IDs. Reading depends
        /// on this exact layout, because the file has no record separators. A failure returns
        /// IO_SAVE_FILE_ERROR and leaves the saved file as it was.
        /// </summary>
        public ERROR SaveMessageRecipients(ObservableCollection<MessageRecipient> messageRecipients)
        {
            string commonStoreFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Records are written one after another with no header or total count. The reader
            // finds the end only by reaching the stream length.
            string dataFileName = commonStoreFolder + @"\EchoWave\Latitude\Server\" + @"MessageRecipients.dat";

            try
            {
                // Written in memory and then to a new file that replaces the saved one only when
                // complete, so a failed write leaves the saved file as it was.
                MemoryStream fs = new MemoryStream();
                BinaryWriter bwriter = new BinaryWriter(fs);

                foreach (MessageRecipient recipient in messageRecipients)
                {
                    // The overload is chosen by the property's type, and the reader uses
                    // ReadInt64, so ID must stay a long. Likewise the next four values must stay
                    // strings and the five NotifyOn values bools.
                    bwriter.Write(recipient.ID);
                    bwriter.Write(recipient.EmailAddress);
                    bwriter.Write(recipient.MessagingNumber);
                    bwriter.Write(recipient.MessagingPreference);
                    bwriter.Write(recipient.MessagingProvider);
                    bwriter.Write(recipient.NotifyOn_DiskMessages_Alarm);
                    bwriter.Write(recipient.NotifyOn_DiskMessages_Warning);
                    bwriter.Write(recipient.NotifyOn_SecurityMessages);
                    bwriter.Write(recipient.NotifyOn_SystemMessages_Alarm);
                    bwriter.Write(recipient.NotifyOn_SystemMessages_Warning);
                    bwriter.Write(recipient.RecipientName);
                    // The count before the IDs tells the reader how many Int32 values belong to
                    // this record. Example: SourceIDs {3, 7} writes 2, 3, 7, which is 12 bytes.
                    bwriter.Write(recipient.SourceIDs.Count);
                    foreach (int sourceID in recipient.SourceIDs)
                        bwriter.Write(sourceID);
                }
                // Written only after every recipient has been buffered, so an exception midway
                // leaves both the .new file and the saved file unwritten.
                File.WriteAllBytes(dataFileName + ".new", fs.ToArray());

                if (File.Exists(dataFileName))
                {
                    try
                    {
                        File.Delete(dataFileName);
                    }
                    catch (Exception exc)
                    {
                        Console.Write(exc.Message);
                    }
                }
                File.Move(dataFileName + ".new", dataFileName);

                bwriter.Close();
            }
            catch (Exception exc)
            {
                Console.Write("Exception - " + exc.Message);
                return ERROR.IO_SAVE_FILE_ERROR;
            }
            return ERROR.NO_ERROR;
        }

        /// <summary>
        /// Reads records until the stream position reaches its length. A truncated last record
        /// throws inside the loop. Recipients added before it are kept, and the partial one is
        /// dropped because it is added only after all its source IDs are read.
        /// </summary>
        public ObservableCollection<MessageRecipient> GetMessageRecipients()
        {
            ObservableCollection<MessageRecipient> messageRecipients = new ObservableCollection<MessageRecipient>();

            string commonStoreFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string dataFileName = commonStoreFolder + @"\EchoWave\Latitude\Server\" + @"MessageRecipients.dat";

            FileStream fs;
            BinaryReader breader;

            if (!File.Exists(dataFileName))
                return messageRecipients;

            fs = new FileStream(dataFileName, FileMode.Open, FileAccess.Read);
            breader = new BinaryReader(fs);

            breader.BaseStream.Position = 0;

            

            try
            {
                while (breader.BaseStream.Position < breader.BaseStream.Length)
                {
                    MessageRecipient recipient = new MessageRecipient
                    {
                        ID = breader.ReadInt64(),
                        EmailAddress = breader.ReadString(),
                        MessagingNumber = breader.ReadString(),
                        MessagingPreference = breader.ReadString(),
                        MessagingProvider = breader.ReadString(),
                        NotifyOn_DiskMessages_Alarm = breader.ReadBoolean(),
                        NotifyOn_DiskMessages_Warning = breader.ReadBoolean(),
                        NotifyOn_SecurityMessages = breader.ReadBoolean(),
                        NotifyOn_SystemMessages_Alarm = breader.ReadBoolean(),
                        NotifyOn_SystemMessages_Warning = breader.ReadBoolean(),
                        RecipientName = breader.ReadString()
                    };
                    // Read from the file. It decides how many following Int32 values belong to
                    // this recipient before the next record starts.
                    int howMany = breader.ReadInt32();
                    for (int i = 0; i < howMany; i++)
                    {
                        int sourceID = breader.ReadInt32();
                        recipient.SourceIDs.Add(sourceID);
                    }
                    messageRecipients.Add(recipient);
                }
            }
            catch (Exception exc)
            {
                Console.Write(exc.Message);
            }

            breader.Close();


            return messageRecipients;
        }

        /// <summary>
        /// Does nothing when a recipient with the same ID is already stored, so this path keeps IDs
        /// unique. Otherwise it appends and rewrites the whole file.
        /// </summary>
        public void AddMessageRecipient(MessageRecipient messageRecipient)
        {
            ObservableCollection<MessageRecipient> messageRecipients = GetMessageRecipients();

            foreach (MessageRecipient mr in messageRecipients)
            {
                if (mr.ID == messageRecipient.ID)
                    return;
            }

            messageRecipients.Add(messageRecipient);

            SaveMessageRecipients(messageRecipients);
        }

        /// <summary>
        /// Removes the first recipient with a matching ID. The break right after Remove stops the
        /// foreach from going on over a changed collection, which would throw. The file is
        /// rewritten even when no ID matched.
        /// </summary>
        public void DeleteMessageRecipient(MessageRecipient messageRecipient)
        {
            ObservableCollection<MessageRecipient> messageRecipients = GetMessageRecipients();

            foreach (MessageRecipient mr in messageRecipients)
            {
                if (mr.ID == messageRecipient.ID)
                {
                    messageRecipients.Remove(mr);
                    break;
                }
            }

            SaveMessageRecipients(messageRecipients);
        }

        /// <summary>
        /// Copies every field except ID onto the stored recipient with the same ID, then rewrites
        /// the file. If no ID matches, the unchanged list is written back.
        /// </summary>
        public void EditMessageRecipient(MessageRecipient messageRecipient)
        {
            ObservableCollection<MessageRecipient> messageRecipients = GetMessageRecipients();

            foreach (MessageRecipient mr in messageRecipients)
            {
                if (mr.ID == messageRecipient.ID)
                {
                    mr.EmailAddress = messageRecipient.EmailAddress;
                    mr.MessagingNumber = messageRecipient.MessagingNumber;
                    mr.MessagingPreference = messageRecipient.MessagingPreference;
                    mr.MessagingProvider = messageRecipient.MessagingProvider;
                    mr.NotifyOn_DiskMessages_Alarm = messageRecipient.NotifyOn_DiskMessages_Alarm;
                    mr.NotifyOn_DiskMessages_Warning = messageRecipient.NotifyOn_DiskMessages_Warning;
                    mr.NotifyOn_SecurityMessages = messageRecipient.NotifyOn_SecurityMessages;
                    mr.NotifyOn_SystemMessages_Alarm = messageRecipient.NotifyOn_SystemMessages_Alarm;
                    mr.NotifyOn_SystemMessages_Warning = messageRecipient.NotifyOn_SystemMessages_Warning;
                    mr.RecipientName = messageRecipient.RecipientName;
                    mr.SourceIDs = messageRecipient.SourceIDs;
                    break;
                }
            }

            SaveMessageRecipients(messageRecipients);
        }

        public void SaveMessagingItems(ObservableCollection<MessageItem> messageItems)
        {

        }

        /// <summary>
        /// When the file is missing, the generated defaults are returned but not written, so they
        /// are generated again on every call until something creates the file. A truncated or
        /// corrupt file keeps the items read before the failure.
        /// </summary>
        public ObservableCollection<MessageItem> GetMessageItems()
        {
            ObservableCollection<MessageItem> messageItems = new ObservableCollection<MessageItem>();

            string commonStoreFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string dataFileName = commonStoreFolder + @"\EchoWave\Latitude\Server\" + @"MessageItems.dat";

            FileStream fs;
            BinaryReader breader;

            if (!File.Exists(dataFileName))
            {
                messageItems = CreateMessageItems();
                return messageItems;
            }
                

            fs = new FileStream(dataFileName, FileMode.Open, FileAccess.Read);
            breader = new BinaryReader(fs);

            breader.BaseStream.Position = 0;



            try
            {
                while (breader.BaseStream.Position < breader.BaseStream.Length)
                {
                    // Record layout: Int32 ID, then Message and MessageName, then an Int32 cast to
                    // MESSAGING_TYPE, then Sender and Subject. The cast does not check its value,
                    // so any stored int becomes a MESSAGING_TYPE even if it matches no member.
                    MessageItem messageItem = new MessageItem
                    {
                        ID = breader.ReadInt32(),
                        Message = breader.ReadString(),
                        MessageName = breader.ReadString(),
                        MessageType = (MESSAGING_TYPE)breader.ReadInt32(),
                        Sender = breader.ReadString(),
                        Subject = breader.ReadString(),
                    };

                    messageItems.Add(messageItem);
                }
            }
            catch (Exception exc)
            {
                Console.Write(exc.Message);
            }

            // Also closes the FileStream under the reader.
            breader.Close();
            return messageItems;
        }

        /// <summary>
        /// Builds 24 defaults with IDs 0 to 23 in this order: eight silence items with SourceID 0
        /// to 7, eight "Right" silence items with SourceID 100 to 107, then four 90% and four 95%
        /// bin items, all with SourceID -1. One id counter runs across all four loops, so IDs are
        /// unique and follow list order. MessageType is left at its default.
        /// </summary>
        private ObservableCollection<MessageItem> CreateMessageItems()
        {
            ObservableCollection<MessageItem> messageItems = new ObservableCollection<MessageItem>();

            MessageItem mi = new MessageItem();
            int id = 0;
            string sender = "CalneVel Latitude Server";

            for (int i = 0; i < 8; i++)
            {
                mi = new MessageItem();
                mi.ID = id;
                // The text uses i + 1, so the numbers shown start at 1 while SourceID starts at 0.
                // Example: i = 2 gives "source 3" with SourceID 2.
                mi.Message = "Silence detected on source " + (i + 1).ToString();
                mi.MessageName = "Silence Detected On Source " + (i + 1).ToString();
                mi.Sender = sender;
                mi.SourceID = i;
                mi.Subject = "Silence Detected On Source " + (i + 1).ToString();
                messageItems.Add(mi);
                id++;
            }

            for (int i = 0; i < 8; i++)
            {
                mi = new MessageItem();
                mi.ID = id;
                mi.Message = "Silence detected on source " + (i + 1).ToString() + " Right";
                mi.MessageName = "Silence Detected On Source " + (i + 1).ToString() + " Right";
                mi.Sender = sender;
                // The offset of 100 keeps these SourceIDs apart from the first group's 0 to 7.
                // Example: i = 2 gives SourceID 102 and the text "Source 3 Right".
                mi.SourceID = i + 100;
                mi.Subject = "Silence Detected On Source " + (i + 1).ToString() + " Right";
                messageItems.Add(mi);
                id++;
            }

            for (int i = 0; i < 4; i++)
            {
                mi = new MessageItem();
                mi.ID = id;
                // Bin numbers shown run from 1 to 4. The first bin item gets ID 16, right after
                // the sixteen silence items.
                mi.Message = "Bin " + (i + 1).ToString() + " is at 90% capacity";
                mi.MessageName = "Bin " + (i + 1).ToString() + " Is At 90% Capacity";
                mi.Sender = sender;
                mi.SourceID = -1;
                mi.Subject = "Bin " + (i + 1).ToString() + " Is At 90% Capacity";
                messageItems.Add(mi);
                id++;
            }

            for (int i = 0; i < 4; i++)
            {
                mi = new MessageItem();
                mi.ID = id;
                mi.Message = "Bin " + (i + 1).ToString() + " is at 95% capacity";
                mi.MessageName = "Bin " + (i + 1).ToString() + " Is At 95% Capacity";
                mi.Sender = sender;
                mi.SourceID = -1;
                mi.Subject = "Bin " + (i + 1).ToString() + " Is At 95% Capacity";
                messageItems.Add(mi);
                id++;
            }

            return messageItems;
        }


        #endregion
    }
}
