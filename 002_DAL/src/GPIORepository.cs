/*
 * Stores GPIO devices, and the remote events and remote commands linked to them, as three XML
 * files in one fixed folder under the machine-wide common application data folder. Most public
 * methods keep no copy between calls: each reads a whole file through a private _xml reader,
 * changes the list in memory and writes the whole list back through the matching _xml writer. A
 * reader returns an empty list when its file is missing and null when the file exists but can't be
 * loaded. The methods that save either return IO_OPEN_FILE_ERROR or return early on that null, so
 * an unreadable file is not replaced. Events and commands belong to a device through their ID_GPIO
 * value.
 */
using System;
using System.Collections.ObjectModel;
using static EW.Errors;
using Model;
using System.Xml;

using System.IO;
using System.Xml.Serialization;

namespace DAL
{
    /// <summary>
    /// Has no fields. Each call builds its paths from Environment again, so separate instances
    /// share state only through the files on disk.
    /// </summary>
    public class GPIORepository : IGPIORepository
    {
        #region Public Methods

        /// <summary>
        /// Never returns null. A missing file and an unreadable file both end as an empty list
        /// here, so a caller cannot tell those two cases apart.
        /// </summary>
        public ObservableCollection<GPIO> GetGPIODevices()
        {
            ObservableCollection<GPIO> gpioDevices = new ObservableCollection<GPIO>();

            // The collection built above is replaced by the one read from the file, unless the file
            // cannot be read.
            gpioDevices = GetGPIODevices_xml() ?? gpioDevices;

            return gpioDevices;
        }

        /// <summary>
        /// Reports the result of the write.
        /// </summary>
        public ERROR SaveGPIODevices(ObservableCollection<GPIO> gpioDevices)
        {
            // The NO_ERROR start value is always replaced by the write result on the next line.
            ERROR error = ERROR.NO_ERROR;
            error = SaveGPIODevices_xml(gpioDevices);
            return error;
        }

        /// <summary>
        /// Appends to the list read from disk without comparing IDs. Adding a device whose ID is
        /// already stored leaves two entries with that ID.
        /// </summary>
        public ERROR SaveNewGPIODevice(GPIO gpioDevice)
        {
            ERROR error = ERROR.NO_ERROR;

            // Rereads the file rather than using any list the caller holds, so the device is added
            // to the saved state and not to a possibly stale copy.
            ObservableCollection<GPIO> gpioDevices = GetGPIODevices_xml();
            if (gpioDevices == null)
                return ERROR.IO_OPEN_FILE_ERROR;

            gpioDevices.Add(gpioDevice);

            error = SaveGPIODevices_xml(gpioDevices);

            return error;
        }

        /// <summary>
        /// Replaces only the first stored device whose ID matches. If none matches, the unchanged
        /// list is still written back and the write result is returned, so an unknown device is not
        /// added.
        /// </summary>
        public ERROR UpdateExistingGPIODevice(GPIO gpioDevice)
        {
            ERROR error = ERROR.NO_ERROR;

            ObservableCollection<GPIO> gpioDevices = GetGPIODevices_xml();
            if (gpioDevices == null)
                return ERROR.IO_OPEN_FILE_ERROR;

            for (int i = 0; i < gpioDevices.Count; i++)
            {
                if (gpioDevices[i].ID == gpioDevice.ID)
                {
                    // The given object takes the slot whole, so every stored field takes the
                    // caller's values.
                    gpioDevices[i] = gpioDevice;
                    break;
                }
            }

            error = SaveGPIODevices_xml(gpioDevices);

            return error;
        }

        /// <summary>
        /// Writes the caller's collection, not the file contents, so devices absent from that
        /// collection are absent from the file afterwards. It saves only when at least one device
        /// had IsDirty set, and it clears the flags before the write, so they stay cleared even if
        /// the write fails. Example: three devices with one dirty gives one flag cleared and all
        /// three written. With none dirty it returns NO_ERROR without touching the disk.
        /// </summary>
        public ERROR UpdateDirtyGPIODevices(ObservableCollection<GPIO> gpioDevices)
        {
            ERROR error = ERROR.NO_ERROR;

            bool deviceFound = false;

            foreach (GPIO gpio in gpioDevices)
            {
                if (gpio.IsDirty)
                {
                    gpio.IsDirty = false;
                    deviceFound = true;
                }
            }

            if (deviceFound)
                error = SaveGPIODevices_xml(gpioDevices);


            return error;
        }

