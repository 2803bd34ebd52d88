/*
 * Wraps a single source, fixed by the constructor, for refreshing a setup window.
 */
using Model;

namespace EW_Server.Messages
{
    class UpdateSetupWindowSourceMessage
    {
        public UpdateSetupWindowSourceMessage(Source source)
        {
            this.Source = source;
        }

        public Source Source { get; private set; }
    }
}
