using System.Collections.ObjectModel;
using Model;

namespace DAL
{
    public interface IMessagingRepository
    {
        void SaveSMTPSettings(SMTPConfig smtpConfig);
        SMTPConfig GetSMTPSettings();
        /// <summary>
        /// Lets callers check for saved SMTP settings before reading them.
        /// </summary>
        bool SMTPConfigFileExists();
        /// <summary>
        /// Recipients can be saved as a whole list or added, edited and deleted one at a time.
        /// </summary>
        void SaveMessageRecipients(ObservableCollection<MessageRecipient> messageRecipients);
        ObservableCollection<MessageRecipient> GetMessageRecipients();
        void AddMessageRecipient(MessageRecipient messageRecipient);
        void DeleteMessageRecipient(MessageRecipient messageRecipient);
        void EditMessageRecipient(MessageRecipient messageRecipient);
        void SaveMessagingItems(ObservableCollection<MessageItem> messageItems);
        ObservableCollection<MessageItem> GetMessageItems();
    }
}
