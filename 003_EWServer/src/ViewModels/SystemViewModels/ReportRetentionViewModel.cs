/*
 * Backs the report retention window; the class has no state or behavior, only an empty
 * constructor.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using EW_Server.Messages.SystemMessages;


namespace EW_Server.ViewModels.SystemViewModels
{
    public class ReportRetentionViewModel : ViewModelBase
    {

        public ReportRetentionViewModel()
        {
        }
    }
}
