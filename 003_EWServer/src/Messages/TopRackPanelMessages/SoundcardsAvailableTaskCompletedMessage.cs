/*
 * Reports the soundcards-available task's outcome as one completion flag, set by the constructor.
 */
namespace EW_Server.Messages.TopRackPanelMessages
{
    class SoundcardsAvailableTaskCompletedMessage
    {
        public SoundcardsAvailableTaskCompletedMessage(bool completed)
        {
            this.Completed = completed;
        }

        public bool Completed { get; private set; }
    }
}
