/*
 * Reports shutdown progress as a source ID and a file name, both set once by the constructor.
 */
namespace EW_Server.Messages.SystemMessages
{
    public class SystemShutdownInProgressMessage
    {
        public SystemShutdownInProgressMessage(int sourceID, string fileName)
        {
            this.SourceID = sourceID;
            this.FileName = fileName;
        }

        public int SourceID { get; private set; }
        public string FileName { get; private set; }
    }
}
