/*
 * Finds audio output devices through NAudio, either through a source's monitor mapping from the
 * IRackService or directly by device ID. Each call enumerates the render devices again and returns
 * null when nothing matches.
 */
using EW_Server.IOC;
using EW_Server.Services_NAudio;
using GalaSoft.MvvmLight.Ioc;
using Model;
using NAudio.CoreAudioApi;
using System.Collections.ObjectModel;

namespace EW_Server.Services.MonitorServices
{
    public class MonitorService
    {
        public MonitorService()
        {

        }

        /// <summary>
        /// Scans monitor maps in order, and the first map for SourceID whose device ID is in the
        /// current output collection wins; a map whose device is absent falls through to later
        /// maps.
        /// </summary>
        public MMDevice GetMMDeviceForSource(int SourceID)
        {
            NAudioGetDevicesService naudioGetDevicesService = new NAudioGetDevicesService();
            MMDeviceCollection outputdevices = naudioGetDevicesService.GetNAudioMMDeviceCollection(DataFlow.Render);

            IRackService _rackService = SimpleIoc.Default.GetInstance<IRackService>(); //Get the Rack Service

            ObservableCollection<MonitorMap> monitorMaps = _rackService.GetMonitorMaps();

            foreach (MonitorMap monitorMap in monitorMaps)
            {
                if (monitorMap.SourceID == SourceID)
                {
                    foreach (MMDevice device in outputdevices)
                    {
                        if (device.ID == monitorMap.MMDeviceIDString)
                            return device;
                    }
                }
            }

            return null;
        }

        public MMDevice GetMMDeviceFromIDString(object mmDeviceIDString)
        {
            NAudioGetDevicesService naudioGetDevicesService = new NAudioGetDevicesService();
            MMDeviceCollection outputdevices = naudioGetDevicesService.GetNAudioMMDeviceCollection(DataFlow.Render);

            foreach (MMDevice device in outputdevices)
            {
                // The argument is compared by its ToString text, so it must not be null.
                if (device.ID == mmDeviceIDString.ToString())
                    return device;
            }

            return null;
        }
    }    
}
