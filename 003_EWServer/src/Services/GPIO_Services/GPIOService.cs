/*
 * Looks up a GPIO device by ID in the list the rack service returns, giving the first match or
 * null when none matches.
 */
using Model;
using System.Collections.ObjectModel;
using EW_Server.IOC;
using GalaSoft.MvvmLight.Ioc;

using Microsoft.Win32;

namespace EW_Server.Services.GPIO_Services
{
    public class GPIOService
    {
        public GPIOService() 
        {
        
        }

        public GPIO GetGPIDeviceByID(long ID)
        {
            // The rack service is resolved from SimpleIoc on each call, so it must already be
            // registered.
            IRackService RackService = SimpleIoc.Default.GetInstance<IRackService>();
            ObservableCollection<GPIO> devices = RackService.GetGPIODevices();

            foreach (GPIO card in devices)
            {
                if (card.ID == ID)
                    return card;
            }

            return null;
        }
    }
}
