using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;
using System.Collections.ObjectModel;

namespace EW_Server.Services.RecordButtonServices
{
    /// <summary>
    /// The RecordButtonService class provides access to Record buttons
    /// </summary>
    public class RecordButtonService
    {
        public RecordButtonService()
        {
        }

        /// <summary>
        /// Gets Left buttons.
        /// </summary>
        public ObservableCollection<RecordButtonParam> GetRecordButtons(int numSources)
        {
            // Holds one new parameter object per source. A count of zero or below gives an empty
            // list.
            ObservableCollection<RecordButtonParam> list = new ObservableCollection<RecordButtonParam>();

            // Assign the buttons to the source VU meter
            for (int i = 0; i < numSources; i++)
            {
                // a parameter object must be passed to make a viable instance
                RecordButtonParam rbp = new RecordButtonParam();
                list.Add(rbp);
            }

            return list;
        }


        /// <summary>
        /// Sets all the Record button states to OFF.
        /// </summary>
        public void SetAllRecordButtonsToOff(ObservableCollection<RecordButtonParam> recordButtonParams, 
            ObservableCollection<RecordButtonParam> recordButtonParams_Right)
        {
            // This isn't certain, but if a record control has not been assigned yet
            // it may be better to have it listening for any of the messages
            // until a source has been setup for recording.
            // Thereafter, it can be restricted to only the setup functions
            foreach (var item in recordButtonParams)
            {
                // Only the four availability flags are cleared, and any other state of the button
                // parameters is left as it is. The left and right lists are cleared the same way.
                item.IsAvailable_Log = false;
                item.IsAvailable_Manual = false;
                item.IsAvailable_Remote = false;
                item.IsAvailable_Scheduled = false;
                
            }
            foreach (var item_right in recordButtonParams_Right)
            {
                item_right.IsAvailable_Log = false;
                item_right.IsAvailable_Manual = false;
                item_right.IsAvailable_Remote = false;
                item_right.IsAvailable_Scheduled = false;
            }
        }
    }
}
