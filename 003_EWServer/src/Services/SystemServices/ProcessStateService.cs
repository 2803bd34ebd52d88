/*
 * Finds running processes whose names contain a given text, ignoring case. Both methods scan
 * Process.GetProcesses and stop at the first match. ProcessIsRunning reports whether a match
 * exists, and GetProcess returns the match or null.
 */
using System;
using System.Diagnostics;

namespace EW_Server.Services.SystemServices
{
    /// <summary>
    /// checks to verify various program states 
    /// </summary>
    public class ProcessStateService

    {

        public ProcessStateService()
        {

        }

        public bool ProcessIsRunning(String process)
        {
            // This is a substring match, so "note" also matches "notepad", and an empty string
            // matches the first process listed.
            foreach (Process clsProcess in Process.GetProcesses())
              if (clsProcess.ProcessName.ToLower().Contains(process.ToLower()))
               {
                  return true;
               }
            return false;
        }

        public Process GetProcess(String process)
        {
            foreach (Process clsProcess in Process.GetProcesses())
                if (clsProcess.ProcessName.ToLower().Contains(process.ToLower()))
                {
                    return clsProcess;
                }
            return null;
        }

    }
}
