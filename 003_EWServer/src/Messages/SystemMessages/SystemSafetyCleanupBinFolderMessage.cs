/*
 * Carries bin and source collections together for a bin-folder cleanup. Both are stored by
 * reference, so later changes to either collection remain visible to the receiver.
 */
using Model;
using System.Collections.ObjectModel;

namespace EW_Server.Messages.SystemMessages
{
    class SystemSafetyCleanupBinFolderMessage
    {
        public SystemSafetyCleanupBinFolderMessage(ObservableCollection<Bin> bins, ObservableCollection<Source> sources)
        {
            this.Bins = bins;
            this.Sources = sources;
        }

        public ObservableCollection<Bin> Bins { get; private set; }
        public ObservableCollection<Source> Sources { get; private set; }
    }
}
