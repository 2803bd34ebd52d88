/*
 * Edits the server serial number kept by IServerInfoRepository. The constructor loads the stored
 * value into both text fields, and Save is enabled only while the two entries match and are not
 * empty. Saving parses the text as a long, and only if that works writes it into the stored server
 * info.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using DAL;
using Model;

namespace EW_Server.ViewModels.Notification
{
    public class UpdateLicenseSerialNumberViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the parse result; a stored value below zero is treated by GetSerialNumber as no
        /// serial number.
        /// </summary>
        private long lSerialNumber = -1;
        private string serialNumber = "";
        private string serialNumberConfirm = "";

        public UpdateLicenseSerialNumberViewModel()
        {
            // Save must exist before GetSerialNumber runs, because the property setters it calls
            // invoke Save.RaiseCanExecuteChanged.
            Save = new RelayCommand(() => SaveSerialNumber(), CanSave);
            GetSerialNumber();
        }

        #region Commands
        public RelayCommand Save { get; private set; }

        private bool CanSave()
        {
            // For example, "123" and "123" give true, while "" and "" or "123" and "124" give
            // false.
            if (SerialNumber == SerialNumberConfirm && SerialNumber != "")
                return true;

            return false;
        }
        #endregion
        #region Model Commands
        public string SerialNumber
        {
            get { return serialNumber; }
            set
            {
                serialNumber = value;
                RaisePropertyChanged(() => SerialNumber);
                Save.RaiseCanExecuteChanged();
            }
        }

        public string SerialNumberConfirm
        {
            get { return serialNumberConfirm; }
            set
            {
                serialNumberConfirm = value;
                RaisePropertyChanged(() => SerialNumberConfirm);
                Save.RaiseCanExecuteChanged();
            }
        }
        #endregion

        private void SaveSerialNumber()
        {
            // Repeats the CanSave rule, so a direct call with entries that do not match does
            // nothing.
            if (SerialNumber != SerialNumberConfirm || SerialNumber == "")
                return;

            // Text that is not a number or is out of range, such as "12a", fails TryParse and
            // nothing is saved or reported.
            if (long.TryParse(SerialNumber, out lSerialNumber))
            {
                IServerInfoRepository sir = new ServerInfoRepository();
                // Reads the whole record, changes only SerialNumber and saves it back, so the
                // other fields keep their stored values.
                ServerInfo serverInfo = sir.GetServerInfo();

                serverInfo.SerialNumber = lSerialNumber;
                sir.SaveServerInfo(serverInfo);
            }
        }

        private void GetSerialNumber()
        {
            IServerInfoRepository sir = new ServerInfoRepository();

            // With no file, both fields stay "", so Save starts disabled.
            if (sir.ServerInfoFileExists()) {
                ServerInfo serverInfo = sir.GetServerInfo();
                // Zero counts as a valid number and is shown; a negative value is shown as empty
                // fields.
                if (serverInfo.SerialNumber > -1)
                {
                    SerialNumber = serverInfo.SerialNumber.ToString();
                    SerialNumberConfirm = serverInfo.SerialNumber.ToString();
                }
                else { 
                    SerialNumber = "";
                    SerialNumberConfirm = "";
                }
            }
        }
    }
}
