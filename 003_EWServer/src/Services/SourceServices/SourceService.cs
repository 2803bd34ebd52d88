using EW;
using EW_Server.IOC;
using GalaSoft.MvvmLight.Ioc;
using Model;
using System.Collections.ObjectModel;

namespace EW_Server.Services.SourceServices
{
    /// <summary>
    /// The SourceService class provides access to application Source data.
    ///
    /// </summary>
    public class SourceService
    {
        public SourceService()
        {
        }

        /// <summary>
        /// Get an already initialized list of CalneVel sources send it to the
        /// destination ViewModel for use in databinding.
        /// </summary>
        public ObservableCollection<Source> GetAllActiveSources()
        {
            ObservableCollection<Source> sources = new ObservableCollection<Source>();

            // Create the Item groups and Items for the databinding
            IAppConfigService appConfigService = SimpleIoc.Default.GetInstance<IAppConfigService>();

            IRackService rackService = SimpleIoc.Default.GetInstance<IRackService>();
            ObservableCollection<Source> rackSources = rackService.GetSources();
            ObservableCollection<Source> rackSources_Right = rackService.GetSources_Right();

            int numSources = appConfigService.GetNumberOfSources();

            // Source IDs are walked in order from 0 to numSources-1. A left source matches ID i
            // and its right partner ID i + 100, so each left source is listed before its right
            // one.
            for (int i = 0; i < numSources; i++)
            {
                foreach (Source src in rackSources)
                {
                    // Only the first source with the matching ID is considered. If it is missing
                    // or disabled, no other entry with that ID is added.
                    if (src.SourceID == i)
                    {
                        if (src.SourceExists && src.SourceEnabled)
                            sources.Add(src);
                        break;
                    }
                }

                foreach (Source src_r in rackSources_Right)
                {
                    if (src_r.SourceID == (i + 100))
                    {
                        if (src_r.SourceExists && src_r.SourceEnabled)
                            sources.Add(src_r);
                        break;
                    }
                }
            }

            return sources;
        }
    }
}
