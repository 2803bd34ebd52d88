/*
 * Backs the About view and exposes the application configuration as a read-only AppConfig
 * property; construction runs LoadModels once.
 */
using Model;
using GalaSoft.MvvmLight.Ioc;
using EW_Server.IOC;
using GalaSoft.MvvmLight.Messaging;

namespace EW_Server.ViewModels.SystemViewModels
{
    public class AboutViewModel
    {
        #region Constructor
        public AboutViewModel()
        {
            LoadModels();
        }
        #endregion

        #region Models
        public AppConfig AppConfig { get; }
        #endregion

        #region Load Functions
        private void LoadModels()
        {
        }
        #endregion
    }
}
