using Model;
using NAudio.Wave;

namespace EW_Server.IOC
{
    /// <summary>
    /// Provides various services to AppConfigViewModel.
    /// </summary>
    public interface IAppConfigService
    {
        /// <summary>
        /// Sets the application configuration.
        /// </summary>
        /// <param name="appConfig">The application configuration.</param>
        void SetAppConfig(AppConfig appConfig);

        /// <summary>
        /// Gets the number of application configuration sources.
        /// </summary>
        /// <returns></returns>
        int GetNumberOfSources();
    }
}
