/*
 * Carries a bin collection and a source collection as one message; the constructor stores both
 * references as given, and private setters keep receivers from replacing them.
 */
using System.Collections.ObjectModel;

using Model;

namespace EW_Server.Messages
{
    class ArchiveDeleteBinFolderMessage
    {
        public ArchiveDeleteBinFolderMessage(ObservableCollection<Bin> bins, ObservableCollection<Source> sources)
        {
            this.Sources = sources;
            this.Bins = bins;
        }

        public ObservableCollection<Source> Sources { get; private set; }
        public ObservableCollection<Bin> Bins { get; private set; }
    }
}
