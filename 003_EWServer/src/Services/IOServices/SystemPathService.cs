/*
 * Gives the folder path used to reach the native Windows system directory.
 */
using System;
using System.IO;

namespace EW_Server.Services.IOServices
{
    public class SystemPathService
    {
        public SystemPathService()
        {
        }

        public static string NativeSystemPath
        {
            get
            {
                // On 64-bit Windows, Sysnative is the alias through which a 32-bit process reaches
                // the 64-bit System32 without file system redirection; a 64-bit process does not
                // see it. On 32-bit Windows, the plain System folder is returned.
                if (Environment.Is64BitOperatingSystem)
                {
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "Sysnative");
                }
                else
                    return Environment.GetFolderPath(Environment.SpecialFolder.System);
            }
        }
    }
}
