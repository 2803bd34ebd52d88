/*
 * Answers whether the setup files a working server needs are present, each check creating a new
 * repository and passing on its answer. AllSetupFilesExist stops at the first missing file,
 * checking the audio devices file, then the bin file, then the source file.
 */
using DAL;
using EW_Server.IOC;
using GalaSoft.MvvmLight.Ioc;
using System.Windows;

namespace EW_Server.Services.SetupWizardServices
{
    public class CheckForSetupFilesService
    {
        public CheckForSetupFilesService()
        {

        }

        public bool AllSetupFilesExist()
        {
            if (!AudioDevicesFileExists())
                return false;

            if (!BinFileExists())
                return false;

            // SourceFileExists returns a count rather than a flag, so only a value above zero
            // passes; zero or a negative value makes the whole check false.
            if (SourceFileExists() > 0)
                return true;

            return false;
        }

        public bool AudioDevicesFileExists()
        {
            SoundcardRepository sr = new SoundcardRepository();
            return sr.AudioDevicesFileExists();
        }

        public int SourceFileExists()
        {
            SourceRepository sr = new SourceRepository();
            return sr.SourceFileExists();
        }

        public bool BinFileExists()
        { 
            BinRepository br = new BinRepository();
            return br.BinFileExists();
        }

        /// <summary>
        /// This check and the SMTP config check below are not part of AllSetupFilesExist.
        /// </summary>
        internal bool ServerInfoFileExists()
        {
            IServerInfoRepository sir = new ServerInfoRepository();
            return sir.ServerInfoFileExists();
        }

        internal bool SMTPConfigFileExists()
        {
            IMessagingRepository smtpr = new MessagingRepository();
            return smtpr.SMTPConfigFileExists();
        }
    }
}
