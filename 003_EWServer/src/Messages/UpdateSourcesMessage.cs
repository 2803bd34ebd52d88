/*
 * Carries both full source collections, AllSources and AllSources_Right, stored by reference
 * rather than copied, so receivers see the same live lists.
 */
using Model;
using System.Collections.ObjectModel;

namespace EW_Server.Messages
{
    class UpdateSourcesMessage
    {
        public UpdateSourcesMessage(ObservableCollection<Source> allSources, ObservableCollection<Source> allSources_Right)
        {
            AllSources = allSources;
            AllSources_Right = allSources_Right;
        }

        public ObservableCollection<Source> AllSources { get; private set; }
        public ObservableCollection<Source> AllSources_Right { get; private set; }
    }
}
