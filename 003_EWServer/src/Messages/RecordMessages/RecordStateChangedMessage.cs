/*
 * Bundles an integer tag, four enum values from EW.Enums (record type, dual-mono mode, channel
 * mode and action) and a SourceIDOnly flag. All six are positional constructor arguments with
 * private setters, so the payload cannot change after construction. The using static directive
 * lets the enum types be named without the Enums prefix.
 */
using static EW.Enums;

namespace EW_Server.Messages.RecordMessages
{
    public class RecordStateChangedMessage
    {
        public RecordStateChangedMessage(int tag, RECORD_TYPE record_Type, DUAL_MONO_MODE dualMonoMode,
            CHANNEL_MODE channelMode, RECORD_ACTION action, bool sourceIDOnly)
        {
            Tag = tag;
            Record_Type = record_Type;
            DualMonoMode = dualMonoMode;
            ChannelMode = channelMode;
            Action = action;
            SourceIDOnly = sourceIDOnly;
        }

        public int Tag { get; private set; }

        public RECORD_TYPE Record_Type { get; private set; }

        public DUAL_MONO_MODE DualMonoMode { get; private set; }

        public CHANNEL_MODE ChannelMode { get; private set; }

        public RECORD_ACTION Action { get; private set; }

        public bool SourceIDOnly { get; private set; }
    }
}
