/*
 * Cleans up bin folders in response to three messenger messages. It records each bin's free space
 * as a percentage, removes the oldest folders when a drive runs low, and runs the scheduled
 * archive-or-delete of expired source folders. The scheduled run handles log bins, then remote
 * bins, then the low-space pass, and finally saves bin disk info through the bin repository. The
 * expiry passes and the low-space pass all use CopyDirectory and DeleteDirectory, which log their
 * own success and failure events. Every error goes out as an EventLoggingMessage with a numeric
 * code naming its call site. Each bin folder holds one folder per source name, and the subfolders
 * inside those are the units that are aged, copied and deleted.
 */
using EW_Server.Messages;
using EW_Server.Messages.EventLoggingMessages;
using EW_Server.Messages.SystemMessages;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Model;
using System.IO;
using EW;


namespace EW_Server.Services.IOServices
{
    public class ArchiveDeleteBinFolderService
    {
        /// <summary>
        /// Holds only the most recently sent logging message; each send overwrites it.
        /// </summary>
        EventLoggingMessage eventLoggingMessage;

        /// <summary>
        /// Registration uses the default messenger with this instance as recipient, so an instance
        /// must exist before any of the three messages is sent.
        /// </summary>
        public ArchiveDeleteBinFolderService()
        {
            Messenger.Default.Register<ArchiveDeleteBinFolderMessage>(this, OnArchiveDeleteBinFoldersReceived);
            Messenger.Default.Register<SystemCheckBinDiskSpaceMessage>(this, OnMessageReceived_CheckBinDiskSpace);
            Messenger.Default.Register<SystemSafetyCleanupBinFolderMessage>(this, OnMessageReceived_SafetyCleanBinDiskSpace);
        }
       
