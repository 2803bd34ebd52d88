/*
 * Writes one SegmentInfo as a small binary .dat file in a given folder, named after a given file
 * name and replacing any existing file of that name; it always returns an empty string.
 */
namespace DAL
{
    using System;
    using System.IO;
    using Model;

    /// <summary>
    /// ClientSegmentInfoRepository
    /// </summary>
    public class ClientSegmentInfoRepository
    {
        /// <summary>
        /// Saves the client segment information.
        /// </summary>
        /// <param name="segmentInfo">The segment information.</param>
        /// <param name="strSaveToFolderPath">The string save to folder path.</param>
        /// <param name="strFileName">Name of the string file.</param>
        /// <returns>The empty string</returns>
        public string SaveClientSegmentInfo(SegmentInfo segmentInfo, string strSaveToFolderPath, string strFileName)
        {
            if (strFileName.Contains("~")) strFileName = strFileName.Replace("~", "");
            // Names shorter than five characters are rejected because the next step cuts off the
            // last four, taken as the extension.
            if (strFileName.Length < 5 || strSaveToFolderPath == "") return "";

            // Example: "~seg01.wav" becomes "seg01.wav" above, then "seg01.dat" in the target
            // folder.
            string strFileToSetPermissionsOn = strSaveToFolderPath + @"\" + strFileName.Substring(0, strFileName.Length - 4) + ".dat";

            if (!Directory.Exists(strSaveToFolderPath))
            {
                try
                {
                    Directory.CreateDirectory(strSaveToFolderPath);
                }
                catch (Exception e)
                {
                    Console.Write(e.Message);
                }
            }

            if (File.Exists(strFileToSetPermissionsOn))
            {
                try
                {
                    File.Delete(strFileToSetPermissionsOn);
                }
                catch (Exception e)
                {
                    Console.Write(e.Message);
                }
            }

            FileStream fs = new FileStream(strFileToSetPermissionsOn, FileMode.Create, FileAccess.ReadWrite);
            BinaryWriter bw = new BinaryWriter(fs);

            // Fields are written in this order, and the byte form of each depends on its declared
            // type in SegmentInfo, so a reader must use the same order and types.
            bw.Write(segmentInfo.TimeStamp_Record);
            bw.Write(segmentInfo.SegmentName);
            bw.Write(segmentInfo.Channels);

            bw.Close();

            return "";
        }
    }
}
