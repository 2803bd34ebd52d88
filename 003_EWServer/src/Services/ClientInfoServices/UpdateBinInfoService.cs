/*
 * Saves a client-facing summary of the current bins. Each bin is copied into a BinInfo and the
 * whole list goes to the bin info repository. A save that returns an error code is reported as an
 * event-logging message.
 */
using System;
using System.Collections.Generic;
using Model;
using System.Collections.ObjectModel;
using DAL;
using GalaSoft.MvvmLight.Messaging;

namespace EW_Server.Services.ClientInfoServices
{
    public class UpdateBinInfoService
    {
        public UpdateBinInfoService()
        {

        }

        public void UpdateBinInfo(ObservableCollection<Bin> currentBins)
        {
            List<BinInfo> binInfo = new List<BinInfo>();

            //LOOP THROUGH ALL CURRENT BINS TO GET BIN INFO
            foreach (Bin bin in currentBins)
            {
                BinInfo info = new BinInfo();
                // The bin's Index becomes the info record's ID.
                info.ID = bin.Index;
                info.IsVisible = bin.IsVisibleToClient;
                info.Location = bin.Location;
                info.ShareName = bin.ShareName;
                info.Type = bin.Type;

                binInfo.Add(info);
            }

            IBinInfoRepository repository = new BinInfoRepository();
            // An empty bin collection still reaches the repository, as an empty list.
            EW.Errors.ERROR error = repository.SaveBinInfo(binInfo);

            if (error != EW.Errors.ERROR.NO_ERROR)
            {
                //ERROR WRITING BIN INFO TO FILE
                Model.EventReportItem item = new Model.EventReportItem();
                item.TimeStamp = DateTime.Now;
                item.Type = EW.Enums.REPORT_TYPE.REPORT_SYSTEM;
                // Any code other than NO_ERROR is logged as IO_SAVE_FILE_ERROR, so the specific
                // code the repository returned is not recorded.
                item.Error = EW.Errors.ERROR.IO_SAVE_FILE_ERROR;
                item.Details = "Error saving 'Bin Info' file.";
                item.Severity = EW.Errors.SEVERITY.ERROR;
                Messages.EventLoggingMessages.EventLoggingMessage m = new Messages.EventLoggingMessages.EventLoggingMessage(item);
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<Messages.EventLoggingMessages.EventLoggingMessage>(m);
            }
        }
    }
}
