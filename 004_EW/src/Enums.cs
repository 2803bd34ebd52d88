/*
 * Groups the program's enumerations as nested types of one class, with a reflection helper that
 * turns any enum member into display text. The helper reads the DescriptionAttribute on the
 * member's field and falls back to the member's name, so described and undescribed members can sit
 * side by side. Members without explicit values number from zero in declaration order. An explicit
 * assignment restarts that count, and this fixes the stored integer behind each name.
 */
using System;
using System.ComponentModel;

namespace EW
{
    /// <summary>
    /// Holds no instance state: the enums are reached as nested types, for example
    /// Enums.RECORD_TYPE, and the helper is static.
    /// </summary>
    public class Enums
    {
        public Enums() { }

        /// <summary>
        /// Returns the Description text of value's member, or its name when it has none; for
        /// example RECORD_TYPE.Log gives "Log Record" while RECORD_TYPE.CUSTOM gives "CUSTOM". A
        /// blank Description is returned as given, so a member like EVENT.NONE yields an empty
        /// string, not its name.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            // Looks the member up by the name ToString returns, so value must be non-null and a
            // single declared member; an undefined number such as (RECORD_STATE)9 formats as "9"
            // and matches no field.
            System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());
            // Only attributes declared directly on the field are read, and the returned array is
            // typed to the requested DescriptionAttribute, which is what lets the cast hold.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            // When several descriptions are present, only the first one is used.
            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }

        #region ENUM DECLARATIONS

        #region AUDIO SOURCE

        /// <summary>
        /// Four modes numbered 0 to 3, each with a Description, so none of them displays under its
        /// raw name.
        /// </summary>
        public enum CHANNEL_MODE { [Description("Stereo")] STEREO, [Description("Mono (L + R)")] MONO_L_PLUS_R, [Description("Mono (L Only)")] MONO_L_TO_STEREO, [Description("Mono (R Only)")] MONO_R_TO_STEREO };

        /// <summary>
        /// No descriptions here, so the helper returns the names as written.
        /// </summary>
        public enum DUAL_MONO_MODE { DUAL_MONO_NONE, DUAL_MONO_LEFT, DUAL_MONO_RIGHT }

        #endregion

        #region BIN

        /// <summary>
        /// Values run from CLEAR at 0 to CRITICAL at 3 in declaration order.
        /// </summary>
        public enum BIN_DISKSPACE_ALARM { [Description("Clear")] CLEAR, [Description("Warning!")] WARNING, [Description("Alarm!")] ALARM, [Description("Critical!")] CRITICAL };

        /// <summary>
        /// With no descriptions, the helper returns these names with their underscores.
        /// </summary>
        public enum BIN_TYPE { Logger, Remote, Archive_Logger, Archive_Remote };

        #endregion

        #region EVENT

        /// <summary>
        /// The first block numbers implicitly: NONE is 0 and LogRecordStateChanged is 6.
        /// </summary>
        public enum EVENT { [Description("")] NONE,

                            [Description("Application State Changed")] APPLICATION_STATE_CHANGED, 
                            [Description("Application Start Complete")] ApplicationStartComplete,
                            [Description("Disk Cleanup")] DISK_CLEANUP,
                            [Description("Silence State Changed")] SilenceStateChanged,
                            [Description("Remote Record State Changed")] RemoteRecordStateChanged,
                            [Description("Log Record State Changed")] LogRecordStateChanged,

                            /// <summary>
                            /// Restarts numbering at 101, so DIRECTORY_ARCHIVED is 102 and
                            /// DIRECTORY_CREATED is 103; inserting a member in this block shifts
                            /// the values after it.
                            /// </summary>
                            [Description("Directory Deleted")] DIRECTORY_DELETED = 101, 
                            [Description("Directory Archived")] DIRECTORY_ARCHIVED, 
                            [Description("Directory Created")] DIRECTORY_CREATED,
                            
                            /// <summary>
                            /// Restarts again at 121: TEST is 122, ERROR 123 and SELF_CHECK_TOP
                            /// 124, the last having no description and so displaying by name.
                            /// </summary>
                            [Description("File Created")] FILE_CREATED = 121,
                            [Description("Test")] TEST, 
                            [Description("Error")] ERROR, SELF_CHECK_TOP
                          };

        /// <summary>
        /// Nine states numbered 0 to 8; None carries a blank description and so displays as empty
        /// text.
        /// </summary>
        public enum EVENT_STATE { [Description("")] None, [Description("Started")] Started, [Description("Shutdown By User")] ShutdownByUser, [Description("Stopped")] Stopped, [Description("With Errors")] WithErrors, [Description("Detected")] Detected, [Description("Alarm")] Alarm, [Description("Cleared")] Cleared, [Description("Successful")] Successful }

        #endregion

        #region GPIO_INTERFACE_DEVICE

        /// <summary>
        /// Only the first five members are described; the USB members and MICROSOFT display under
        /// their names.
        /// </summary>
        public enum GPIO_TYPE { [Description("Text File")] TEXT_FILE, [Description("XML File")] XML_FILE, [Description("NexGen")] NEXGEN, [Description("Wheatnet-IP")] WHEATNET_IP, [Description("Norrotec")] NORROTEC, USB_IN_WITH_ENHANCED_SERIAL_HEADER, USB_IN_WITHOUT_ENHANCED_SERIAL_HEADER, USB_OUT, MICROSOFT  };

        #endregion

        #region LICENSE
        /// <summary>
        /// PENDING is 0 and AUTHENTICATED is 6; several failure descriptions are full sentences
        /// ending in a period, unlike most descriptions here.
        /// </summary>
        public enum LICENSE_AUTHENTICATION { [Description("Pending")] PENDING, [Description("License registered to another MAC address")] INCORRECT_MAC_ADDRESS, [Description("Connection to database was not found.")] ERROR_DB_CONNECTION, [Description("License not found in database.")] NOT_FOUND, [Description("License expired.")] EXPIRED, [Description("License expired and extension surpassed")] SHUTDOWN, [Description("Authenticated")] AUTHENTICATED };
        #endregion

        #region MESSAGING

        /// <summary>
        /// Twelve members numbered 0 to 11, every one described.
        /// </summary>
        public enum MESSAGING_TYPE { [Description("None")] NONE, 
                                     [Description("Test")] TEST, 
                                     [Description("Silence Detected")] SILENCE, 
                                     [Description("Silence Alert Cleared")] SILENCE_CLEARED, 
                                     [Description("System Error")] SYSTEM_ERROR,
                                     [Description("Disk Full Warning")] SYSTEM_DISK_FULL_WARNING,
                                     [Description("Disk Full Alarm")] SYSTEM_DISK_FULL_ALARM,
                                     [Description("EchoWave License Warning")] SYSTEM_LICENSE_WARNING,
                                     [Description("EchoWave License Alarm")] SYSTEM_LICENSE_ALARM,
                                     [Description("EchoWave Shutdown Warning")] SYSTEM_SHUTDOWN,
                                     [Description("Security Login Success")] SECURITY_LOGIN_SUCCESS, 
                                     [Description("Security Login Failure")] SECURITY_LOGIN_FAILURE  };

        /// <summary>
        /// Seven members, 0 to 6, every one described.
        /// </summary>
        public enum REMOTE_COMMAND_TRIGGER { [Description("None")] NONE, [Description("Silence Detected")] SILENCE, [Description("System Error")] SYSTEM_ERROR, [Description("Disk Full Warning")] DISK_FULL_WARNING, [Description("Disk Full Alarm")] DISK_FULL_ALARM, [Description("Recording In Progress")] RECORD_IN_PROGRESS, [Description("Recording Stopped")] RECORD_NOT_IN_PROGRESS }

        /// <summary>
        /// Six actions numbered 0 to 5, every one described.
        /// </summary>
        public enum REMOTE_EVENT_ACTION { [Description("None")] NONE, [Description("Log Only")] LOG_ONLY, [Description("Start")] START, [Description("Stop")] STOP, [Description("Start and Stop")] START_STOP, [Description("Start and Stop (Invert)")] START_STOP_INVERT };

        /// <summary>
        /// Three members numbered 0 to 2.
        /// </summary>
        public enum RECORED_RETENTION_TYPE { [Description("Local Events")] REPORT_LOCAL_EVENT, [Description("Errors")] REPORT_ERROR, [Description("Remote Events")] REPORT_REMOTE_EVENT };

        /// <summary>
        /// NONE is last at 7 and has no description, unlike the described NONE members elsewhere
        /// that sit at 0.
        /// </summary>
        public enum REPORT_TYPE { [Description("All Events")] REPORT_ALL, [Description("All Local Errors And Events")] REPORT_ALL_LOCAL, [Description("All Remote Events")] REPORT_ALL_REMOTE, [Description("Errors")] REPORT_ERROR, [Description("Events (Local Only)") ]REPORT_EVENT, [Description("Silence Alerts")] REPORT_SILENCE, [Description("System Events")] REPORT_SYSTEM, NONE };

        #endregion

        #region RECORDING

        /// <summary>
        /// NONE is 0 with a blank description, START 1 and STOP 2.
        /// </summary>
        public enum RECORD_ACTION { [Description("")] NONE, [Description("Start")] START, [Description("Stop")] STOP };

        /// <summary>
        /// No descriptions; Disabled is 0 and Off is 4, and the helper returns these names.
        /// </summary>
        public enum RECORD_STATE { Disabled, Unavailable, Pending, On, Off };

        /// <summary>
        /// None sits at 4 between described members and has a blank description; CUSTOM and
        /// SPECTRUM, 5 and 6, have none and display by name.
        /// </summary>
        public enum RECORD_TYPE { [Description("Manual Record")] Manual, [Description("Log Record")] Log, [Description("Remote Record")] Remote, [Description("New Log Segment Started")] Log_NewSegment, [Description("")] None, CUSTOM, SPECTRUM };

        /// <summary>
        /// Three frequencies numbered 0 to 2.
        /// </summary>
        public enum SCHEDULED_EVENT_FREQUENCY { [Description("One Time Only")] ONE_TIME_ONLY, [Description("Daily")] DAILY, [Description("Hourly")] HOURLY };

        /// <summary>
        /// TESTING, at 3, has no description and displays by name.
        /// </summary>
        public enum SCHEDULED_EVENT_STATUS { [Description("Active")] ACTIVE, [Description("Disabled")] DISABLED, [Description("Expired")] EXPIRED, TESTING };

        #endregion

        #region SERVER

        /// <summary>
        /// NONE, at 2, has no description, so it displays as its name.
        /// </summary>
        public enum EXPORT_OPTION { [Description("Text (.txt)")] TEXT, [Description("Comma Delimited (.csv)")] CSV, NONE };

        /// <summary>
        /// Eight states numbered 0 to 7, none described.
        /// </summary>
        public enum SERVER_STATE { Valid, Valid_Legacy, Not_Valid, Not_Valid_Legacy, Not_Running, Not_Running_Legacy, Not_Found, Permission_Denied };

        /// <summary>
        /// Four tasks numbered 0 to 3, every one described.
        /// </summary>
        public enum ARCHIVE_TASK { [Description("Do Nothing")] DoNothing, [Description("Archive Only")] ArchiveOnly, [Description("Delete Only")] DeleteOnly, [Description("Archive And Delete")] ArchiveAndDelete };

        #endregion

        #region SYSTEM

        /// <summary>
        /// Thirteen undescribed values numbered 0 to 12.
        /// </summary>
        public enum PANEL_TYPE { Sources, Meters, Bins, Soundcards, Inputs, Outputs, SourcePanel_Log, SourcePanel_Remote, SMTP, ServerInfo, System, RECORD_BUTTON, METER_PANEL };

        #endregion
        #endregion
    }
}