        /// <summary>
        /// Returns the result of the device file write, as the other save paths do.
        /// </summary>
        public ERROR DeleteGPIODevices(ObservableCollection<GPIO> GPIODevicesToDelete)
        {
            // The device file is read before any events are removed, so if it can't be read
            // neither file is changed.
            ObservableCollection<GPIO> gpioDevices = GetGPIODevices_xml();
            if (gpioDevices == null)
                return ERROR.IO_OPEN_FILE_ERROR;

            // Clears each device's events from the event file first, reading and rewriting that
            // file once per device to delete.
            foreach (GPIO gpioToDelete in GPIODevicesToDelete)
            {
                DeleteRemoteEventsByGPIODeviceID(gpioToDelete.ID);
            }

            foreach (GPIO gpioToDelete in GPIODevicesToDelete)
            {
                // The loop runs backwards so that RemoveAt does not shift entries that are still
                // to be checked. Every device with a matching ID is removed, not just the first.
                for (int j = gpioDevices.Count - 1; j >= 0; j--)
                {
                    if (gpioDevices[j].ID == gpioToDelete.ID)
                        gpioDevices.RemoveAt(j);
                }
            }

            return SaveGPIODevices_xml(gpioDevices);
        }

        /// <summary>
        /// Like GetGPIODevices, this never returns null: a missing or unreadable event file gives
        /// an empty list.
        /// </summary>
        public ObservableCollection<RemoteEvent> GetRemoteEvents()
        {
            ObservableCollection<RemoteEvent> remoteEvents = new ObservableCollection<RemoteEvent>();

            remoteEvents = GetRemoteEvents_xml() ?? remoteEvents;

            return remoteEvents;
        }

        /// <summary>
        /// Keeps the events whose ID_GPIO matches, in file order. An unknown device ID or an
        /// unreadable file gives an empty list.
        /// </summary>
        public ObservableCollection<RemoteEvent> GetRemoteEventsByGPIODeviceID(long gpio_ID)
        {
            ObservableCollection<RemoteEvent> remoteEvents = new ObservableCollection<RemoteEvent>();
            ObservableCollection<RemoteEvent> events_of_device = new ObservableCollection<RemoteEvent>();

            remoteEvents = GetRemoteEvents_xml() ?? remoteEvents;

            for (int i = 0; i < remoteEvents.Count; i++)
            {
                if (remoteEvents[i].ID_GPIO == gpio_ID)
                    events_of_device.Add(remoteEvents[i]);
            }


            return events_of_device;
        }

        /// <summary>
        /// Replaces all stored events of one device with the given list. Stored events with that
        /// ID_GPIO are dropped, then every given event is appended whatever its own ID_GPIO.
        /// Returns the merged list for all devices. Example: the file holds events of devices 1 and
        /// 2, and the call passes gpio_ID 2 with two events; the result is device 1's events
        /// followed by the two given ones.
        /// </summary>
        public ObservableCollection<RemoteEvent> SaveRemoteEvents(ObservableCollection<RemoteEvent> remoteEvents, long gpio_ID)
        {
            ObservableCollection<RemoteEvent> remoteEventsFile = GetRemoteEvents_xml();
            // An unreadable file is not written over; the given events are returned as they are.
            if (remoteEventsFile == null)
                return remoteEvents;

            // Runs backwards so that removing an entry does not skip the one after it.
            for (int i = remoteEventsFile.Count - 1; i >= 0; i--)
            {
                if (remoteEventsFile[i].ID_GPIO == gpio_ID)
                    remoteEventsFile.RemoveAt(i);
            }

            foreach (RemoteEvent remoteEvent in remoteEvents)
            {
                remoteEventsFile.Add(remoteEvent);
            }

            SaveRemoteEvents_xml(remoteEventsFile);

            return remoteEventsFile;
        }

