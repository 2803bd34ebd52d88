/*
 * Defines error codes and severity levels as enums nested in one class. A reflection helper maps a
 * member to its DescriptionAttribute text or, lacking one, to its name. Error codes are grouped by
 * hundreds, and the severities use explicit values from 101 upward apart from NONE at 0.
 */
using System;
using System.ComponentModel;

namespace EW
{
    public class Errors
    {
        public Errors() { }

        /// <summary>
        /// Works like the enum description helper: value must be non-null and a declared member.
        /// NO_ERROR's blank Description comes back as empty text, and SECURITY_LIC_ERR, which has
        /// none, returns its name.
        /// </summary>
        public static string GetErrorDescription(Enum value)
        {
            System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }

        #region ERROR
        /// <summary>
        /// Codes are grouped in hundreds: the 100s for recording, the 200s for file and folder IO,
        /// and the 300s for the database.
        /// </summary>
        public enum ERROR
        {
            [Description("")]
            NO_ERROR = 0,

            [Description("General record error.")]
            RECORD_GENERAL_ERROR = 100,
            [Description("Record Device not found.")]
            RECORD_DEVICE_NOT_FOUND = 101,
            [Description("Record Error - Source not enabled.")]
            SOURCE_NOT_ENABLED = 102,

            [Description("General IO error.")]
            IO_GENERAL_ERROR = 200,

            [Description("Error saving file.")]
            IO_SAVE_FILE_ERROR = 201,
            [Description("Error creating file.")]
            IO_CREATE_FILE_ERROR = 202,
            [Description("Error appending to file.")]
            IO_APPEND_FILE_ERROR = 203,
            [Description("Error opening file.")]
            IO_OPEN_FILE_ERROR = 204,
            [Description("File not found..")]
            IO_FILE_NOT_FOUND_ERROR = 205,
            [Description("Error renaming file.")]
            IO_RENAME_FILE_ERROR = 206,
            [Description("Error deleteing file.")]
            IO_DELETE_FILE_ERROR = 207,

            /// <summary>
            /// Folder codes start at 251 and jump from 253 to 256, so 254 and 255 are not assigned.
            /// </summary>
            [Description("Error creating folder.")]
            IO_CREATE_FOLDER_ERROR = 251,
            [Description("Error reading folder.")]
            IO_READ_FOLDER_ERROR = 252,
            [Description("Error copying folder contents.")]
            IO_COPY_FOLDER_ERROR = 253,
            [Description("Error deleting folder.")]
            IO_DELETE_FOLDER_ERROR = 256,

            [Description("Error connecting to database.")]
            DB_CONNECION_ERROR = 300,

            /// <summary>
            /// Takes no explicit value, so it is 301, one past DB_CONNECION_ERROR.
            /// </summary>
            SECURITY_LIC_ERR
        }
        #endregion

        #region SEVERITY
        /// <summary>
        /// INFORMATIONAL is 101 and CRITICAL 105, so a numeric comparison ranks CRITICAL highest
        /// and NONE, at 0, lowest.
        /// </summary>
        public enum SEVERITY
        {
            [Description("")] NONE = 0,
            [Description("Informational")] INFORMATIONAL = 101,
            [Description("Error!")] ERROR = 102,
            [Description("Warning!")] WARNING = 103,
            [Description("Severe!")] SEVERE = 104,
            [Description("Critical!")] CRITICAL = 105
        }
        #endregion
    }
}
