/*
 * Declares an internal service class with an empty constructor and no fields or methods, so it has
 * no behavior.
 */
using GalaSoft.MvvmLight.Messaging;
using EW;
using static EW.Enums;
using EW_Server.Messages.EventLoggingMessages;
using Model;
using static EW.Errors;

namespace EW_Server.Services.IOServices
{
    class GetPathService
    {
        public GetPathService()
        {
            
        }
    }
}
