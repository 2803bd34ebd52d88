/*
 * Declares access to bins: one bin by id and BIN_TYPE, all bins, a copy of a collection, and
 * saving bins or their disk info, with writes returning ERROR codes.
 */
using System.Collections.ObjectModel;
using Model;
using static EW.Errors;
using static EW.Enums;

namespace DAL
{
    public interface IBinRepository
    {
        Bin GetBinBy_ID_Type(int id, BIN_TYPE type);
        ObservableCollection<Bin> GetBinsCopy(ObservableCollection<Bin> _bins);
        ERROR SaveBins(ObservableCollection<Bin> bins);
        ObservableCollection<Bin> GetBins();
        ERROR UpdateDiskInfo(ObservableCollection<Bin> bins);
    }
}
