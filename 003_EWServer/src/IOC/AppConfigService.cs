using Model;

namespace EW_Server.IOC
{
    /// <summary>
    /// Service for handling the AppConfig
    /// </summary>
    public class AppConfigService : IAppConfigService
    {
        #region Public Fields

        /// <summary>
        /// This is null until SetAppConfig runs. Until then GetNumberOfSources throws
        /// NullReferenceException, so SetAppConfig has to be called first.
        /// </summary>
        public AppConfig AppConfig;        

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public AppConfigService() { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the AppConfig
        /// </summary>
        /// <param name="appConfig"></param>
        public void SetAppConfig(AppConfig appConfig)
        {
            // Stores the reference as given and sends no message.
            AppConfig = appConfig;
        }
                
        /// <summary>
        /// Gets the # of Sources
        /// </summary>
        /// <returns></returns>
        public int GetNumberOfSources()
        {
            return AppConfig.NumSources;
        }

        #endregion
    }
}
