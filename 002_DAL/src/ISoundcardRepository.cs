/*
 * Declares reading the selected soundcards for a number of sources or one by id, copying a
 * collection, and saving them, which returns a string.
 */
using System.Collections.ObjectModel;
using Model;

namespace DAL
{
    public interface ISoundcardRepository
    {
        ObservableCollection<Soundcard> GetSoundcardsSelected(int numSources);
        Soundcard GetSoundcardSelectedBy_ID(int id);
        ObservableCollection<Soundcard> GetSoundcardsSelectedCopy(ObservableCollection<Soundcard> _soundcardsSelected);
        string SaveSoundcardsForSources(ObservableCollection<Soundcard> soundcardForSources);
    }
}
