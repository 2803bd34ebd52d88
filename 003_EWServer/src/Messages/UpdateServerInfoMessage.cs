using Models;

namespace EW_Server.Messages
{
    /// <summary>
    /// ServerInfo here comes from the Models namespace, not from Model.
    /// </summary>
    class UpdateServerInfoMessage
    {
        public UpdateServerInfoMessage(ServerInfo serverInfo)
        {
            this.ServerInfo = serverInfo;
        }

        public ServerInfo ServerInfo { get; private set; }
    }
}
