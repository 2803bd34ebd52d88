/*
 * Carries a previous and a replacement MonitorMap. The constructor takes the old map first, so
 * callers must keep that order or the two maps are swapped.
 */
using Model;

namespace EW_Server.Messages.RecordMessages
{
    public class ChangeRenderDeviceParametersMessage
    {
        public ChangeRenderDeviceParametersMessage(MonitorMap monitorMap_Old, MonitorMap monitorMap_New)
        {
            MonitorMap_New = monitorMap_New;
            MonitorMap_Old = monitorMap_Old;
        }

        public MonitorMap MonitorMap_New { get; private set; }

        public MonitorMap MonitorMap_Old { get; private set; }
    }
}
