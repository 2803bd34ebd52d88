/*
 * Checks the Model types one behaviour at a time with xUnit facts. The facts cover the
 * file-type-to-extension mapping and the display name derived from a source ID. They also check
 * that copy constructors do not share lists or arrays with the original, and that XML
 * serialization keeps settings but not the delay queues. The rest cover the text of a MessageItem,
 * the optional alarm clearing when a Meter is copied, and the dirty flag on GPIO.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Model;
using Model.Services;
using Xunit;
using static EW.Enums;

namespace EW.Tests
{
    public class ModelTests
    {
        [Fact]
        public void GetFileType_GivesTheNamesFirstThreeLettersAndWavForAnUnknownType()
        {
            ParameterService parameterService = new ParameterService();
            // Index 0 maps to "wav" and 3 to "ogg"; an index past the known types, such as 9,
            // falls back to "wav".
            Assert.Equal("wav", parameterService.GetFileType(0));
            Assert.Equal("ogg", parameterService.GetFileType(3));
            Assert.Equal("wav", parameterService.GetFileType(9));
        }

        [Fact]
        public void Source_SaveExtensionsFollowEachModesFileType()
        {
            // Each mode takes its extension from its own file type: log type 1 gives "mp3" and
            // remote type 2 gives "aac".
            Source source = new Source(0) { LogFileType = 1, RemoteFileType = 2 };
            Assert.Equal("mp3", source.LogSaveExtension);
            Assert.Equal("aac", source.RemoteSaveExtension);
        }

        [Fact]
        public void Source_NumberAndNameCountsFromOneAndMarksRightSources()
        {
            // The displayed number is the ID plus one, so ID 2 shows as 3. IDs from 100 up are
            // right sources: 102 shows as 3 with an R, while 2 shows no R.
            Assert.Equal("3 - Source 3", new Source(2).SourceNumberAndName);
            Assert.Equal("3R - Studio B", new Source(102) { SourceName = "Studio B" }.SourceNumberAndName);
        }

        [Fact]
        public void Source_CopyIsIndependentOfTheOriginal()
        {
            Source source = new Source(1);
            // A copy that shared the original's delay-queue list would make the second assert
            // fail, so this also checks that the list is a separate instance.
            Source copy = new Source(source);
            copy.Offset = 15;
            copy.RemoteDelayQueue_Start.Add(DateTime.Now);

            Assert.Equal(0, source.Offset);
            Assert.Empty(source.RemoteDelayQueue_Start);
        }

        [Fact]
        public void ScheduledEvent_CopyIsIndependentOfTheOriginal()
        {
            ScheduledEvent scheduledEvent = new ScheduledEvent(true);
            // Days and Hours must be arrays of the copy's own; with shared arrays, clearing the
            // copy's entries would clear the original's too.
            ScheduledEvent copy = new ScheduledEvent(scheduledEvent);
            copy.Days[1] = false;
            copy.Hours[5] = false;

            Assert.True(scheduledEvent.Days[1]);
            Assert.True(scheduledEvent.Hours[5]);
        }

        [Fact]
        public void Soundcard_CopyKeepsTheInputCounts()
        {
            // The copy must carry all three input counts.
            Soundcard copy = new Soundcard(new Soundcard(true) { maxInputs_Line_ASI = 4, maxInputs_AES_ASI = 2, maxInputs_MIC_ASI = 2 });
            Assert.Equal(new[] { 4, 2, 2 }, new[] { copy.maxInputs_Line_ASI, copy.maxInputs_AES_ASI, copy.maxInputs_MIC_ASI });
        }

        [Fact]
        public void Source_XmlRoundTripKeepsSettingsAndDropsTheDelayQueues()
        {
            // ID 101 is a right source, so after reading it back its default name and number show
            // as 2R.
            Source source = new Source(101) { LogFileType = 3, LogArchivePath = "/archive", StartDelay = 2000 };
            source.RemoteDelayQueue_Stop.Add(DateTime.Now);
            // XmlSerializer needs a public parameterless constructor, so Source must keep one for
            // this round trip.
            XmlSerializer serializer = new XmlSerializer(typeof(Source));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, source);

            Source read = (Source)serializer.Deserialize(new StringReader(writer.ToString()));

            Assert.Equal(3, read.LogFileType);
            Assert.Equal("/archive", read.LogArchivePath);
            Assert.Equal(2000, read.StartDelay);
            Assert.Equal("2R - Source 2R", read.SourceNumberAndName);
            // One entry was added to the stop queue before writing, so an empty queue after
            // reading shows that the queue is not serialized.
            Assert.Empty(read.RemoteDelayQueue_Stop);
        }

        [Fact]
        public void MessageItem_TakesItsTextFromTheTypeAndEndsSourceMessagesWithTheSourceNumber()
        {
            // With the type alone, the subject and the message are the same fixed text.
            MessageItem shutdown = new MessageItem(MESSAGING_TYPE.SYSTEM_SHUTDOWN);
            Assert.Equal("EchoWave Shutdown Warning", shutdown.Subject);
            Assert.Equal("EchoWave Shutdown Warning", shutdown.Message);

            // Source ID 2 appears as number 3 at the end of the message, after the source name,
            // while SourceID keeps the raw 2.
            MessageItem silence = new MessageItem(MESSAGING_TYPE.SILENCE, "Studio A", 2);
            Assert.EndsWith("Studio A (3)", silence.Message);
            Assert.Equal(2, silence.SourceID);
        }

        [Fact]
        public void Meter_CopyClearsSilenceAlarmsOnlyWhenAsked()
        {
            Meter meter = new Meter { SDAlarm_Left = true, SDAlarm_LR = true, SDAlarmPending_Right = true, SDThreshold_Left = -40 };

            // The bool chooses whether the alarm and pending flags are cleared; thresholds are
            // copied in both cases.
            Meter kept = new Meter(meter, false);
            Meter cleared = new Meter(meter, true);

            Assert.True(kept.SDAlarm_Left && kept.SDAlarm_LR && kept.SDAlarmPending_Right);
            Assert.False(cleared.SDAlarm_Left || cleared.SDAlarm_LR || cleared.SDAlarmPending_Right);
            Assert.Equal(-40, cleared.SDThreshold_Left);
        }

        [Fact]
        public void GPIO_ChangingASettingMarksTheDeviceForSaving()
        {
            GPIO gpio = new GPIO();
            Assert.False(gpio.IsDirty);

            // Changing any setting, Port here, sets IsDirty.
            gpio.Port = 55776;

            Assert.True(gpio.IsDirty);
        }
    }
}