        /// <summary>
        /// Stores a whole percentage, not a byte count: 50 GB free on a 200 GB drive gives
        /// 50*100/200 = 25. Multiplying before dividing keeps the integer result exact to the
        /// percent. A bin whose location or drive cannot be read keeps its previous value.
        /// </summary>
        private void OnMessageReceived_CheckBinDiskSpace(SystemCheckBinDiskSpaceMessage obj)
        {
            foreach (Bin b in obj.Bins)
            {
                try
                {                  
                    DirectoryInfo info = new DirectoryInfo(b.Location);
                    // DriveInfo is built from the root of the bin path, so every bin on the same
                    // drive gets the same figure.
                    DriveInfo dInfo = new DriveInfo(info.Root.FullName);

                    b.DiskSpace_BytesRemaining = dInfo.AvailableFreeSpace * 100 / dInfo.TotalSize;                    
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// The safety message runs only the low-space pass, without the age-based passes or the
        /// disk info update.
        /// </summary>
        private void OnMessageReceived_SafetyCleanBinDiskSpace(SystemSafetyCleanupBinFolderMessage obj)
        {
            DeleteSourceFoldersOnLowDiskSpace(obj.Bins, obj.Sources);
        }

        /// <summary>
        /// Order matters: expired folders are removed by age first, and the low-space pass then
        /// clears more only if a drive is still below its minimum. The bin disk info is written
        /// last, after all deletions.
        /// </summary>
        private void OnArchiveDeleteBinFoldersReceived(ArchiveDeleteBinFolderMessage obj)
        {
            EventReportItem log = new  EventReportItem()
            {
                TimeStamp = DateTime.Now,
                Type = Enums.REPORT_TYPE.REPORT_SYSTEM,
                Event = Enums.EVENT.DISK_CLEANUP,
                Details = "",
                State = Enums.EVENT_STATE.Started
            };

            eventLoggingMessage = new EventLoggingMessage(log);
            Messenger.Default.Send(eventLoggingMessage);
            
            DeleteSourceFoldersOlderThan_Log(obj.Sources, obj.Bins);
            DeleteSourceFoldersOlderThan_Remote(obj.Sources, obj.Bins);

            DeleteSourceFoldersOnLowDiskSpace(obj.Bins, obj.Sources);   // Safety feature

            DAL.IBinRepository repository = new DAL.BinRepository();
            // A failure here is reported with code 10024; the cleanup already done is not undone.
            Errors.ERROR error = repository.UpdateDiskInfo(obj.Bins);           // Update Bin Disk Info

            if (error != Errors.ERROR.NO_ERROR)
            {
                SendEventLoggingMessage_Error(Errors.ERROR.IO_SAVE_FILE_ERROR, -1, "", "Error updating Bin.xml", Errors.SEVERITY.ERROR, 10024);
                return;
            }
        }
        
        /// <summary>
        /// For each source with a log task other than DoNothing, looks in
        /// bins[LogBinNumber]\SourceName and handles every subfolder older than LogSaveFor days
        /// according to ArchiveTask_Log. Problems with one source or one folder are logged, and the
        /// loop moves on.
        /// </summary>
        private void DeleteSourceFoldersOlderThan_Log(ObservableCollection<Source> sources, ObservableCollection<Bin> bins)
        {
            DateTime today = DateTime.Now;
            bool copyResult = false;

            foreach (Source s in sources)
            {                
                if (s.ArchiveTask_Log == Enums.ARCHIVE_TASK.DoNothing)               
                    continue;                                                     
                               
                // ----- Bins 0-3 are reserved for Logs ----
                if (s.LogBinNumber < 0 || s.LogBinNumber >= bins.Count)
                {
                    // LogBinNumber indexes bins directly and must lie in 0..bins.Count-1; any
                    // other value is logged with 10025 and the source is skipped.
                    SendEventLoggingMessage_Error(Errors.ERROR.IO_FILE_NOT_FOUND_ERROR, s.SourceID, s.SourceName, "Invalid Bin Number: " + s.LogBinNumber, Errors.SEVERITY.ERROR, 10025);
                    continue;
                }
                
                // The bin location and source name are joined with a backslash, so bin X and
                // source S1 give X\S1.
                string binLocation = bins[s.LogBinNumber].Location + "\\" + s.SourceName;                                  

                if (s.LogArchivePath == null || s.LogArchivePath == "" || binLocation == null || binLocation == "")
                {
                    SendEventLoggingMessage_Error(Errors.ERROR.IO_FILE_NOT_FOUND_ERROR, s.SourceID, s.SourceName, "Archive or delete failed, invalid path.", Errors.SEVERITY.ERROR, 10026);
                    continue;
                }

                if (!Directory.Exists(binLocation))
                {
                    SendEventLoggingMessage_Error(Errors.ERROR.IO_FILE_NOT_FOUND_ERROR, s.SourceID, s.SourceName, "Archive or delete failed, invalid path.", Errors.SEVERITY.ERROR, 10026);
                    continue;
                }
                                
                string[] CurDirectoryList = null;
                try
                {
                    CurDirectoryList = Directory.GetDirectories(binLocation);
                }
                catch (Exception)
                {
                    if (!Directory.Exists(binLocation))
                    {
                        SendEventLoggingMessage_Error(Errors.ERROR.IO_FILE_NOT_FOUND_ERROR, s.SourceID, s.SourceName, "Archive or delete failed, invalid path.", Errors.SEVERITY.ERROR, 10026);
                        continue;
                    }
                }

                // If listing failed while the folder still exists, the catch above left the list
                // null, and the source is skipped here without a log entry.
                if (CurDirectoryList == null)
                    continue;

                foreach (string fullPath in CurDirectoryList)
                {
                    DirectoryInfo dirInfo;
                    try
                    {
                        dirInfo = new DirectoryInfo(fullPath);
                    }
                    catch (Exception)
                    {
                        SendEventLoggingMessage_Error(Errors.ERROR.IO_FILE_NOT_FOUND_ERROR, s.SourceID, s.SourceName, "Archive or delete failed, Subdirectory: " + fullPath, Errors.SEVERITY.WARNING, 10027);
                        continue;
                    }

                    // Keeps folders created within the last LogSaveFor days: with 30, a folder
                    // created 31 days ago is handled and one created 29 days ago is kept. A value
                    // of 0 makes every folder created before now eligible.
                    if (dirInfo.CreationTime >= today - TimeSpan.FromDays(s.LogSaveFor))
                        continue;

                    //If we create/delete correctly...
                    if (s.ArchiveTask_Log == Enums.ARCHIVE_TASK.ArchiveAndDelete || s.ArchiveTask_Log == Enums.ARCHIVE_TASK.ArchiveOnly)
                    {
                        // If CopyDirectory throws, for example because the archive folder cannot
                        // be created, the folder is logged with 10028 and left undeleted.
                        try
                        {
                            // --- Attempt to copy the the new path...
                            copyResult = CopyDirectory(dirInfo, s.LogArchivePath + "\\" + s.SourceName, s.SourceID, s.SourceName);
                        }
                        catch (Exception)
                        {
                            SendEventLoggingMessage_Error(Errors.ERROR.IO_COPY_FOLDER_ERROR, s.SourceID, s.SourceName,
                            "Archive or delete failed. Copy: " + dirInfo.FullName + " To: " + s.LogArchivePath + "\\" + s.SourceName, Errors.SEVERITY.WARNING, 10028);
                            continue;
                        }                        

                        // KEEP_CAME_FROM_TERMS copies but leaves the original in place. The delete
                        // happens only for the copy-and-delete task and only when copyResult is
                        // true. copyResult is false when any file failed to copy.
                        if (s.ArchiveTask_Log == Enums.ARCHIVE_TASK.ArchiveAndDelete && copyResult)
                        {                           
                            try
                            {
                                // DeleteDirectory catches its own errors, logs them with 10037 and
                                // returns false; the result is not used here.
                                DeleteDirectory(dirInfo.FullName, s.SourceID, s.SourceName);
                            }
                            catch (Exception)
                            {
                                SendEventLoggingMessage_Error(Errors.ERROR.IO_DELETE_FOLDER_ERROR, s.SourceID, s.SourceName, "Archive or delete failed. Delete: " + dirInfo.FullName, Errors.SEVERITY.WARNING, 10029);
                            }
                        }
                    }
                    else if (s.ArchiveTask_Log == Enums.ARCHIVE_TASK.DeleteOnly)
                    {
                        // DeleteOnly removes the folder without making a copy first.
                        try
                        {
                            // --- Attempt to delete...
                            DeleteDirectory(dirInfo.FullName, s.SourceID, s.SourceName);
                        }
                        catch (Exception)
                        {
                            SendEventLoggingMessage_Error(Errors.ERROR.IO_DELETE_FOLDER_ERROR, s.SourceID, s.SourceName, "Archive or delete failed. Delete: " + dirInfo.FullName, Errors.SEVERITY.WARNING, 10030);
                        }
                    }
                }               
            }
        }
        
        /// <summary>
        /// Works like the log pass but on remote bins. RemoteBinNumber is offset by 4, so remote
        /// bin 0 is bins[4] and remote bin 2 is bins[6]. The age limit is RemoteSaveFor.
        /// </summary>
        private void DeleteSourceFoldersOlderThan_Remote(ObservableCollection<Source> sources, ObservableCollection<Bin> bins)
        {
            DateTime today = DateTime.Now;
            bool copyResult = false;

            foreach (Source s in sources)
            {          
                if(s.ArchiveTask_Remote == Enums.ARCHIVE_TASK.DoNothing)                
                    continue;
                
                // Unlike the log pass, an out-of-range remote bin number is skipped without a log
                // entry; with 6 bins, RemoteBinNumber 2 gives index 6 and is skipped.
                if (s.RemoteBinNumber < 0 || s.RemoteBinNumber + 4 >= bins.Count)
                {
                    continue;                    
                }
                string binLocation = bins[s.RemoteBinNumber + 4].Location + "\\" + s.SourceName;


                if (s.RemoteArchivePath == null || s.RemoteArchivePath == "" || binLocation == null || binLocation == "")
                {
                    SendEventLoggingMessage_Error(Errors.ERROR.IO_FILE_NOT_FOUND_ERROR, s.SourceID, s.SourceName, "Archive or delete failed. Null path", Errors.SEVERITY.WARNING, 10031);
                    continue;                    
                }

                if (!Directory.Exists(binLocation))
                {                    
                    SendEventLoggingMessage_Error(Errors.ERROR.IO_FILE_NOT_FOUND_ERROR, s.SourceID, s.SourceName, "Archive or delete failed, invalid path.", Errors.SEVERITY.ERROR, 10026);
                    continue;                    
                }

                string[] CurDirectoryList = null;
                try
                {
                    CurDirectoryList = Directory.GetDirectories(binLocation);
                }
                catch (Exception)
                {
                    // Every listing failure is logged and skips the source, so the loop below
                    // never sees a null list.
                    SendEventLoggingMessage_Error(Errors.ERROR.IO_FILE_NOT_FOUND_ERROR, s.SourceID, s.SourceName, "Archive or delete failed, invalid path.", Errors.SEVERITY.ERROR, 10026);
                    continue;
                }

                foreach (string fullPath in CurDirectoryList)
                {
                    DirectoryInfo dirInfo = null;
                    try
                    {
                        dirInfo = new DirectoryInfo(fullPath);
                    }
                    catch (Exception)
                    {
                        SendEventLoggingMessage_Error(Errors.ERROR.IO_READ_FOLDER_ERROR, s.SourceID, s.SourceName, "Archive or delete failed. Create: " + fullPath, Errors.SEVERITY.WARNING, 10032);
                        continue;
                    }

                    // The age test matches the log pass but uses RemoteSaveFor.
                    if (dirInfo.CreationTime >= today - TimeSpan.FromDays(s.RemoteSaveFor))
                        continue;

                    //If we create/delete correctly...
                    if (s.ArchiveTask_Remote == Enums.ARCHIVE_TASK.ArchiveAndDelete || s.ArchiveTask_Remote == Enums.ARCHIVE_TASK.ArchiveOnly)
                    {
                        try
                        {
                            // --- Attempt to copy the the new path...
                            copyResult = CopyDirectory(dirInfo, s.RemoteArchivePath + "\\" + s.SourceName, s.SourceID, s.SourceName);
                        }
                        catch (Exception)
                        {
                            SendEventLoggingMessage_Error(Errors.ERROR.IO_COPY_FOLDER_ERROR, s.SourceID, s.SourceName,
                                "Archive or delete failed. Copy: " + dirInfo.FullName + " To: " + s.RemoteArchivePath + "\\" + s.SourceName, Errors.SEVERITY.WARNING, 10033);
                            continue;
                        }
                        
                        // As in the log pass, the original is deleted only when every file was
                        // copied.
                        if (s.ArchiveTask_Remote == Enums.ARCHIVE_TASK.ArchiveAndDelete && copyResult)
                        {                            
                            try
                            {
                                DeleteDirectory(dirInfo.FullName, s.SourceID, s.SourceName);
                            }
                            catch (Exception)
                            {
                                SendEventLoggingMessage_Error(Errors.ERROR.IO_DELETE_FOLDER_ERROR, s.SourceID, s.SourceName, "Archive or delete failed. Delete: " + dirInfo.FullName, Errors.SEVERITY.WARNING, 10034);
                            }
                        }
                    }
                    else if(s.ArchiveTask_Remote == Enums.ARCHIVE_TASK.DeleteOnly)
                    {
                        try
                        {
                            // --- Attempt to delete...
                            DeleteDirectory(dirInfo.FullName, s.SourceID, s.SourceName);
                        }
                        catch (Exception)
                        {
                            SendEventLoggingMessage_Error(Errors.ERROR.IO_DELETE_FOLDER_ERROR, s.SourceID, s.SourceName, "Archive or delete failed. Delete: " + dirInfo.FullName, Errors.SEVERITY.WARNING, 10035);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies only the files directly inside di_source into target\&lt;di_source name&gt;;
        /// subfolders are not copied. For example, folder A copied to archive\S1 lands in
        /// archive\S1\A. An existing file of the same name is deleted first, so the copy replaces
        /// it. Returns false when any file failed to copy and true otherwise; each copied file
        /// sends its own DIRECTORY_ARCHIVED event.
        /// </summary>
        private bool CopyDirectory(DirectoryInfo di_source, string target, int sourceNumber, string sourceName)
        {
            // CreateDirectory returns the existing folder when it is already there, so repeated
            // runs add into the same folder. It runs before the checks below, so the target can
            // exist even when the source cannot be read.
            DirectoryInfo di_target = Directory.CreateDirectory(target + @"\" + di_source.Name);
            bool copied = true;
            string[] files = null;
            FileInfo[] fileInfo = null;

            // A missing source is only logged here, and execution continues to the listing below.
            if (!Directory.Exists(di_source.FullName))
            {
                SendEventLoggingMessage_Error(Errors.ERROR.IO_FILE_NOT_FOUND_ERROR, sourceNumber, sourceName, "Archive failed.", Errors.SEVERITY.WARNING, 10036);
            }              

            try
            {
                files = Directory.GetFiles(di_source.FullName);
                fileInfo = di_source.GetFiles();
            }
            catch (Exception)
            {
                SendEventLoggingMessage_Error(Errors.ERROR.IO_READ_FOLDER_ERROR, sourceNumber, sourceName, "Archive failed.", Errors.SEVERITY.WARNING, 10036);
            }

            foreach (FileInfo fi in fileInfo)
            {
                string fileName;

                try
                {
                    // Copy Files
                    fileName = fi.Name;
                    if (File.Exists(di_target.FullName + @"\" + fileName))
                        File.Delete(di_target.FullName + @"\" + fileName);

                    File.Copy(fi.FullName, di_target.FullName + @"\" + fileName);

                    // Log
                    EventReportItem log = new EventReportItem()
                    {
                        TimeStamp = DateTime.Now,
                        Type = Enums.REPORT_TYPE.REPORT_SYSTEM,
                        Event = Enums.EVENT.DIRECTORY_ARCHIVED,
                        Details = di_source.FullName,
                        State = Enums.EVENT_STATE.Successful,
                        SourceNumber = sourceNumber,
                        SourceName = sourceName
                    };
                    eventLoggingMessage = new EventLoggingMessage(log);
                    Messenger.Default.Send(eventLoggingMessage);
                }
                catch (Exception)
                {
                    // A failed file is reported and the remaining files are still copied. One
                    // unreadable file does not abort the folder, but the result is then false.
                    copied = false;
                    SendEventLoggingMessage_Error(Errors.ERROR.IO_COPY_FOLDER_ERROR, sourceNumber, sourceName, "Archive failed. Copy: " + fi.FullName + " To: " + di_target.FullName + @"\" + fi.Name, Errors.SEVERITY.WARNING, 10036);                    
                }
            }
            return copied;
        }

        /// <summary>
        /// Deletes the folder with everything under it. On success it logs DIRECTORY_DELETED and
        /// returns true. On any failure it logs code 10037 and returns false instead of throwing,
        /// so only the low-space pass, which tests the result, reacts to a failed delete.
        /// </summary>
        private bool DeleteDirectory(string directoryToDelete, int sourceNumber, string sourceName)
        {                       
            // Delete Directory
            try
            {
                Directory.Delete(directoryToDelete, true);

                // Log
                EventReportItem log = new EventReportItem()
                {
                    TimeStamp = DateTime.Now,
                    Type = Enums.REPORT_TYPE.REPORT_SYSTEM,
                    Event = Enums.EVENT.DIRECTORY_DELETED,
                    Details = directoryToDelete,
                    State = Enums.EVENT_STATE.Successful,
                    SourceNumber = sourceNumber,
                    SourceName = sourceName
                };
                eventLoggingMessage = new EventLoggingMessage(log);
                Messenger.Default.Send(eventLoggingMessage);

                return true;
            }
            catch (Exception)
            {
                SendEventLoggingMessage_Error(Errors.ERROR.IO_DELETE_FOLDER_ERROR, sourceNumber, sourceName, "Archive or delete failed. Delete: " + directoryToDelete, Errors.SEVERITY.WARNING, 10037);
                return false;
            }
        }
        
        /// <summary>
        /// Works bin by bin on any bin whose drive is below that bin's
        /// MinimumRemainingDiskSpacePercent. It repeatedly finds the oldest second-level folder
        /// among all bins on that drive, archives it where the owning source asks for that, deletes
        /// it, and measures again. The loop ends when free space reaches the minimum, no folder is
        /// left, or an archive or delete fails.
        /// </summary>
        void DeleteSourceFoldersOnLowDiskSpace(ObservableCollection<Bin> bins, ObservableCollection<Source> sources)
        {                     
            DirectoryInfo binDir = null;
            DirectoryInfo[] subdirectories = null;            

            foreach (Bin b in bins)
            {
                try
                {
                    // Check disk space on the drive our bin is on                    
                    DirectoryInfo binInfo = new DirectoryInfo(b.Location);
                    DriveInfo dInfo = new DriveInfo(binInfo.Root.FullName);

                    // Computed as a fraction of the whole drive: 8 GB free of 200 GB gives 4.0,
                    // and with a minimum of 5, folders are removed until about 10 GB are free.
                    double percentFree = ((double)dInfo.AvailableFreeSpace / (double)dInfo.TotalSize) * 100;

                    // If disk space is insufficient...      
                    while (percentFree < b.MinimumRemainingDiskSpacePercent)
                    {                        
                        // The directories will be ordered by bin
                        List<DirectoryInfo> combinedSubdirectories = new List<DirectoryInfo>();

                        // Get all source directories from all bins on the drive our bin is on
                        foreach (Bin b2 in bins)
                        {
                            // Bins count as the same drive when their locations share the first
                            // three characters, such as a drive letter, colon and backslash; every
                            // location must therefore be at least three characters long.
                            if (b.Location.Substring(0, 3) == b2.Location.Substring(0, 3))
                            {
                                try
                                {
                                    // A bin that cannot be listed adds no folders and is passed
                                    // over silently.
                                    binDir = new DirectoryInfo(b2.Location);
                                    subdirectories = binDir.GetDirectories();

                                    foreach (DirectoryInfo d in subdirectories)
                                    {
                                        combinedSubdirectories.Add(d);
                                    }
                                }
                                catch (Exception)
                                { }
                            }
                        }

                        // Get oldest source directory
                        DirectoryInfo oldestDI = null;
                        // Starting from now means only folders created before this moment can be
                        // picked; the earliest creation time across all source folders wins.
                        DateTime oldestDate = DateTime.Now;

                        try
                        {

                            foreach (DirectoryInfo sourceParent in combinedSubdirectories)
                            {
                                DirectoryInfo[] bins2 = sourceParent.GetDirectories();

                                foreach (DirectoryInfo d in bins2)
                                {
                                    if (DateTime.Compare(d.CreationTime, oldestDate) < 0)
                                    {
                                        oldestDate = d.CreationTime;
                                        oldestDI = d;
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // A read error stops the search early; oldestDI then holds the oldest
                            // folder seen up to that point, or null.
                            SendEventLoggingMessage_Error(Errors.ERROR.IO_READ_FOLDER_ERROR, -1, "", "Archive or delete failed.", Errors.SEVERITY.WARNING, 10124);
                        }
                        
                        // Is there no room to create a new folder?
                        if (oldestDI == null)
                        {
                            // With nothing left to remove, the loop gives up even though space is
                            // still short.
                            break;
                        }                        

                        // Copy to new location (if need be) before deleting
                        bool archived = true;
                        foreach (Source s in sources)
                        {
                            try
                            {
                                // A source owns the folder when its name occurs anywhere in the
                                // full path. The folder is archived for the log bin, the remote
                                // bin (index RemoteBinNumber + 4), or both, depending on which bin
                                // location the path contains.
                                if (oldestDI.FullName.Contains(s.SourceName))
                                {                                    
                                    // Log
                                    if (oldestDI.FullName.Contains(bins[s.LogBinNumber].Location))
                                    {                                        
                                        if (s.ArchiveTask_Log == Enums.ARCHIVE_TASK.ArchiveAndDelete || s.ArchiveTask_Log == Enums.ARCHIVE_TASK.ArchiveOnly)
                                        {                                            
                                            // The &= keeps archived false once any copy fails, so
                                            // a later successful copy cannot clear it.
                                            archived &= CopyDirectory(oldestDI, s.LogArchivePath + "\\" + s.SourceName, s.SourceID, s.SourceName);

                                            EventReportItem log = new EventReportItem()
                                            {
                                                TimeStamp = DateTime.Now,
                                                Type = Enums.REPORT_TYPE.REPORT_SYSTEM,
                                                Event = Enums.EVENT.DIRECTORY_ARCHIVED,
                                                Details = oldestDI.FullName,
                                                State = archived ? Enums.EVENT_STATE.Successful : Enums.EVENT_STATE.WithErrors
                                            };
                                           eventLoggingMessage = new EventLoggingMessage(log);
                                           Messenger.Default.Send(eventLoggingMessage);
                                        }
                                    }

                                    // Remote
                                    if (oldestDI.FullName.Contains(bins[s.RemoteBinNumber + 4].Location))
                                    {                                                                                
                                        if (s.ArchiveTask_Remote == Enums.ARCHIVE_TASK.ArchiveAndDelete || s.ArchiveTask_Remote == Enums.ARCHIVE_TASK.ArchiveOnly)
                                        {                                            
                                            archived &= CopyDirectory(oldestDI, s.RemoteArchivePath + "\\" + s.SourceName, s.SourceID, s.SourceName);

                                            EventReportItem log = new EventReportItem()
                                            {
                                                TimeStamp = DateTime.Now,
                                                Type = Enums.REPORT_TYPE.REPORT_SYSTEM,
                                                Event = Enums.EVENT.DIRECTORY_ARCHIVED,
                                                Details = oldestDI.FullName,
                                                State = archived ? Enums.EVENT_STATE.Successful : Enums.EVENT_STATE.WithErrors
                                            };
                                            eventLoggingMessage = new EventLoggingMessage(log);
                                            Messenger.Default.Send(eventLoggingMessage);
                                        }
                                    }
                                }
                                                                                                
                            }
                            catch (Exception)
                            {
                                SendEventLoggingMessage_Error(Errors.ERROR.IO_FILE_NOT_FOUND_ERROR, s.SourceID, s.SourceName, "Archive or delete failed.", Errors.SEVERITY.WARNING, 10126);
                                // Marking the folder as not archived makes the delete step below
                                // stop the loop for this bin.
                                archived = false;
                                continue;
                            }
                        }

                        // Delete
                        try
                        {
                            // Stops when the archive copy or the delete fails, so a folder not
                            // archived is kept. Otherwise the same folder would stay the oldest and
                            // be picked again on every pass.
                            if (!archived || !DeleteDirectory(oldestDI.FullName, -1, ""))
                                break;
                        }
                        catch
                        {
                            SendEventLoggingMessage_Error(Errors.ERROR.IO_DELETE_FOLDER_ERROR, -1, "", "Archive or delete failed", Errors.SEVERITY.WARNING, 10127);
                        }

                        try
                        {
                            // Free space is read from the drive again so that the while test sees
                            // the space just freed. If the read fails, the old value stays and the
                            // next oldest folder is taken.
                            percentFree = ((double)dInfo.AvailableFreeSpace / (double)dInfo.TotalSize) * 100;
                        }
                        catch (Exception) { }

                        // Delete complete...
                    }

                }
                catch (Exception) { }
            }            
        }

        /// <summary>
        /// Builds a REPORT_ERROR event. Callers pass -1 and an empty name when no single source
        /// applies, and errorCode tells which call site raised it.
        /// </summary>
        private void SendEventLoggingMessage_Error(Errors.ERROR error, int sourceNumber, string sourceName, string details, Errors.SEVERITY severity, int errorCode)
        {
            EventReportItem log = new EventReportItem()
            {
                TimeStamp = DateTime.Now,
                Type = Enums.REPORT_TYPE.REPORT_ERROR,
                Error = error,
                Details = details,
                Severity = severity,
                SourceNumber = sourceNumber,
                SourceName = sourceName,
                ErrorCode = errorCode
            };
            EventLoggingMessage mess = new EventLoggingMessage(log);
            Messenger.Default.Send(mess);
        }
    }
}
