/*
 * Carries two source collections, Sources and Sources_Right, plus an index stored unchecked. Which
 * of the two collections the index refers to is left to the receiver.
 */
using System;
using System.Collections.ObjectModel;

using Model;

namespace EW_Server.Messages
{
    class SetupSourceSelectedSourceMessage
    {
        public SetupSourceSelectedSourceMessage(ObservableCollection<Source> sources, ObservableCollection<Source> sources_right, int index)
        {
            this.Sources = sources;
            this.Sources_Right = sources_right;
            this.Index = index;
        }

        public ObservableCollection<Source> Sources { get; private set; }
        public ObservableCollection<Source> Sources_Right { get; private set; }
        public int Index { get; private set; }
    }
}
