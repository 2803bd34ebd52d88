/*
 * Declares saving and reading monitor maps; saving reports its outcome as a string.
 */
using System.Collections.ObjectModel;
using Model;

namespace DAL
{
    public interface IMonitorMapRepository
    {
        string SaveMonitorMaps(ObservableCollection<MonitorMap> monitorMaps);
        ObservableCollection<MonitorMap> GetMonitorMaps();
    }
}
