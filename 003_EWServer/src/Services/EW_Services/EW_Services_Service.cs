/*
 * Starts and stops external service host processes. StartServices launches EWServiceHost from its
 * folder under the 32-bit Program Files directory unless a process with that name is already
 * running. StopServices kills EWServiceHost and EWRemoteServiceHost when each is found. Every
 * process check or lookup creates a new ProcessStateService.
 */
using System;
using System.Diagnostics;

using Norrotec;

namespace EW_Server.Services.EW_Services
{
    public class EW_Services_Service
    {
        public EW_Services_Service() { }

        public bool StartServices()
        {
            bool startedEW = StartService("\\EchoWave Latitude Services", "EWServiceHost");
            // This second result is fixed to true, so StartServices returns only the outcome of
            // starting EWServiceHost.
            bool startedEWLive = true;

            if (startedEW & startedEWLive)
                return true;

            return false;
        }

        public void StopServices()
        {

            if (CheckForRunningProcess("EWServiceHost"))
            {
                Process proc = GetRunningProcess("EWServiceHost");
                // Kill asks the process to end but does not wait for it. Only the single Process
                // returned by GetRunningProcess is killed.
                proc.Kill();
                proc.Dispose();
            }

            if (CheckForRunningProcess("EWRemoteServiceHost"))
            {
                Process proc = GetRunningProcess("EWRemoteServiceHost");
                proc.Kill();
                proc.Dispose();
            }
        }

        private bool StartService(string path, string service)
        {
            // An already running process counts as success and is not restarted.
            if (CheckForRunningProcess(service) == false)
            {
                string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);

                // The path argument must begin with a backslash because it is appended directly to
                // the Program Files folder. The result is that folder, then path, then a
                // backslash, then the service name and ".exe".
                string servicePath = programFiles + path + "\\" + service + ".exe";

                //FILE EXISTANCE CHECK WHEN STARTING SERVICE
                if (System.IO.File.Exists(servicePath))
                {
                    Process newProcess = new Process();
                    newProcess.StartInfo.FileName = servicePath;
                    newProcess.StartInfo.Arguments = "";
                    newProcess.StartInfo.UseShellExecute = false;
                    newProcess.StartInfo.CreateNoWindow = true;
                    newProcess.StartInfo.RedirectStandardOutput = false;
                    newProcess.StartInfo.Verb = "runas";
                    newProcess.Start();
                    // Success here means only that Start returned; the service's own startup is
                    // not awaited or checked.
                    return true;
                }
                else
                {
                    //ERROR STARTING SERVICE IN SERVICE HANDLER
                    Model.EventReportItem item = new Model.EventReportItem();
                    item.TimeStamp = DateTime.Now;
                    item.Type = EW.Enums.REPORT_TYPE.REPORT_SYSTEM;
                    // A missing executable is logged as a file-not-found error and reported to the
                    // caller as failure.
                    item.Error = EW.Errors.ERROR.IO_FILE_NOT_FOUND_ERROR;
                    item.Details = "Could not start EchoWave Service";
                    item.Severity = EW.Errors.SEVERITY.ERROR;
                    Messages.EventLoggingMessages.EventLoggingMessage m = new Messages.EventLoggingMessages.EventLoggingMessage(item);
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<Messages.EventLoggingMessages.EventLoggingMessage>(m);
                    return false;
                }
            }

            return true;
        }

        private bool CheckForRunningProcess(string process)
        {
            Services.SystemServices.ProcessStateService service = new Services.SystemServices.ProcessStateService();

            if (service.ProcessIsRunning(process))
            {
                return true;
            }

            return false;
        }

        private Process GetRunningProcess(string process)
        {
            Services.SystemServices.ProcessStateService service = new Services.SystemServices.ProcessStateService();

            return service.GetProcess(process);
        }
    }
}
