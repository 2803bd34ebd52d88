/*
 * Carries a soundcard collection, an index and a source collection, all stored by reference in the
 * constructor. The index is not checked against either collection, so the receiver has to guard
 * its range.
 */
using System;
using Model;
using System.Collections.ObjectModel;

namespace EW_Server.Messages
{
    class SetupSoundcardSelectedSoundcardMessage
    {
        public SetupSoundcardSelectedSoundcardMessage(ObservableCollection<Soundcard> soundcardForSources, int index, ObservableCollection<Source> sources)
        {
            this.SoundcardForSources = soundcardForSources;
            this.Index = index;
            this.Sources = sources;
        }

        public ObservableCollection<Soundcard> SoundcardForSources { get; private set; }
        public int Index { get; private set; }
        public ObservableCollection<Source> Sources { get; private set; }
    }
}