        /// <summary>
        /// Appends without an ID check, like SaveNewGPIODevice, so a repeated event ID gives two
        /// entries.
        /// </summary>
        public ERROR SaveRemoteEvent(RemoteEvent remoteEvent)
        {
            ERROR error = ERROR.NO_ERROR;

            ObservableCollection<RemoteEvent> remoteEvents = GetRemoteEvents_xml();
            if (remoteEvents == null)
                return ERROR.IO_OPEN_FILE_ERROR;

            remoteEvents.Add(remoteEvent);

            error = SaveRemoteEvents_xml(remoteEvents);

            return error;
        }

        /// <summary>
        /// For each given event, removes only the first stored event with the same ID. Given events
        /// not in the file are ignored, and the file is rewritten even when nothing was removed.
        /// </summary>
        public ERROR DeleteRemoteEvents(ObservableCollection<RemoteEvent> remoteEventsToDelete)
        {
            ERROR error = ERROR.NO_ERROR;

            ObservableCollection<RemoteEvent> remoteEvents = GetRemoteEvents_xml();
            if (remoteEvents == null)
                return ERROR.IO_OPEN_FILE_ERROR;

            foreach (RemoteEvent toBeDeleted in remoteEventsToDelete)
            {
                // Counting forward is fine here, because the loop stops at the first removal and
                // never goes on from a shifted index.
                for (int j = 0; j < remoteEvents.Count; j++)
                {
                    if (remoteEvents[j].ID == toBeDeleted.ID)
                    {
                        remoteEvents.RemoveAt(j);
                        break;
                    }
                }
            }

            error = SaveRemoteEvents_xml(remoteEvents);

            return error;
        }

        /// <summary>
        /// Removes every event of one device. DeleteGPIODevices calls this once for each device it
        /// deletes.
        /// </summary>
        public ERROR DeleteRemoteEventsByGPIODeviceID(long GPIODeviceID)
        {
            ObservableCollection<RemoteEvent> remoteEvents = GetRemoteEvents_xml();
            if (remoteEvents == null)
                return ERROR.IO_OPEN_FILE_ERROR;

            for (int j = remoteEvents.Count - 1; j >= 0; j--)
            {
                if (remoteEvents[j].ID_GPIO == GPIODeviceID)
                    remoteEvents.RemoveAt(j);
            }


            return SaveRemoteEvents_xml(remoteEvents);
        }

        /// <summary>
        /// Same fallback as GetRemoteEvents, applied to the command file: never null.
        /// </summary>
        public ObservableCollection<RemoteCommand> GetRemoteCommands()
        {
            ObservableCollection<RemoteCommand> remotecommands = new ObservableCollection<RemoteCommand>();

            remotecommands = GetRemoteCommands_xml() ?? remotecommands;

            return remotecommands;
        }

        /// <summary>
        /// Same ID_GPIO filter as GetRemoteEventsByGPIODeviceID, applied to commands.
        /// </summary>
        public ObservableCollection<RemoteCommand> GetRemoteCommandsByGPIODeviceID(long gpio_ID)
        {
            ObservableCollection<RemoteCommand> remotecommands = new ObservableCollection<RemoteCommand>();
            ObservableCollection<RemoteCommand> commands_of_device = new ObservableCollection<RemoteCommand>();

            remotecommands = GetRemoteCommands_xml() ?? remotecommands;

            for (int i = 0; i < remotecommands.Count; i++)
            {
                if (remotecommands[i].ID_GPIO == gpio_ID)
                    commands_of_device.Add(remotecommands[i]);
            }

            return commands_of_device;
        }

