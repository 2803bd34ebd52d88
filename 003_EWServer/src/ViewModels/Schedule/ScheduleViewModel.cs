/*
 * Defines an empty view model for the schedule view; it holds no state and its constructor does
 * nothing.
 */
using GalaSoft.MvvmLight;
using DAL;
using GalaSoft.MvvmLight.Messaging;
using EW_Server.Messages.ScheduledEventsMessages;
using EW;
using EW_Server.Messages.RackMessages;
using System.Timers;
using GalaSoft.MvvmLight.Command;

namespace EW_Server.ViewModels.Schedule
{
    public class ScheduleViewModel : ViewModelBase
    {
        public ScheduleViewModel()
        {
        }
    }
}
