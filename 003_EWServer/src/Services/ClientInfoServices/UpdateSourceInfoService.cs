/*
 * Builds the client-facing source list from both source collections and saves it through the
 * source info repository. Sources that are disabled or do not exist are skipped. Each remaining
 * source gives one record for each role it has enabled, logger and remote, so a source yields
 * zero, one or two records. A save that returns an error code is reported as an event-logging
 * message, not thrown.
 */
using System;
using System.Collections.Generic;
using Model;
using System.Collections.ObjectModel;

using EW_Server.IOC;
using GalaSoft.MvvmLight.Ioc;

using DAL;

using GalaSoft.MvvmLight.Messaging;

namespace EW_Server.Services.ClientInfoServices
{
    public class UpdateSourceInfoService
    {
        public UpdateSourceInfoService()
        {

        }

        public void UpdateSourceInfo(ObservableCollection<Source> currentSources, ObservableCollection<Source> currentSources_Right, ObservableCollection<Bin> currentBins)
        {
            List<SourceInfo> srcInfo = new List<SourceInfo>();

            // Merges currentSources and currentSources_Right into one working list, with
            // currentSources first, so the saved records follow that order. A source object
            // present in both lists is processed twice and gives duplicate records.
            ObservableCollection<Source> soruces = new ObservableCollection<Source>();
            foreach (Source source in currentSources)
            {
                soruces.Add(source);
            }
            foreach (Source source in currentSources_Right)
            {
                soruces.Add(source);
            }

            //LOOP THROUGH ENABLED SOURCES TO SAVE SOURCE INFO
            foreach (Source source in soruces)
            {
                // A source must be both enabled and existing to be saved. One that passes this
                // check but has logging and remote both off adds nothing.
                if (source.SourceEnabled == false || source.SourceExists == false) continue;

                // A source with both logging and remote enabled yields two records with the same
                // ID and SourceID. They differ only in BinType and bin number: Logger uses
                // LogBinNumber and Remote uses RemoteBinNumber.
                if (source.LogEnabled == true)
                {
                    SourceInfo info = new SourceInfo();
                    info.BinNumber = source.LogBinNumber;
                    info.BinType = EW.Enums.BIN_TYPE.Logger;
                    info.Comment = source.Comment;
                    info.ID = source.SourceID;
                    // IsCurrent and IsVisible are always true and IsDefault always false for these
                    // records, whatever the source's own settings.
                    info.IsCurrent = true;
                    info.IsDefault = false;
                    info.IsVisible = true;
                    info.SourceID = source.SourceID;
                    info.SourceName = source.SourceName;
                    info.EWLiveEnabled = source.EWLiveEnabled;
                    srcInfo.Add(info);
                }

                if (source.RemoteEnabled == true)
                {
                    SourceInfo info = new SourceInfo();
                    info.BinNumber = source.RemoteBinNumber;
                    info.BinType = EW.Enums.BIN_TYPE.Remote;
                    info.Comment = source.Comment;
                    info.ID = source.SourceID;
                    info.IsCurrent = true;
                    info.IsDefault = false;
                    info.IsVisible = true;
                    info.SourceID = source.SourceID;
                    info.SourceName = source.SourceName;
                    info.EWLiveEnabled = source.EWLiveEnabled;
                    srcInfo.Add(info);
                }
            }

            ISourceInfoRepository repository = new SourceInfoRepository();
            // All records are written in one call; when no source qualifies, the list passed is
            // empty.
            EW.Errors.ERROR error = repository.SaveSourceInfo(srcInfo);

            // Any non-success code is logged with the fixed IO_SAVE_FILE_ERROR, so the
            // repository's specific error is not recorded.
            if (error != EW.Errors.ERROR.NO_ERROR)
            {
                string message = "Error saving 'Source Info' file.";
                //ERROR WRITING SOURCE INFO TO FILE
                Model.EventReportItem item = new Model.EventReportItem();
                item.TimeStamp = DateTime.Now;
                item.Type = EW.Enums.REPORT_TYPE.REPORT_SYSTEM;
                item.Error = EW.Errors.ERROR.IO_SAVE_FILE_ERROR;
                item.Details = message;
                item.Severity = EW.Errors.SEVERITY.ERROR;
                Messages.EventLoggingMessages.EventLoggingMessage m = new Messages.EventLoggingMessages.EventLoggingMessage(item);
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<Messages.EventLoggingMessages.EventLoggingMessage>(m);
            }
        }
    }
}