        /// <summary>
        /// Works like SaveRemoteEvents: the device's stored commands are replaced by the given
        /// ones, and the merged list for all devices is returned.
        /// </summary>
        public ObservableCollection<RemoteCommand> SaveRemoteCommands(ObservableCollection<RemoteCommand> remoteCommands, long gpio_ID)
        {
            ObservableCollection<RemoteCommand> remoteCommandsFile = GetRemoteCommands_xml();
            // An unreadable file is not written over; the given commands are returned as they are.
            if (remoteCommandsFile == null)
                return remoteCommands;

            for (int i = remoteCommandsFile.Count - 1; i >= 0; i--)
            {
                if (remoteCommandsFile[i].ID_GPIO == gpio_ID)
                    remoteCommandsFile.RemoveAt(i);
            }

            foreach (RemoteCommand remoteCommand in remoteCommands)
            {
                remoteCommandsFile.Add(remoteCommand);
            }

            SaveRemoteCommands_xml(remoteCommandsFile);

            return remoteCommandsFile;
        }

        /// <summary>
        /// Appends without an ID check, so a repeated command ID gives two entries.
        /// </summary>
        public ERROR SaveRemoteCommand(RemoteCommand remoteCommand)
        {
            ERROR error = ERROR.NO_ERROR;

            ObservableCollection<RemoteCommand> remoteCommands = GetRemoteCommands_xml();
            if (remoteCommands == null)
                return ERROR.IO_OPEN_FILE_ERROR;

            remoteCommands.Add(remoteCommand);

            error = SaveRemoteCommands_xml(remoteCommands);

            return error;
        }

        /// <summary>
        /// Same first-match removal by ID as DeleteRemoteEvents. The file is rewritten even if
        /// nothing matched.
        /// </summary>
        public ERROR DeleteRemoteCommands(ObservableCollection<RemoteCommand> remoteCommandsToDelete)
        {
            ERROR error = ERROR.NO_ERROR;

            ObservableCollection<RemoteCommand> remoteCommands = GetRemoteCommands_xml();
            if (remoteCommands == null)
                return ERROR.IO_OPEN_FILE_ERROR;

            foreach (RemoteCommand toBeDeleted in remoteCommandsToDelete)
            {
                for (int j = 0; j < remoteCommands.Count; j++)
                {
                    if (remoteCommands[j].ID == toBeDeleted.ID)
                    {
                        remoteCommands.RemoveAt(j);
                        break;
                    }
                }
            }

            error = SaveRemoteCommands_xml(remoteCommands);

            return error;
        }

        /// <summary>
        /// Same backward removal of all entries with a matching ID_GPIO as
        /// DeleteRemoteEventsByGPIODeviceID, for commands.
        /// </summary>
        public ERROR DeleteRemoteCommandsByGPIODeviceID(long GPIODeviceID)
        {
            ObservableCollection<RemoteCommand> remoteCommands = GetRemoteCommands_xml();
            if (remoteCommands == null)
                return ERROR.IO_OPEN_FILE_ERROR;

            for (int j = remoteCommands.Count - 1; j >= 0; j--)
            {
                if (remoteCommands[j].ID_GPIO == GPIODeviceID)
                    remoteCommands.RemoveAt(j);
            }


            return SaveRemoteCommands_xml(remoteCommands);
        }

        #endregion

        #region XML Methods

        /// <summary>
        /// A missing file yields an empty list. Any load or deserialize failure is written to the
        /// console and yields null, so that a caller that saves does not overwrite the unreadable
        /// file with an empty list.
        /// </summary>
        private ObservableCollection<GPIO> GetGPIODevices_xml()
        {
            // Returned as it is when the file does not exist.
            ObservableCollection<GPIO> gpioDevices = new ObservableCollection<GPIO>();

            string fileName = "GPIODevices.xml";
            string commonStoreFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // The writer below builds the same folder and file name, so reads and writes meet on
            // one file.
            string path = commonStoreFolder + @"\EchoWave\Latitude\Server" + @"\" + fileName;
            if (!File.Exists(path))
            {
                return gpioDevices;
            }

            try
            {
                // The file is parsed twice: first as an XmlDocument, then its text is handed to
                // XmlSerializer.
                XmlDocument doc = new XmlDocument();
                // A null XmlResolver makes the load skip fetching external resources such as DTDs
                // and external entities.
                doc.XmlResolver = null;
                doc.Load(path);
                String xmlinput = doc.OuterXml;                                                     // get the xml in a string
                using (StringReader fs = new StringReader(xmlinput))                                // deserialize that string to read it
                {
                    Type type = typeof(ObservableCollection<GPIO>);
                    // Expects the root element that XmlSerializer writes for
                    // ObservableCollection<GPIO>, which is what SaveGPIODevices_xml produces. Any
                    // other shape throws and the catch returns null.
                    XmlSerializer mySerializer = new XmlSerializer(type);
                    using (XmlReader xml = new XmlTextReader(fs) { XmlResolver = null })
                    {
                        gpioDevices = (ObservableCollection<GPIO>)mySerializer.Deserialize(xml);
                        xml.Close();
                    }

                    fs.Close();
                }

                return gpioDevices;

            }
            catch (Exception exc)
            {
                Console.WriteLine("Exception: " + exc);
                return null;
            }
        }

