/*
 * Wraps a bin collection, stored by reference in the constructor, for a disk-space check over
 * those bins.
 */
using Model;
using System.Collections.ObjectModel;

namespace EW_Server.Messages.SystemMessages
{
    class SystemCheckBinDiskSpaceMessage
    {
        public SystemCheckBinDiskSpaceMessage(ObservableCollection<Bin> bins)
        {
            this.Bins = bins;
        }

        public ObservableCollection<Bin> Bins { get; private set; }
    }
}
