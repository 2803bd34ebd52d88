/*
 * Declares opening and saving AppSettings; saving reports its outcome as an ERROR.
 */
using Model;
using static EW.Errors;

namespace DAL.SystemSettings
{
    public interface IAppSettingsRepository
    {
        AppSettings OpenAppSettings();
        ERROR SaveAppSettings(AppSettings AppSettings);
    }
}