        /// <summary>
        /// Creates the folder on first use. A folder failure is reported as IO_CREATE_FOLDER_ERROR,
        /// a serialize or write failure as IO_SAVE_FILE_ERROR.
        /// </summary>
        private ERROR SaveGPIODevices_xml(ObservableCollection<GPIO> gpioDevices)
        {
            string commonStoreFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            if (!Directory.Exists(commonStoreFolder + @"\EchoWave\Latitude\Server"))
            {
                try
                {
                    Directory.CreateDirectory(commonStoreFolder + @"\EchoWave\Latitude\Server");
                }
                catch (Exception exc)
                {
                    Console.Write(exc.Message);
                    return ERROR.IO_CREATE_FOLDER_ERROR;
                }
            }

            // Same path that GetGPIODevices_xml reads.
            string path = commonStoreFolder + @"\EchoWave\Latitude\Server\GPIODevices.xml";
            XmlDocument doc = new XmlDocument();
            XmlSerializer serializer = new XmlSerializer(typeof(ObservableCollection<GPIO>));
            MemoryStream ms = new MemoryStream();

            try
            {
                // Serializes into memory first, so a serialize failure throws before the target
                // file is opened and the old file stays as it was.
                serializer.Serialize(ms, gpioDevices);
                // Rewinds so the XmlDocument reads the serialized bytes from the start.
                ms.Position = 0;

                doc.Load(ms);

                // Replaces the whole file with the new list.
                doc.Save(path);

                return ERROR.NO_ERROR;
            }
            catch (Exception exc)
            {
                Console.Write(exc.Message);
                return ERROR.IO_SAVE_FILE_ERROR;
            }
            finally
            {
                // Runs on every path, including the returns inside try and catch.
                ms.Close();
                ms.Dispose();
            }

        }

        /// <summary>
        /// Same read rules as GetGPIODevices_xml: a missing file gives an empty list, an unreadable
        /// one null.
        /// </summary>
        private ObservableCollection<RemoteEvent> GetRemoteEvents_xml()
        {
            ObservableCollection<RemoteEvent> remoteEvents = new ObservableCollection<RemoteEvent>();

            string fileName = "RemoteEvents.xml";
            string commonStoreFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // RemoteEvents.xml sits in the same folder as the device file.
            string path = commonStoreFolder + @"\EchoWave\Latitude\Server" + @"\" + fileName;
            if (!File.Exists(path))
            {
                return remoteEvents;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(path);
                String xmlinput = doc.OuterXml;                                                     // get the xml in a string
                using (StringReader fs = new StringReader(xmlinput))                                // deserialize that string to read it
                {
                    Type type = typeof(ObservableCollection<RemoteEvent>);
                    XmlSerializer mySerializer = new XmlSerializer(type);
                    using (XmlReader xml = new XmlTextReader(fs) { XmlResolver = null })
                    {
                        remoteEvents = (ObservableCollection<RemoteEvent>)mySerializer.Deserialize(xml);
                        xml.Close();
                    }

                    fs.Close();
                }

                return remoteEvents;

            }
            catch (Exception exc)
            {
                Console.WriteLine("Exception: " + exc);
                return null;
            }
        }

