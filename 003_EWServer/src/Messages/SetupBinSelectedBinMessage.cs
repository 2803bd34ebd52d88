/*
 * Carries a bin collection and an index into it; the constructor does no range check, so a
 * receiver must handle an index outside the collection.
 */
using System;
using System.Collections.ObjectModel;

using Model;

namespace EW_Server.Messages
{
    class SetupBinSelectedBinMessage
    {
        public SetupBinSelectedBinMessage(ObservableCollection<Bin> bins, int index)
        {
            this.Bins = bins;
            this.Index = index;
        }

        public ObservableCollection<Bin> Bins { get; private set; }
        public int Index { get; private set; }
    }
}
