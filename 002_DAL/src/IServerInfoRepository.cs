/*
 * Declares reading and saving one ServerInfo, plus a check that its file exists.
 */
using Model;
using static EW.Errors;

namespace DAL
{
    public interface IServerInfoRepository
    {
        ERROR SaveServerInfo(ServerInfo serverInfo);
        ServerInfo GetServerInfo();
        bool ServerInfoFileExists();
    }
}