        /// <summary>
        /// Same steps as SaveGPIODevices_xml, writing RemoteEvents.xml. It also creates the folder
        /// if needed.
        /// </summary>
        private ERROR SaveRemoteEvents_xml(ObservableCollection<RemoteEvent> remoteEvents)
        {
            string commonStoreFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            if (!Directory.Exists(commonStoreFolder + @"\EchoWave\Latitude\Server"))
            {
                try
                {
                    Directory.CreateDirectory(commonStoreFolder + @"\EchoWave\Latitude\Server");
                }
                catch (Exception exc)
                {
                    Console.Write(exc.Message);
                    return ERROR.IO_CREATE_FOLDER_ERROR;
                }
            }

            string path = commonStoreFolder + @"\EchoWave\Latitude\Server\RemoteEvents.xml";
            XmlDocument doc = new XmlDocument();
            XmlSerializer serializer = new XmlSerializer(typeof(ObservableCollection<RemoteEvent>));
            MemoryStream ms = new MemoryStream();

            try
            {
                // Serialized into memory first, so a failure leaves the saved event file
                // untouched.
                serializer.Serialize(ms, remoteEvents);
                ms.Position = 0;

                doc.Load(ms);

                doc.Save(path);

                return ERROR.NO_ERROR;
            }
            catch (Exception exc)
            {
                Console.Write(exc.Message);
                return ERROR.IO_SAVE_FILE_ERROR;
            }
            finally
            {
                ms.Close();
                ms.Dispose();
            }

        }

        /// <summary>
        /// Same read rules as the other two readers, for RemoteCommands.xml: a missing file gives
        /// an empty list, an unreadable one null.
        /// </summary>
        private ObservableCollection<RemoteCommand> GetRemoteCommands_xml()
        {
            ObservableCollection<RemoteCommand> remoteCommands = new ObservableCollection<RemoteCommand>();

            string fileName = "RemoteCommands.xml";
            string commonStoreFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string path = commonStoreFolder + @"\EchoWave\Latitude\Server" + @"\" + fileName;
            if (!File.Exists(path))
            {
                return remoteCommands;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(path);
                String xmlinput = doc.OuterXml;                                                     // get the xml in a string
                using (StringReader fs = new StringReader(xmlinput))                                // deserialize that string to read it
                {
                    Type type = typeof(ObservableCollection<RemoteCommand>);
                    XmlSerializer mySerializer = new XmlSerializer(type);
                    using (XmlReader xml = new XmlTextReader(fs) { XmlResolver = null })
                    {
                        remoteCommands = (ObservableCollection<RemoteCommand>)mySerializer.Deserialize(xml);
                        xml.Close();
                    }

                    fs.Close();
                }

                return remoteCommands;

            }
            catch (Exception exc)
            {
                Console.WriteLine("Exception: " + exc);
                return null;
            }
        }

        /// <summary>
        /// Same steps as SaveGPIODevices_xml, writing RemoteCommands.xml.
        /// </summary>
        private ERROR SaveRemoteCommands_xml(ObservableCollection<RemoteCommand> remoteCommands)
        {
            string commonStoreFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            if (!Directory.Exists(commonStoreFolder + @"\EchoWave\Latitude\Server"))
            {
                try
                {
                    Directory.CreateDirectory(commonStoreFolder + @"\EchoWave\Latitude\Server");
                }
                catch (Exception exc)
                {
                    Console.Write(exc.Message);
                    return ERROR.IO_CREATE_FOLDER_ERROR;
                }
            }

            string path = commonStoreFolder + @"\EchoWave\Latitude\Server\RemoteCommands.xml";
            XmlDocument doc = new XmlDocument();
            XmlSerializer serializer = new XmlSerializer(typeof(ObservableCollection<RemoteCommand>));
            MemoryStream ms = new MemoryStream();

            try
            {
                // Serialized into memory first, so a failure leaves the saved command file
                // untouched.
                serializer.Serialize(ms, remoteCommands);
                ms.Position = 0;

                doc.Load(ms);

                doc.Save(path);

                return ERROR.NO_ERROR;
            }
            catch (Exception exc)
            {
                Console.Write(exc.Message);
                return ERROR.IO_SAVE_FILE_ERROR;
            }
            finally
            {
                ms.Close();
                ms.Dispose();
            }

        }

        #endregion
    }
}
