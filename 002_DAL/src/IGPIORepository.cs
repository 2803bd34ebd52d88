/*
 * Declares storage for GPIO devices and for the remote events and remote commands tied to them by
 * a long GPIO device ID. Devices can be read, saved as a whole, added, updated singly or only
 * where dirty, and deleted. Events and commands share one shape: read all or per device, save a
 * collection for one device, save one, and delete by items or by device ID. Most writes return an
 * ERROR code, but saving a collection of events or commands returns a collection instead.
 */
using System.Collections.ObjectModel;
using Model;
using static EW.Errors;

namespace DAL
{
    public interface IGPIORepository
    {
        ObservableCollection<GPIO> GetGPIODevices();
        ERROR SaveGPIODevices(ObservableCollection<GPIO> GPIODevices);
        ERROR SaveNewGPIODevice(GPIO GPIODevice);
        ERROR UpdateExistingGPIODevice(GPIO GPIODevice);
        ERROR UpdateDirtyGPIODevices(ObservableCollection<GPIO> gpioDevices);
        ERROR DeleteGPIODevices(ObservableCollection<GPIO> GPIODevices);
        ObservableCollection<RemoteEvent> GetRemoteEvents();
        ObservableCollection<RemoteEvent> GetRemoteEventsByGPIODeviceID(long GPIO_ID);
        ObservableCollection<RemoteEvent> SaveRemoteEvents(ObservableCollection<RemoteEvent> RemoteEvents, long GPIO_ID);
        ERROR SaveRemoteEvent(RemoteEvent RemoteEvent);
        ERROR DeleteRemoteEvents(ObservableCollection<RemoteEvent> RemoteEvents);
        ERROR DeleteRemoteEventsByGPIODeviceID(long GPIODeviceID);
        ObservableCollection<RemoteCommand> GetRemoteCommands();
        ObservableCollection<RemoteCommand> GetRemoteCommandsByGPIODeviceID(long GPIO_ID);
        ObservableCollection<RemoteCommand> SaveRemoteCommands(ObservableCollection<RemoteCommand> RemoteCommands, long GPIO_ID);
        ERROR SaveRemoteCommand(RemoteCommand RemoteCommand);
        ERROR DeleteRemoteCommands(ObservableCollection<RemoteCommand> RemoteCommands);
        ERROR DeleteRemoteCommandsByGPIODeviceID(long GPIODeviceID);
    }
}
