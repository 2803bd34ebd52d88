/*
 * Checks the two description helpers: each returns a member's label, an empty label as an empty
 * string, or the member name when the member has no label, and an undefined value throws
 * NullReferenceException.
 */
using System;
using EW;
using Xunit;

namespace EW.Tests
{
    public class DescriptionTests
    {
        [Fact]
        public void EnumDescription_TakesLabelEmptyLabelOrMemberName()
        {
            Assert.Equal("Mono (L Only)", Enums.GetEnumDescription(Enums.CHANNEL_MODE.MONO_L_TO_STEREO));
            Assert.Equal("", Enums.GetEnumDescription(Enums.EVENT.NONE));
            Assert.Equal("Archive_Logger", Enums.GetEnumDescription(Enums.BIN_TYPE.Archive_Logger));
            // 42 is no RECORD_TYPE member, so no field is found for it and the helper ends up
            // using null.
            Assert.Throws<NullReferenceException>(() => Enums.GetEnumDescription((Enums.RECORD_TYPE)42));
        }

        [Fact]
        public void ErrorDescription_TakesLabelEmptyLabelOrMemberName()
        {
            Assert.Equal("Record Device not found.", Errors.GetErrorDescription(Errors.ERROR.RECORD_DEVICE_NOT_FOUND));
            Assert.Equal("", Errors.GetErrorDescription(Errors.ERROR.NO_ERROR));
            // GetErrorDescription accepts any enum, here a BIN_TYPE member with no label.
            Assert.Equal("Archive_Remote", Errors.GetErrorDescription(Enums.BIN_TYPE.Archive_Remote));
            Assert.Throws<NullReferenceException>(() => Errors.GetErrorDescription((Errors.SEVERITY)7));
        }
    }
}
