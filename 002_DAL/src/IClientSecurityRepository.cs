/*
 * Declares one operation that creates the client security file and returns an ERROR.
 */
using static EW.Errors;

namespace DAL
{
    public interface IClientSecurityRepository
    {
        ERROR CreateClientSecurityFile();
    }
}
