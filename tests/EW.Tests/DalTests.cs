/*
 * Exercises the DAL repositories against the real configuration folders. Each test saves through a
 * repository interface and reads the result back through the same repository. It then checks the
 * file names and values that the loaders depend on. The server folder under CommonApplicationData
 * is shared with other tests, so tests either restore what they touched in finally blocks or look
 * up their own entries by a unique key such as a tick count. Several checks hold a file open with
 * read sharing while loading it, and some use chattr to make a file immutable, which needs root on
 * Linux.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DAL;
using DAL.SystemSettings;
using Model;
using Xunit;
using static EW.Enums;
using static EW.Errors;

namespace EW.Tests
{
    /// <summary>
    /// The configuration under CommonApplicationData (/usr/share under Mono), saved and loaded
    /// through DAL as the program calls it, and the licence lookup. Other tests share these files,
    /// so each test reads back what it wrote right away and removes what it alone created.
    /// </summary>
    public class DalTests
    {
        /// <summary>
        /// Both paths are fixed when the type loads, so every test in the class works on the same
        /// folders.
        /// </summary>
        private static readonly string CommonData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        private static readonly string Server = Path.Combine(CommonData, "EchoWave", "Latitude", "Server");

        /// <summary>
        /// xUnit builds a new instance for each test, so the folder is ensured before every test;
        /// CreateDirectory does nothing when it already exists.
        /// </summary>
        public DalTests()
        {
            // The program's earlier saves create the server folder; MessagingRepository assumes it.
            Directory.CreateDirectory(Server);
        }

        /// <summary>
        /// The GUID in "N" format is 32 hex digits without hyphens, so each call makes a fresh
        /// folder under the temp path and returns its full path, giving bins a real location whose
        /// disk space can be measured.
        /// </summary>
        private static string TempFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dal-" + Guid.NewGuid().ToString("N"))).FullName;

        [Fact]
        public void Sources_LeftAndRight_SavedAndLoadedByTheirOwnFiles()
        {
            ISourceRepository repository = new SourceRepository();
            try
            {
                // An empty string back is the repository's success result; the second argument
                // repeats the source index given to the constructor.
                Assert.Equal("", repository.SaveSource(new Source(7) { SourceName = "Left 8", SourceExists = true }, 7));
                // Index 107 is a right-side source: the name takes 107 − 100 = 7, adds one and
                // appends R, giving Source_8R.xml, while index 7 gives Source_8.xml, as the next
                // assert checks.
                Assert.Equal("", repository.SaveSource(new Source(107) { SourceName = "Right 8", SourceExists = true }, 107));

                Assert.True(File.Exists(Path.Combine(Server, "Source_8.xml")) && File.Exists(Path.Combine(Server, "Source_8R.xml")));
                // GetSources takes the one-based file number and a right-side flag, while the list
                // it returns is indexed from zero, so file 8 holds element 7.
                Assert.Equal("Left 8", repository.GetSources(8, false)[7].SourceName);
                Assert.Equal("Right 8", repository.GetSources(8, true)[7].SourceName);
            }
            finally
            {
                // File.Delete does nothing for a missing file, so the cleanup also runs cleanly
                // when a save failed before writing.
                File.Delete(Path.Combine(Server, "Source_8.xml"));
                File.Delete(Path.Combine(Server, "Source_8R.xml"));
            }
        }

        [Fact]
        public void DatFiles_AreReadWhenNoXmlFileExists()
        {
            string sourceDat = Path.Combine(Server, "Source_9.dat"), binsXml = Path.Combine(Server, "Bins.xml"), binsDat = Path.Combine(Server, "Bins.dat");
            // The meters sit under a different top folder from Server, so that parent is created
            // before the .dat file is written into it.
            string meters = Path.Combine(CommonData, "CalneVel", "Latitude", "Server", "Meters"), audioDevices = Path.Combine(Server, "AudioDevices");
            Directory.CreateDirectory(Path.GetDirectoryName(meters));
            BinaryFormatter formatter = new BinaryFormatter();
            // Source index 8 goes into Source_9.dat, following the same index-plus-one rule as the
            // XML names.
            using (Stream stream = File.Create(sourceDat))
                formatter.Serialize(stream, new Source(8) { SourceName = "Old 9" });
            using (Stream stream = File.Create(binsDat))
                formatter.Serialize(stream, new ObservableCollection<Bin> { new Bin(0, BIN_TYPE.Logger) { Location = TempFolder() } });
            using (Stream stream = File.Create(meters + ".dat"))
                formatter.Serialize(stream, new ObservableCollection<Meter> { new Meter { Index = 0, SDThreshold_Left = -37 } });
            // Other tests' XML files are set aside for the read and put back.
            string[] xmlFiles = { binsXml, meters + ".xml", audioDevices + ".xml" };
            // hadXml records which XML files existed, so only those are moved aside and later
            // restored; with them gone each repository finds no XML and reads the .dat file.
            bool[] hadXml = xmlFiles.Select(File.Exists).ToArray();
            for (int i = 0; i < xmlFiles.Length; i++)
                if (hadXml[i]) File.Move(xmlFiles[i], xmlFiles[i] + ".dal");
            try
            {
                Source source;
                // Another reader holding the file, sharing reads only, leaves it readable.
                using (File.Open(sourceDat, FileMode.Open, FileAccess.Read, FileShare.Read))
                    source = new SourceRepository().GetSources(9, false)[8];
                Assert.Equal("Old 9", source.SourceName);
                // SourceExists was never set on the serialized source, so the test expects the
                // loader to report a loaded source as existing.
                Assert.True(source.SourceExists);
                using (File.Open(binsDat, FileMode.Open, FileAccess.Read, FileShare.Read))
                    Assert.Single(new BinRepository().GetBins());
                // GetMeters takes the number of meters wanted and fills meter 0 from the .dat
                // file.
                Assert.Equal(-37, new MeterRepository().GetMeters(1)[0].SDThreshold_Left);

                // A .dat file holding any other type is refused before that type is made.
                foreach (string dat in new[] { sourceDat, binsDat, meters + ".dat", audioDevices + ".dat" })
                    using (Stream stream = File.Create(dat))
                        formatter.Serialize(stream, new List<string> { "not a model" });
                // The source loader wraps the refusal in an AggregateException, so the test
                // unwraps it, whereas the other three loaders let SerializationException through
                // directly.
                Assert.IsType<SerializationException>(Assert.Throws<AggregateException>(() => new SourceRepository().GetSources(9, false)).InnerException);
                Assert.Throws<SerializationException>(() => new BinRepository().GetBins());
                Assert.Throws<SerializationException>(() => new MeterRepository().GetMeters(1));
                // The soundcard loader reads AudioDevices.dat, which now holds the wrong type like
                // the others.
                Assert.Throws<SerializationException>(() => new SoundcardRepository().GetSoundcardsSelected(1));
            }
            finally
            {
                // Each set-aside XML is copied back over whatever now sits at its path, and then
                // its .dal copy is removed; deleting a .dal that was never made does nothing.
                for (int i = 0; i < xmlFiles.Length; i++)
                {
                    if (hadXml[i]) File.Copy(xmlFiles[i] + ".dal", xmlFiles[i], true);
                    File.Delete(xmlFiles[i] + ".dal");
                }
                // With the .dat files removed, the XML files are the ones the other tests load.
                File.Delete(binsDat);
                File.Delete(sourceDat);
                File.Delete(meters + ".dat");
                File.Delete(audioDevices + ".dat");
            }
        }

        [Fact]
        public void Soundcards_Bins_Meters_MonitorMaps_SavedAndLoaded()
        {
            ISoundcardRepository soundcards = new SoundcardRepository();
            Assert.Equal("", soundcards.SaveSoundcardsForSources(new ObservableCollection<Soundcard> { new Soundcard(true) { EW_ID = 0, name_MMDevice = "Line In (DAL)" } }));
            // Two selected cards come back though only one was saved; the loader supplies the
            // second, with EW_ID 1.
            ObservableCollection<Soundcard> loadedCards = soundcards.GetSoundcardsSelected(2);
            Assert.Equal(new[] { "Line In (DAL)" }, loadedCards.Take(1).Select(s => s.name_MMDevice));
            Assert.Equal(1, loadedCards[1].EW_ID);

            IBinRepository bins = new BinRepository();
            string folder = TempFolder();
            // Starting from the loaded bins keeps every other bin as stored, so only the first
            // bin's location changes.
            ObservableCollection<Bin> binsToSave = bins.GetBins();
            binsToSave[0].Location = folder;
            Assert.Equal(ERROR.NO_ERROR, bins.SaveBins(binsToSave));
            Bin bin = bins.GetBins().First(b => b.Index == 0 && b.Type == BIN_TYPE.Logger);
            Assert.Equal(folder, bin.Location);
            // Disk space is filled in on load from the bin's location, so a real folder gives
            // totals above zero.
            Assert.True(bin.DiskSpace_BytesTotal > 0 && bin.DiskSpace_BytesRemaining > 0);
            Assert.Equal(folder, bins.GetBinBy_ID_Type(0, BIN_TYPE.Logger).Location);

            IMeterRepository meters = new MeterRepository();
            // Only meter 0 is saved, with its alarm switched on.
            Assert.Equal(ERROR.NO_ERROR, meters.SaveMeters(new ObservableCollection<Meter> { new Meter { Index = 0, SDThreshold_Left = -42, SDAlarm_Left = true } }));
            ObservableCollection<Meter> loadedMeters = meters.GetMeters(2);
            // The loader pads the list to the count asked for, so index 1 exists though it was
            // never saved.
            Assert.Equal(new[] { 0, 1 }, loadedMeters.Select(m => m.Index));
            Assert.Equal(-42, loadedMeters[0].SDThreshold_Left);
            // The alarm saved as true comes back false, so the loaded meter does not take that
            // flag from the file.
            Assert.False(loadedMeters[0].SDAlarm_Left);

            IMonitorMapRepository monitorMaps = new MonitorMapRepository();
            Assert.Equal("", monitorMaps.SaveMonitorMaps(new ObservableCollection<MonitorMap> { new MonitorMap { EW_ID = 0, SourceID = 103, State = true } }));
            // Assert.Single expects the save to replace the stored maps rather than add to them.
            MonitorMap map = Assert.Single(monitorMaps.GetMonitorMaps());
            Assert.True(map.SourceID == 103 && map.State);
        }

        [Fact]
        public void GPIODevices_WithTheirRemoteEventsAndCommands_SavedLoadedAndDeleted()
        {
            IGPIORepository repository = new GPIORepository();
            GPIO device = new GPIO { Name = "DAL test device", GPIOType = GPIO_TYPE.NORROTEC };
            // Events and commands take their device in the constructor and are later looked up by
            // device.ID.
            RemoteEvent remoteEvent = new RemoteEvent(device) { EventReceived = "SLIOEVENT:3" };
            RemoteCommand remoteCommand = new RemoteCommand(device) { CommandToSend = "SLIOEVENT:2" };

            // The device is saved before its events and commands, which are filed under its ID.
            Assert.Equal(ERROR.NO_ERROR, repository.SaveNewGPIODevice(device));
            repository.SaveRemoteEvents(new ObservableCollection<RemoteEvent> { remoteEvent }, device.ID);
            repository.SaveRemoteCommands(new ObservableCollection<RemoteCommand> { remoteCommand }, device.ID);

            Assert.Equal("DAL test device", repository.GetGPIODevices().Single(g => g.ID == device.ID).Name);
            Assert.Equal("SLIOEVENT:3", Assert.Single(repository.GetRemoteEventsByGPIODeviceID(device.ID)).EventReceived);
            Assert.Equal("SLIOEVENT:2", Assert.Single(repository.GetRemoteCommandsByGPIODeviceID(device.ID)).CommandToSend);

            // A device or event file that cannot be read is kept, not written over; a failed write
            // (the file made immutable) is reported.
            string devices = Path.Combine(Server, "GPIODevices.xml"), events = Path.Combine(Server, "RemoteEvents.xml");
            // Both files are kept in memory so the finally block can restore them exactly.
            string storedDevices = File.ReadAllText(devices), storedEvents = File.ReadAllText(events);
            try
            {
                // Cutting each file to half its length leaves XML that cannot be parsed.
                File.WriteAllText(devices, storedDevices.Substring(0, storedDevices.Length / 2));
                File.WriteAllText(events, storedEvents.Substring(0, storedEvents.Length / 2));
                // Each save reads the stored list first; the cut file fails to parse, so the save
                // reports IO_OPEN_FILE_ERROR and leaves the file as it was, which the next two
                // asserts check.
                Assert.Equal(ERROR.IO_OPEN_FILE_ERROR, repository.SaveNewGPIODevice(new GPIO()));
                Assert.Equal(ERROR.IO_OPEN_FILE_ERROR, repository.SaveRemoteEvent(new RemoteEvent(device)));
                Assert.Equal(storedDevices.Substring(0, storedDevices.Length / 2), File.ReadAllText(devices));
                Assert.Equal(storedEvents.Substring(0, storedEvents.Length / 2), File.ReadAllText(events));
            }
            finally
            {
                // The full text goes back before chattr runs, so the immutable file still holds
                // XML that GetGPIODevices can load.
                File.WriteAllText(devices, storedDevices);
                File.WriteAllText(events, storedEvents);
            }
            // chattr +i marks the file immutable; WaitForExit makes sure the flag is set before
            // the saves are tried.
            System.Diagnostics.Process.Start("chattr", "+i " + devices).WaitForExit();
            try
            {
                // Loading still works on the immutable file but writing does not, so both the full
                // save and the single-device update return IO_SAVE_FILE_ERROR.
                Assert.Equal(ERROR.IO_SAVE_FILE_ERROR, repository.SaveGPIODevices(repository.GetGPIODevices()));
                Assert.Equal(ERROR.IO_SAVE_FILE_ERROR, repository.UpdateExistingGPIODevice(device));
            }
            finally { System.Diagnostics.Process.Start("chattr", "-i " + devices).WaitForExit(); }

            // Only commands are deleted separately, yet events are asserted empty below, so
            // deleting the device is expected to clear its remote events too.
            Assert.Equal(ERROR.NO_ERROR, repository.DeleteGPIODevices(new ObservableCollection<GPIO> { device }));
            Assert.Equal(ERROR.NO_ERROR, repository.DeleteRemoteCommandsByGPIODeviceID(device.ID));
            Assert.DoesNotContain(repository.GetGPIODevices(), g => g.ID == device.ID);
            Assert.Empty(repository.GetRemoteEventsByGPIODeviceID(device.ID));
            Assert.Empty(repository.GetRemoteCommandsByGPIODeviceID(device.ID));
        }

        [Fact]
        public void ScheduledEvents_SavedUpdatedAndDeleted_UnknownEventIsNotFound()
        {
            IScheduledEventRepository repository = new ScheduledEventRepository();
            // A tick count keeps the ID apart from stored events, and SourceID 77 keeps this event
            // apart in GetScheduledEvents.
            ScheduledEvent scheduledEvent = new ScheduledEvent(true) { ID = DateTime.Now.Ticks, Name = "DAL test", SourceID = 77, ScheduleFrequency = SCHEDULED_EVENT_FREQUENCY.DAILY };

            Assert.Equal(ERROR.NO_ERROR, repository.SaveScheduledEvent(scheduledEvent));
            scheduledEvent.Name = "DAL test, changed";
            // The update finds the stored event by ID and replaces it, so the single event for
            // source 77 carries the new name.
            Assert.Equal(ERROR.NO_ERROR, repository.UpdateScheduledEvent(scheduledEvent));
            Assert.Equal("DAL test, changed", Assert.Single(repository.GetScheduledEvents(77)).Name);

            // A failed write (the file made immutable) is reported; a file that cannot be read is
            // kept, not written over.
            string file = Path.Combine(CommonData, "CalneVel", "Latitude", "Server", "ScheduledEvents.xml"), stored = File.ReadAllText(file);
            System.Diagnostics.Process.Start("chattr", "+i " + file).WaitForExit();
            try
            {
                // A new event and an update both need to write the file, so both return
                // IO_SAVE_FILE_ERROR.
                Assert.Equal(ERROR.IO_SAVE_FILE_ERROR, repository.SaveScheduledEvent(new ScheduledEvent(true) { ID = 1, SourceID = 77 }));
                Assert.Equal(ERROR.IO_SAVE_FILE_ERROR, repository.UpdateScheduledEvent(scheduledEvent));
            }
            finally { System.Diagnostics.Process.Start("chattr", "-i " + file).WaitForExit(); }
            // The immutable flag is cleared before the file is cut, because writing the cut text
            // needs a writable file.
            try
            {
                File.WriteAllText(file, stored.Substring(0, stored.Length / 2));
                // The save reads the stored events first and reports IO_OPEN_FILE_ERROR when they
                // cannot be parsed.
                Assert.Equal(ERROR.IO_OPEN_FILE_ERROR, repository.SaveScheduledEvent(new ScheduledEvent(true) { ID = 1, SourceID = 77 }));
                Assert.Equal(stored.Substring(0, stored.Length / 2), File.ReadAllText(file));
            }
            finally { File.WriteAllText(file, stored); }

            // ID −1 matches no stored event, so the update reports IO_FILE_NOT_FOUND_ERROR rather
            // than adding one.
            Assert.Equal(ERROR.IO_FILE_NOT_FOUND_ERROR, repository.UpdateScheduledEvent(new ScheduledEvent(true) { ID = -1 }));
            // The test expects an empty collection back after removing its own event.
            Assert.Empty(repository.DeleteScheduledEvents(new List<ScheduledEvent> { scheduledEvent }, 77));
        }

        [Fact]
        public void Messaging_SmtpSettingsRecipientsAndMessageItems_SavedAndLoaded()
        {
            IMessagingRepository repository = new MessagingRepository();
            // An empty username and password still save; the next call shows that a null one does
            // not.
            Assert.Equal(ERROR.NO_ERROR, repository.SaveSMTPSettings(new SMTPConfig { SMTPServerName = "127.0.0.1", Port = 2525, Sender = "server@example.org", Username = "", Password = "", TestRecipient = "test@example.org" }));
            // A save that fails part way (a setting left null) reports it and keeps the saved file.
            Assert.Equal(ERROR.IO_SAVE_FILE_ERROR, repository.SaveSMTPSettings(new SMTPConfig { SMTPServerName = "smtp.example.org", Password = null }));
            SMTPConfig smtp;
            // Another reader holding the file, sharing reads only, leaves it readable.
            using (File.Open(Path.Combine(Server, "SMTPConfig.dat"), FileMode.Open, FileAccess.Read, FileShare.Read))
                smtp = repository.GetSMTPSettings();
            // These values come from the first save, so the failed second save left the file
            // unchanged.
            Assert.Equal(new object[] { "127.0.0.1", 2525, "server@example.org" }, new object[] { smtp.SMTPServerName, smtp.Port, smtp.Sender });

            // The tick-count ID is what the edit, lookup and delete below match on.
            MessageRecipient recipient = new MessageRecipient { ID = DateTime.Now.Ticks, RecipientName = "DAL", EmailAddress = "dal@example.org", NotifyOn_DiskMessages_Alarm = true, SourceIDs = new List<int> { 1, 101 } };
            repository.AddMessageRecipient(recipient);
            recipient.EmailAddress = "dal2@example.org";
            // The edit finds the stored recipient by ID and replaces it, as the changed address
            // read back shows.
            repository.EditMessageRecipient(recipient);
            MessageRecipient loaded = repository.GetMessageRecipients().Single(r => r.ID == recipient.ID);
            // SourceIDs survives the round trip in order, so element 1 is still 101.
            Assert.Equal(new object[] { "dal2@example.org", true, 2, 101 }, new object[] { loaded.EmailAddress, loaded.NotifyOn_DiskMessages_Alarm, loaded.SourceIDs.Count, loaded.SourceIDs[1] });
            // One recipient with a null name makes the whole save fail, and the next line shows
            // that the stored list, including this test's recipient, was kept.
            Assert.Equal(ERROR.IO_SAVE_FILE_ERROR, repository.SaveMessageRecipients(new ObservableCollection<MessageRecipient> { new MessageRecipient { RecipientName = null } }));
            Assert.Contains(repository.GetMessageRecipients(), r => r.ID == recipient.ID);
            repository.DeleteMessageRecipient(recipient);
            Assert.DoesNotContain(repository.GetMessageRecipients(), r => r.ID == recipient.ID);

            // Nothing writes MessageItems.dat, so the program runs on the built-in items.
            ObservableCollection<MessageItem> items = repository.GetMessageItems();
            // With no MessageItems.dat the repository returns 24 built-in items, and element 10
            // belongs to source 102.
            Assert.Equal(24, items.Count);
            Assert.Equal(102, items[10].SourceID);
        }

        [Fact]
        public void AppSettings_ServerInfo_ClientInfoFiles_AndClientSecurityFile_SavedAndLoaded()
        {
            IAppSettingsRepository appSettings = new AppSettingsRepository();
            Assert.Equal(ERROR.NO_ERROR, appSettings.SaveAppSettings(new AppSettings { SystemDaily_Hour = 3, SystemDaily_Minute = 15, RecordBufferSize = 2.5 }));
            AppSettings settings = appSettings.OpenAppSettings();
            Assert.Equal(new object[] { 3, 15, 2.5 }, new object[] { settings.SystemDaily_Hour, settings.SystemDaily_Minute, settings.RecordBufferSize });

            IServerInfoRepository serverInfo = new ServerInfoRepository();
            // Starting from the loaded server info keeps every field that the test does not set.
            ServerInfo info = serverInfo.GetServerInfo();
            info.ServerName = "DAL server";
            info.SerialNumber = 1234567;
            // The save writes ServerInfo.dat under the Client Services subfolder, which
            // ServerInfoFileExists then finds.
            Assert.Equal(ERROR.NO_ERROR, serverInfo.SaveServerInfo(info));
            Assert.True(serverInfo.ServerInfoFileExists());
            ServerInfo loadedInfo;
            // Another reader holding these files, sharing reads only, leaves them readable.
            using (File.Open(Path.Combine(Server, "Client Services", "ServerInfo.dat"), FileMode.Open, FileAccess.Read, FileShare.Read))
                loadedInfo = serverInfo.GetServerInfo();
            // The test never sets ServerBuild, so its equality with AppConfig's Build shows it is
            // filled in on save or load; SerialNumber is a long, hence 1234567L, because a boxed
            // int would not equal a boxed long.
            Assert.Equal(new object[] { "DAL server", 1234567L, new AppConfig().Build }, new object[] { loadedInfo.ServerName, loadedInfo.SerialNumber, loadedInfo.ServerBuild });

            ISourceInfoRepository sourceInfo = new SourceInfoRepository();
            // One entry is saved, and GetSourceInfo returns a single SourceInfo rather than a
            // list.
            Assert.Equal(ERROR.NO_ERROR, sourceInfo.SaveSourceInfo(new List<SourceInfo> { new SourceInfo { SourceID = 2, SourceName = "Source 3", BinType = BIN_TYPE.Remote, BinNumber = 1, IsVisible = true } }));
            SourceInfo loadedSource;
            using (File.Open(Path.Combine(Server, "Client Services", "SourceInfo.dat"), FileMode.Open, FileAccess.Read, FileShare.Read))
                loadedSource = sourceInfo.GetSourceInfo();
            Assert.Equal(new object[] { 2, "Source 3", BIN_TYPE.Remote, 1, true }, new object[] { loadedSource.SourceID, loadedSource.SourceName, loadedSource.BinType, loadedSource.BinNumber, loadedSource.IsVisible });

            IBinInfoRepository binInfo = new BinInfoRepository();
            // GetBinInfo, unlike GetSourceInfo, returns the whole list.
            Assert.Equal(ERROR.NO_ERROR, binInfo.SaveBinInfo(new List<BinInfo> { new BinInfo { ID = 5, Location = "/tmp", ShareName = "Remote 2", Type = BIN_TYPE.Remote, IsVisible = true } }));
            List<BinInfo> loadedBins;
            using (File.Open(Path.Combine(Server, "Client Services", "BinInfo.dat"), FileMode.Open, FileAccess.Read, FileShare.Read))
                loadedBins = binInfo.GetBinInfo();
            BinInfo loadedBin = Assert.Single(loadedBins);
            Assert.Equal(new object[] { 5, "/tmp", "Remote 2", BIN_TYPE.Remote, true }, new object[] { loadedBin.ID, loadedBin.Location, loadedBin.ShareName, loadedBin.Type, loadedBin.IsVisible });

            // The client security file goes into logger bin 1, and its key into the server info.
            // Under Mono, setting Windows file permissions on it then throws.
            IBinRepository bins = new BinRepository();
            ObservableCollection<Bin> allBins = bins.GetBins();
            string folder = TempFolder();
            // The security file goes into the folder of the logger bin with index 0, so pointing
            // that bin at a fresh folder lets the test find Sec.dat there.
            allBins.First(b => b.Index == 0 && b.Type == BIN_TYPE.Logger).Location = folder;
            bins.SaveBins(allBins);
            // The key is the current year times month times day, so it matches the file only if
            // the date stays the same until the file is created.
            int key = DateTime.Now.Year * DateTime.Now.Month * DateTime.Now.Day;
            // Under Mono the permission step throws PlatformNotSupportedException; the filter
            // catches it only on Mono, where the file and key are expected to be written already,
            // as the reads below check.
            try { Assert.Equal(ERROR.NO_ERROR, new ClientSecurityRepository().CreateClientSecurityFile()); }
            catch (PlatformNotSupportedException) when (Type.GetType("Mono.Runtime") != null) { }
            // The first four bytes of Sec.dat are read as an Int32 and must equal the key.
            using (BinaryReader reader = new BinaryReader(File.OpenRead(Path.Combine(folder, "Sec.dat"))))
                Assert.Equal(key, reader.ReadInt32());
            // The same key is stored in the server info, so reading it back gives the value in the
            // file.
            Assert.Equal(key, serverInfo.GetServerInfo().AccessKey);
        }

        [Fact]
        public void ServerLicense_WithoutTheLicenceDatabase_RefusesWithNoConnection()
        {
            // With no licence database reachable, the lookup ends with ERROR_DB_CONNECTION rather
            // than a licence decision.
            ServerLicense license = new ServerLicenseRepository().GetServerLicense(1234567, new List<string> { "00:11:22:33:44:55" });
            Assert.Equal(LICENSE_AUTHENTICATION.ERROR_DB_CONNECTION, license.AuthenticationStatus);
        }
    }
}
