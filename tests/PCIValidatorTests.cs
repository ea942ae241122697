/*
 * Tests that PCIValidate accepts the sample, whose options match the image, and rejects a
 * mismatch. Each case flips one option in "VirtualRadioOptions" and sets the image's secure
 * partition version. The test then expects a CommonException carrying that feature's error code.
 */
using Pritatro.Common.CustomException;
using Xunit;

namespace ASTRO.CMDBLL.SpecialLogic.Tests
{
    public class PCIValidatorTests
    {
        [Fact]
        public void OptionsMatchingTheImage_Pass()
        {
            Host.RadioFile radio = Sample.Load();

            new SpecialLogicManager().PCIValidate(radio.Document, radio.Pba);
        }

        [Theory]
        [InlineData("RadWideLabtoolEnhancedARS_A43084", true, "R02.00.00", CommonErrorCode.ENHANCED_ARS_IN_PCI_NOT_MATCH_WITH_FPS)]
        [InlineData("RadInfoFrequencyRangesExtendedUHFR1Capable_A41443", false, "R02.00.00", CommonErrorCode.EXTENDED_UHF_IN_PCI_NOT_MATCH_WITH_FPS)]
        [InlineData("TPSCapable_A42312", true, "R02.00.00", CommonErrorCode.AUDIBLE_EMERGENCY_BEACON_IN_PCI_NOT_MATCH_WITH_FPS)]
        [InlineData("RadWideLabtoolAudioEnhancement_A42736", true, "R01.00.00", CommonErrorCode.AUDIO_ENHANCEMENT_IN_PCI_NOT_MATCH_WITH_FPS)]
        public void OptionTheImageDoesNotMatch_FailsWithItsFeatureCode(string option, bool value, string securePartitionVersion, CommonErrorCode expected)
        {
            Host.RadioFile radio = Sample.Load();
            Sample.Field(radio.Document, "VirtualRadioOptions", option).SetFieldValue(value);
            Sample.ImageField(radio.Pba, "RadInfoLabtoolSecurePartitionVersionNumber_A9076").Value = securePartitionVersion;

            CommonException error = Assert.Throws<CommonException>(() => new SpecialLogicManager().PCIValidate(radio.Document, radio.Pba));
            Assert.Equal(expected, error.ErrorCode);
        }
    }
}
