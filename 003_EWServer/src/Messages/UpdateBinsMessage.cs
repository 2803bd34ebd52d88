/*
 * Wraps the full bin collection, stored by reference rather than copied, for receivers to refresh
 * from.
 */
using Model;
using System.Collections.ObjectModel;

namespace EW_Server.Messages
{
    class UpdateBinsMessage
    {
        public UpdateBinsMessage(ObservableCollection<Bin> allBins)
        {
            this.AllBins = allBins;
        }

        public ObservableCollection<Bin> AllBins { get; private set; }
    }
}
