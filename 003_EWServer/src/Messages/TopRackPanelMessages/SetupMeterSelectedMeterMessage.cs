/*
 * Carries the meter collection, the source collection and an index, all stored unchecked. A
 * receiver must bounds-check the index before using it with either collection.
 */
using System;

using Model;
using System.Collections.ObjectModel;

namespace EW_Server.Messages.TopRackPanelMessages
{
    class SetupMeterSelectedMeterMessage
    {
        public SetupMeterSelectedMeterMessage(ObservableCollection<Meter> meters, ObservableCollection<Source> sources, int index)
        {
            this.Meters = meters;
            this.Sources = sources;
            this.Index = index;
        }

        public ObservableCollection<Meter> Meters { get; private set; }
        public ObservableCollection<Source> Sources { get; private set; }
        public int Index { get; private set; }
    }
}
