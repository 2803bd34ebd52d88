/*
 * Names the window to close either by instance or by name; each constructor sets only one of the
 * two, leaving the other null.
 */
using System.Windows;

namespace EW_Server.Messages
{
    public class CloseWindowMessage
    {
        public CloseWindowMessage(Window windowToClose)
        {
            this.WindowToClose = windowToClose;
        }

        public CloseWindowMessage(string windowNameToClose)
        {
            this.WindowNameToClose = windowNameToClose;
        }

        public Window WindowToClose { get; private set; }
        public string WindowNameToClose { get; private set; }
    }
}
