/*
 * Writes a client segment info record for a recording, built from the recorder's details and saved
 * through the repository to the folder and file name those details give.
 */
using System.Data.SqlClient;
using Model;
using System.Security.AccessControl;
using DAL;
using EW_Server.IOC;
using GalaSoft.MvvmLight.Ioc;

namespace EW_Server.Services.SegmentInfoServices
{
    class SegmentInfoService
    {
        private ClientSegmentInfoRepository csir = null;
        public SegmentInfoService()
        {
            this.csir = new ClientSegmentInfoRepository();                             
        }
        /// <summary>
        /// Create the segment info for client
        /// </summary>
        /// <param name="recorderDetails"></param>
        public void CreateSegmentInfo(RecorderDetails recorderDetails)
        {
            SegmentInfo segmentInfo = new SegmentInfo();

            // Stored as DateTime ticks, 100-nanosecond units counted from DateTime.MinValue, so
            // the full timestamp travels as a single long.
            segmentInfo.TimeStamp_Record = recorderDetails.TimeStamp_Record.Ticks;
            segmentInfo.Channels = recorderDetails.intChannels;

            csir.SaveClientSegmentInfo(segmentInfo, recorderDetails.strFolderPath, recorderDetails.strFileName);
        }
    }    
}
