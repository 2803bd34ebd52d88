/*
 * Carries one source with an index and a free-form type string, all fixed by the constructor; none
 * of the values is validated here.
 */
using System;

using Model;

namespace EW_Server.Messages
{
    class SetupWindowSelectedSourceMessage
    {
        public SetupWindowSelectedSourceMessage(Source source, int index, string type)
        {
            this.Source = source;
            this.Index = index;
            this.Type = type;
        }

        public Source Source { get; private set; }
        public int Index { get; private set; }
        public string Type { get; private set; }
    }
}
