/*
 * Drives SpecialLogicManager.UpgradeRadio and the upgrade-related validation and prepack steps
 * against the sample radio. The Upgrade helper runs the upgrade and reduces the result to
 * "FileType FileTypeId" strings so cases can compare image lists in order. RequiredFirmware then
 * reads the required firmware entry out of the target's extended fields. Cases vary device
 * versions, option board, BBF suite and firmware file to see which images are produced and what
 * the upgrade writes back into radio.DeviceInfo and the target. The last cases cover the choice of
 * validation method and how the PIN password is handled before packing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Compile.Interface.Parameters;
using BL.RFHooks;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using Xunit;

namespace ASTRO.CMDBLL.SpecialLogic.Tests
{
    public class UpgradeTests
    {
        private static List<string> Upgrade(Host.RadioFile radio)
        {
            // DeviceInfo and the target codeplug go in as the radio's own objects; the asserts
            // after Upgrade read versions from them, so the upgrade updates them in place.
            RadioUpgradeResult result = new SpecialLogicManager().UpgradeRadio(radio.DeviceInfo, radio.CopyPba(), new CruncherData { Codeplug = radio.Target, Radio = radio.Radio });
            return result.UpdateData.MemoryImages.Select(i => i.FileType + " " + i.FileTypeId).ToList();
        }

        private static string RequiredFirmware(Host.RadioFile radio)
        {
            // The extended fields are deserialized from XML each time. Single throws when the name
            // is missing or repeated, so every caller also checks that exactly one such entry
            // exists after the upgrade.
            return MultipleFieldsXML.DeserializeFromXML(radio.Target.ExtendedFields).NameAndValueList.Single(n => n.Name == "RadioWideReqFWVersion_A42872").Value;
        }

        [Fact]
        public void Upgrade_SendsEachNewerImageAndRequiresTheTargetFirmware()
        {
            Host.RadioFile radio = Sample.Load();

            List<string> images = Upgrade(radio);

            // With the unchanged sample, five images come out in this order. Afterwards the device
            // info reports the new host, MACE and option board versions, and the target requires
            // R09.00.00.
            Assert.Equal(new[] { "HostFirmware HFWC", "DSPFirmware DFWC", "PSDTFile PDTA", "MACEFirmware CFWI", "OptionBoard OB01" }, images);
            Assert.Equal("R09.00.00", RequiredFirmware(radio));
            Assert.Equal("R09.00.00", radio.DeviceInfo.SoftwareVersion);
            Assert.Equal("R03.10.00", radio.DeviceInfo.MaceSecureHardwareVersion);
            Assert.Equal("R01.20.00", radio.DeviceInfo.OptionBoardHardwareHostVersion);
        }

        /// <summary>
        /// Each row sets host, DSP and PSDT to one version and then sets the board type, board
        /// version and HfwsFlag. R01.10.00 gets the A variants plus PSDT. R08.00.00 with HfwsFlag 1
        /// gets HFWS and DFWD without PSDT. A device already at R09.00.00 with board OB02 gets only
        /// the OB02 image.
        /// </summary>
        [Theory]
        [InlineData("R01.10.00", 0, null, "", "HostFirmware HFWA,DSPFirmware DFWA,PSDTFile PDTA,OptionBoard OB01")]
        [InlineData("R08.00.00", 1, null, "UNPROG", "HostFirmware HFWS,DSPFirmware DFWD,OptionBoard OB01")]
        [InlineData("R09.00.00", 0, "OB02", "R01.00.00", "OptionBoard OB02")]
        public void LegacyDevice_ImagesFollowItsFirmwareAndBoards(string firmware, int hfwsFlag, string boardType, string boardVersion, string expected)
        {
            Host.RadioFile radio = Sample.Load();
            AstroDeviceInfo device = radio.DeviceInfo;
            device.SoftwareVersion = device.DspVersion = device.PsdtVersion = firmware;
            // With MaceFlashVersion cleared, no row's expected list contains MACE firmware.
            device.MaceFlashVersion = null;
            device.OptionBoardHardwareType = boardType;
            device.OptionBoardHardwareHostVersion = boardVersion;
            radio.Target.ASTROFirmware.HfwsFlag = hfwsFlag;

            Assert.Equal(expected.Split(','), Upgrade(radio));
        }

        [Fact]
        public void BbfDevice_GetsTheSuiteAlone()
        {
            Host.RadioFile radio = Sample.Load();
            // Once a BBF suite version is reported, the result is a single RadioBBFSuite image
            // with an empty or null FileTypeId, and the device's suite version moves to R09.00.00.
            radio.DeviceInfo.RadioBBFSuiteVersion = "R08.50.00";

            Assert.Equal(new[] { "RadioBBFSuite " }, Upgrade(radio));
            Assert.Equal("R09.00.00", radio.DeviceInfo.RadioBBFSuiteVersion);
        }

        [Fact]
        public void DeviceAtTargetVersions_GetsNoImageAndNoRequiredFirmware()
        {
            Host.RadioFile radio = Sample.Load();
            ASTROFirmware firmware = radio.Target.ASTROFirmware;
            AstroDeviceInfo device = radio.DeviceInfo;
            // Copying every target version onto the device leaves nothing to send, and the
            // required firmware entry is then written as an empty string rather than R09.00.00.
            device.SoftwareVersion = firmware.SoftwareVersion;
            device.DspVersion = firmware.DspVersion;
            device.PsdtVersion = firmware.PsdtVersion;
            device.MaceFlashVersion = firmware.MaceFlashVersion;
            device.OptionBoardHardwareHostVersion = firmware.OptBrdHwHostVersion;

            Assert.Empty(Upgrade(radio));
            Assert.Equal(string.Empty, RequiredFirmware(radio));
        }

        [Fact]
        public void TargetFirmwareWithoutFile_GetsNoUpdateDataAndNoRequiredFirmware()
        {
            Host.RadioFile radio = Sample.Load();
            // Without a firmware file id, UpgradeRadio returns no update data at all, rather than
            // an empty image list, and still writes an empty required firmware.
            radio.Target.ASTROFirmware.FileUuid = null;

            RadioUpgradeResult result = new SpecialLogicManager().UpgradeRadio(radio.DeviceInfo, radio.CopyPba(), new CruncherData { Codeplug = radio.Target, Radio = radio.Radio });

            Assert.Null(result.UpdateData);
            Assert.Equal(string.Empty, RequiredFirmware(radio));
        }

        [Fact]
        public void ShortVersion_IsAFormatError()
        {
            Host.RadioFile radio = Sample.Load();
            // Cutting the DSP version short to three characters makes UpgradeRadio throw
            // FormatException rather than skip the DSP image.
            radio.DeviceInfo.DspVersion = "R08";

            Assert.Throws<FormatException>(() => Upgrade(radio));
        }

        /// <summary>
        /// The rule engine is chosen only for UPGRADE without SWITCH and with ExtendedFlags 1.
        /// Clearing the flag or adding SWITCH gives FirmwareUpgrade instead, and IsUpgrade is true
        /// for all three indicators.
        /// </summary>
        [Theory]
        [InlineData((int)WriteChangeIndicator.UPGRADE, 1, ValidationMethod.RuleEngine)]
        [InlineData((int)WriteChangeIndicator.UPGRADE, 0, ValidationMethod.FirmwareUpgrade)]
        [InlineData((int)(WriteChangeIndicator.UPGRADE | WriteChangeIndicator.SWITCH), 1, ValidationMethod.FirmwareUpgrade)]
        public void UpgradeValidationInfo_IsRuleEngineOnlyForFlashPortWithPivot(int changeIndicator, int extendedFlags, ValidationMethod expected)
        {
            Host.RadioFile radio = Sample.Load();
            radio.Target.ChangeIndicator = changeIndicator;
            radio.Target.ExtendedFlags = extendedFlags;
            SpecialLogicManager manager = new SpecialLogicManager();

            ValidationInfo info = manager.PopulateUpgradeValidationInfosFromPBA(radio.Codeplug, radio.Target, null).Single();

            Assert.True(manager.IsUpgrade(changeIndicator));
            Assert.Equal(expected, info.Method);
            Assert.Equal("R09.00.00", info.Value);
        }

        [Fact]
        public void UpgradeOfRadioWithoutPinFlag_SplitsThePinPassword()
        {
            Host.RadioFile radio = Sample.Load();
            // Zeroing byte 1 of the 0x387 block in the second partition of the last image takes
            // away the PIN flag that the next case leaves as loaded.
            radio.Pba.CodeplugData.DataPartitions[1].DataBlocks.Single(b => b.BlockType == 0x387).Data[1] = 0x00;

            // Without the flag, the stored PIN is split into two four-character parts under
            // RadioWide, the combined field under Radios is emptied, and the encrypt-password
            // extended field becomes False.
            new SpecialLogicManager().UpdateDocumentBeforePacking(radio.Document, new PrepackData { IsUpgrade = true, lastPba = radio.Pba });

            Assert.Equal("1234", Sample.Field(radio.Document, "RadioWide", "RadWideUserInformationandPasswordsPIN_A8705").StrValueCultureInsensitive);
            Assert.Equal("5678", Sample.Field(radio.Document, "RadioWide", "RadWideUserInformationandPINPasswordPart2_41304").StrValueCultureInsensitive);
            Assert.Equal(string.Empty, Sample.Field(radio.Document, "Radios", "RadWideUserInformationandPINPassword_41303").StrValueCultureInsensitive);
            Assert.Equal("False", radio.Document.CurRadio.GetRecSetFromSelf("ExtendedFields")[0].GetField("RadWideLabtoolEncryptPassword_A41695").StrValueCultureInsensitive);
        }

        [Fact]
        public void UpgradeOfRadioWithPinFlag_KeepsThePinPassword()
        {
            Host.RadioFile radio = Sample.Load();

            new SpecialLogicManager().UpdateDocumentBeforePacking(radio.Document, new PrepackData { IsUpgrade = true, lastPba = radio.Pba });

            // With the flag as loaded, the combined field keeps its stored encoded value instead
            // of being split.
            Assert.Equal("/AABJSJpG94Na0QPRmhToq==", Sample.Field(radio.Document, "Radios", "RadWideUserInformationandPINPassword_41303").StrValueCultureInsensitive);
        }
    }
}
