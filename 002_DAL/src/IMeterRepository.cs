/*
 * Declares reading meters for a number of sources, copying one or many with a ClearSDAlarms flag,
 * and saving them, which returns an ERROR.
 */
using System.Collections.ObjectModel;
using Model;
using static EW.Errors;

namespace DAL
{
    public interface IMeterRepository
    {
        ObservableCollection<Meter> GetMeters(int numSource);
        Meter GetMeterCopy(Meter _meter, bool ClearSDAlarms);
        ObservableCollection<Meter> GetMetersCopy(ObservableCollection<Meter> _meters, bool ClearSDAlarms);
        ERROR SaveMeters(ObservableCollection<Meter> meters);
    }
}
