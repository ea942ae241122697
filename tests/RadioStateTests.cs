/*
 * Tests that ValidateRadioAfterRead lets the sample radio through and fails with a specific
 * CommonErrorCodeEx when the document marks the radio as trunking-inhibited or killed.
 */
using Pritatro.Common.CustomException;
using CommonError;
using Xunit;

namespace ASTRO.CMDBLL.SpecialLogic.Tests
{
    public class RadioStateTests
    {
        [Fact]
        public void RadioInService_PassesTheReadCheck()
        {
            Host.RadioFile radio = Sample.Load();

            new SpecialLogicManager().ValidateRadioAfterRead(radio.Document);
        }

        [Theory]
        [InlineData("TrunkingRadioInhibited_A19483", CommonErrorCodeEx.Msg__ASTRORadioInhibited)]
        [InlineData("RadWideRadioKilled_A41559", CommonErrorCodeEx.Msg__ASTRORadioKilled)]
        public void InhibitedOrKilledRadio_FailsTheReadCheck(string stateField, CommonErrorCodeEx expected)
        {
            Host.RadioFile radio = Sample.Load();
            // Only one state field is set to true per case, so each error code is tied to exactly
            // one flag.
            Sample.Field(radio.Document, "RadioWide", stateField).SetFieldValue(true);

            CommonException error = Assert.Throws<CommonException>(() => new SpecialLogicManager().ValidateRadioAfterRead(radio.Document));
            Assert.Equal(expected, error.ErrorCode);
        }
    }
}
