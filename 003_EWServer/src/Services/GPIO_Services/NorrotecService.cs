using System;
using Model;
using System.Collections.ObjectModel;
using System.IO;
using Norrotec;

namespace EW_Server.Services.GPIO_Services
{
    /// <summary>
    /// Finds Norrotec SeaIO cards through the classic driver interface and describes each one as a
    /// GPIO entry.
    /// </summary>
    public class NorrotecService
    {
        public NorrotecService() 
        {
        
        }

        public ObservableCollection<GPIO> GetSeaIODevices()
        {
            ObservableCollection<GPIO> seaIOCards = new ObservableCollection<GPIO>();
            //NEED TO SEE IF THE DLL IS AVAILABLE IN THE ENVIRONMENT
            string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.SystemX86);

            // Without the driver library in the 32-bit system folder no card can be opened, so an
            // empty collection is returned and the driver calls are never reached.
            if(File.Exists(programFiles + "\\seaio32.dll") == false) return seaIOCards;
            IntPtr hDevice = IntPtr.Zero;

            SeaIOClassic comlink = new SeaIOClassic();

            int result = 0;
            // Probes device numbers 0 through 11. Each number that opens becomes one card, and
            // gaps in the numbering are skipped.
            for (int k = 0; k < 12; k++)
            {  
                result = comlink.OpenDevice((ushort)k);
                // A negative result means nothing opened at this number. Otherwise the result is
                // the handle stored in hDevice.
                if (result > -1)
                {  
                    //ADD A DEVICE TO THE COLLECTION
                    GPIO card = new GPIO();

                    SeaIOClassic.AdapterInfo adapterInfo = new SeaIOClassic.AdapterInfo();
                    adapterInfo = comlink.GetAdapterInfo((int)result);

                    card.Index = k;
                    card.ID = k;
                    card.hDevice = result;
                    card.Name = "Norrotec " + adapterInfo.CardNumber.ToString() + " IO Device (" + k + ")";
                    card.Manufacturer = "Norrotec";
                    // Input ports count as optos and output ports count as relays.
                    card.NumOptos = (int)adapterInfo.PortInCount;
                    card.NumRelays = (int)adapterInfo.PortOutCount;
                    card.Port = k;

                    seaIOCards.Add(card);
                }
            }

            return seaIOCards;
        }
    }
}
