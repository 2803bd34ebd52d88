/*
 * Carries no data, so only the type itself tells a receiver what the message means.
 */
namespace EW_Server.Messages.RackMessages
{
    public class UpdateViewMessage
    {        
        public UpdateViewMessage()
        {           
        }        
    }
}
