/*
 * Declares storage for SMTP settings, the message recipient list and message items, with a check
 * for whether the SMTP config file exists. Saving settings or the whole recipient list returns an
 * ERROR, while adding, editing or deleting one recipient and saving message items return nothing.
 */
using System.Collections.ObjectModel;
using Model;
using static EW.Errors;

namespace DAL
{
    public interface IMessagingRepository
    {
        ERROR SaveSMTPSettings(SMTPConfig smtpConfig);
        SMTPConfig GetSMTPSettings();
        bool SMTPConfigFileExists();
        ERROR SaveMessageRecipients(ObservableCollection<MessageRecipient> messageRecipients);
        ObservableCollection<MessageRecipient> GetMessageRecipients();
        void AddMessageRecipient(MessageRecipient messageRecipient);
        void DeleteMessageRecipient(MessageRecipient messageRecipient);
        void EditMessageRecipient(MessageRecipient messageRecipient);
        void SaveMessagingItems(ObservableCollection<MessageItem> messageItems);
        ObservableCollection<MessageItem> GetMessageItems();
    }
}
