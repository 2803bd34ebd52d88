/*
 * Wraps one server info object, set once by the constructor, for receivers to apply.
 */
using Model;

namespace EW_Server.Messages
{
    class UpdateServerInfoMessage
    {
        public UpdateServerInfoMessage(ServerInfo serverInfo)
        {
            this.ServerInfo = serverInfo;
        }

        public ServerInfo ServerInfo { get; private set; }
    }
}
