/*
 * Carries a source plus a separate source ID; the constructor does not check that the two agree.
 */
using Model;

namespace EW_Server.Messages
{
    class UpdateSourceMessage
    {
        public UpdateSourceMessage(Source source, int sourceID)
        {
            this.Source = source;
            this.SourceID = sourceID;
        }

        public Source Source { get; private set; }
        public int SourceID { get; private set; }
    }
}
