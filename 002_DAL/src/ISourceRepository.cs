/*
 * Declares reading sources for a count with an isRightSource flag, copying them, and saving one by
 * sourceID or both sets, sources and sources_right, together; saves return strings.
 */
using System.Collections.ObjectModel;
using Model;

namespace DAL
{
    public interface ISourceRepository
    {
        ObservableCollection<Source> GetSources(int numSources, bool isRightSource);
        ObservableCollection<Source> GetSourcesCopy(ObservableCollection<Source> _sources);
        string SaveSource(Source source, int sourceID);
        string SaveSources(ObservableCollection<Source> sources, ObservableCollection<Source> sources_right);
    }
}
