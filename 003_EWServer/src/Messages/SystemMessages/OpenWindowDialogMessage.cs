/*
 * Requests that a window be opened by name, with optional extras: a tag, a parameter string, up to
 * two objects and an option flag. The five constructors fill different subsets. Any property a
 * constructor skips keeps its default of null, zero or false, so receivers must not assume that
 * Parameter, Obj, Obj_2 or Option were supplied.
 */
using Model;

namespace EW_Server.Messages.SystemMessages
{
    class OpenWindowDialogMessage
    {
        public OpenWindowDialogMessage(string windowName, int tag, string parameter, object obj, bool option)
        {
            this.WindowName = windowName;
            this.Tag = tag;
            this.Parameter = parameter;
            this.Obj = obj;
            this.Option = option;
        }

        public OpenWindowDialogMessage(string windowName, int tag, string parameter, object obj, object obj_2, bool option)
        {
            this.WindowName = windowName;
            this.Tag = tag;
            this.Parameter = parameter;
            this.Obj = obj;
            this.Obj_2 = obj_2;
            this.Option = option;
        }

        /// <summary>
        /// The argument order here puts the object before the tag, unlike the first two
        /// constructors, where the tag comes second.
        /// </summary>
        public OpenWindowDialogMessage(string windowName, object obj, int tag)
        {
            this.WindowName = windowName;
            this.Tag = tag;
            this.Obj = obj;
        }

        public OpenWindowDialogMessage(string windowName, object obj, object obj_2, int tag)
        {
            this.WindowName = windowName;
            this.Tag = tag;
            this.Obj = obj;
            this.Obj_2 = obj_2;
        }

        public OpenWindowDialogMessage(string windowName)
        {
            this.WindowName = windowName;
        }


        public string WindowName { get; private set; }
        public int Tag { get; private set; }
        public string Parameter { get; private set; }
        public object Obj { get; private set; }
        public object Obj_2 { get; private set; }
        public bool Option { get; private set; }
    }
}
