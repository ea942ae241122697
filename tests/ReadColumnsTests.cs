/*
 * Tests how SpecialLogicManager fills the server's codeplug, template and radio columns after a
 * read. Each test reads from one source: the document, the Pba, or the device info. Expected
 * numbers such as OtarID 4242 and WACN 48879 are values in the sample document.
 */
using BL.RFHooks;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Xunit;

namespace ASTRO.CMDBLL.SpecialLogic.Tests
{
    public class ReadColumnsTests
    {
        [Fact]
        public void PopulateColumns_FillsCodeplugTemplateRadioAndWriteJobData()
        {
            Host.RadioFile radio = Sample.Load();
            // ChangeIndicator UPGRADE is expected to add UpgradeWithPivot to the flags: 4 | 1
            // gives 5.
            radio.Codeplug.ChangeIndicator = (int)WriteChangeIndicator.UPGRADE;
            CruncherData cruncherData = new CruncherData { Codeplug = radio.Codeplug, Radio = radio.Radio, IsSROJob = true };
            // ModelNumber is cleared so the later check shows it is filled from the document.
            radio.Radio.ModelNumber = null;

            new SpecialLogicManager().PopulateColumns(cruncherData, radio.Document);

            APXCodeplug codeplug = radio.Codeplug;
            Assert.Equal(4242, codeplug.OtarID);
            Assert.Equal("192.0.2.10", codeplug.SubscriberIP);
            Assert.Equal((int)ASTROBluetoothDunPeerIpAssignmentType.Static, codeplug.BluetoothDunPeerIpAssignmentType);
            Assert.Equal(new byte[] { 0x03, 0x00, 0x00, 0x00, 0x00 }, codeplug.AstroPurchasedFlashCode);
            Assert.Equal(1, codeplug.OwnerAdvKeyType);
            Assert.Equal(48879, codeplug.OwnerWacnId);
            Assert.Equal(2, codeplug.SecureOperation);
            Assert.Equal(1, codeplug.UserNameDisplayTextSize);
            // RecSetCounts is expected as "name=count" pairs joined by semicolons.
            Assert.Equal("ConventionalSystem=2;ASTRO25TrunkingSystem=1;CommonTypeIITrunkingSystem=1;DataProfiles=2", codeplug.RecSetCounts);
            // The part after the slash matches OwnerWacnId, 48879.
            Assert.Equal("801/48879", codeplug.AstroSysKeyLog);
            Assert.Equal(4 | (int)ASTROExtendedFlagsBit.UpgradeWithPivot, codeplug.ExtendedFlags);
            Assert.Equal(2, ((APXTemplate)codeplug.Template).LanguageIndex);
            Assert.Equal("H98UCF9PW6AN", radio.Radio.ModelNumber);
            JPASTROWriteJobUpdateData updateData = (JPASTROWriteJobUpdateData)cruncherData.WriteJobUpdateData;
            Assert.Equal("secret7", updateData.CodeplugPassword);
            Assert.Equal(ASTROPasswordPolicy.Read | ASTROPasswordPolicy.Write, updateData.PasswordPolicy);
            Assert.False(updateData.IsPasswordPerDevice);
            Assert.Equal(codeplug.ExtendedFlags, updateData.ExtendedFlags);
        }

        [Theory]
        [InlineData("R10.00.00", "R20.00.00")]
        [InlineData("R18.00.00", "R18.00.00")]
        public void AfterRead_AnUnsupportedCodeplugVersionBecomesTheBaseline(string deviceVersion, string expectedVersion)
        {
            Host.RadioFile radio = Sample.Load();
            radio.DeviceInfo.CodeplugVersion = deviceVersion;
            radio.Codeplug.CodeplugVersion = deviceVersion;
            CruncherData cruncherData = new CruncherData { Codeplug = radio.Codeplug, Radio = radio.Radio };

            new SpecialLogicManager().PopulateDBColumnsAfterRead(cruncherData, radio.Pba, radio.DeviceInfo);

            Assert.True(radio.Codeplug.UpgradeAbility);
            Assert.Equal(expectedVersion, radio.Codeplug.CodeplugVersion);
        }

        [Theory]
        [InlineData(true, 4 | 2)]
        [InlineData(false, 4)]
        public void AfterRead_VariousIdBitFollowsTheExpandedMdcIdOption(bool expandedMdcId, int expectedFlags)
        {
            Host.RadioFile radio = Sample.Load();
            Sample.Field(radio.Document, "VirtualRadioOptions", "CnvWideLabtoolExpandedMDCID_A41790").SetFieldValue(expandedMdcId);
            // The flags start at 4 | 2 = 6. With expanded MDC ID on they stay 6; with it off,
            // HasVariousId is cleared, leaving 4.
            radio.Codeplug.ExtendedFlags = 4 | 2;

            new SpecialLogicManager().PopulateDBColumnsFromDocAfterRead(new CruncherData { Codeplug = radio.Codeplug, Radio = radio.Radio }, radio.Pba, radio.Document);

            Assert.Equal(expectedFlags, radio.Codeplug.ExtendedFlags);
        }

        [Fact]
        public void FromDeviceInfo_BbfBundleVersionIsTheDevicesSuiteVersion()
        {
            Host.RadioFile radio = Sample.Load();
            // BBFBundleVersion is expected to take the device's suite version unchanged.
            radio.DeviceInfo.RadioBBFSuiteVersion = "R2024.1";

            new SpecialLogicManager().PopulateDBColumnsFromDeviceInfo(new CruncherData { Codeplug = radio.Codeplug }, radio.DeviceInfo);

            Assert.Equal("R2024.1", radio.Codeplug.BBFBundleVersion);
        }
    }
}
