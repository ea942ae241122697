/*
 * Tests that SpecialLogicManager moves device information between an AstroDeviceInfo and the
 * "DeviceInfo" record of the sample document in both directions. The first test writes a modified
 * device into the document and reads it back into an empty object. The second checks which
 * document values turn into null. The third builds a whole device object from the document alone.
 * Every expected literal is a value the sample is expected to hold.
 */
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.CommonCPS.Common.CommonUtility;
using Xunit;

namespace ASTRO.CMDBLL.SpecialLogic.Tests
{
    public class DeviceInfoTests
    {
        [Fact]
        public void DeviceToDocumentToNewDevice_GivesTheSameValuesBack()
        {
            Host.RadioFile radio = Sample.Load();
            SpecialLogicManager manager = new SpecialLogicManager();
            AstroDeviceInfo copy = new AstroDeviceInfo();
            // These three values are changed before the round trip. DspVersion differs from the
            // sample's "R08.00.00" (see the second test), so passing depends on the document
            // really being written.
            radio.DeviceInfo.ESN = new byte[] { 0x01, 0xAB };
            radio.DeviceInfo.DspVersion = "R08.10.00";
            radio.DeviceInfo.OptionBoardName = "LTE Option Board";

            // The order matters: device info goes into the document first, then the document fills
            // the empty copy. Reversed, the copy would come from the unmodified document.
            manager.UpdateField_DeviceInfoToDoc(radio.DeviceInfo, radio.Document);
            manager.UpdateField_DocToDeviceInfo(copy, radio.Document);

            AstroDeviceInfo device = radio.DeviceInfo;
            Assert.Equal(device.ESN, copy.ESN);
            Assert.Equal(device.BootloaderVersion, copy.BootloaderVersion);
            Assert.Equal(device.DspVersion, copy.DspVersion);
            Assert.Equal(device.PsdtVersion, copy.PsdtVersion);
            Assert.Equal(device.TuneVersion, copy.TuneVersion);
            Assert.Equal(device.MaceFlashVersion, copy.MaceFlashVersion);
            Assert.Equal(device.MaceSecureHardwareType, copy.MaceSecureHardwareType);
            Assert.Equal(device.MaceSecureHardwareVersion, copy.MaceSecureHardwareVersion);
            Assert.Equal(device.OptionBoardHardwareHostVersion, copy.OptionBoardHardwareHostVersion);
            Assert.Equal(device.OptionBoardName, copy.OptionBoardName);
            Assert.Equal(device.OptionBoardHardwareType, copy.OptionBoardHardwareType);
            Assert.Equal(device.SoftwareVersion, copy.SoftwareVersion);
            // Writing device info is also expected to leave "N/A" in the Nautilus version field,
            // which the copy has no property for.
            Assert.Equal("N/A", radio.Document.CurRadio.GetRecSetFromSelf("DeviceInfo")[0].GetField("RadInfoGeneralNautilusVersion_A8564").StrValueCultureInsensitive);
        }

        [Fact]
        public void DocumentToDevice_NotApplicableAndEmptyEsnBecomeNull()
        {
            Host.RadioFile radio = Sample.Load();
            BL.Core.Interface.IRecord deviceInfoRecord = radio.Document.CurRadio.GetRecSetFromSelf("DeviceInfo")[0];
            // The bootloader field gets "N/A" and the ESN field gets an empty string. Both are
            // expected to read back as null, while DspVersion keeps the sample's value, so fields
            // that are not blank still map.
            deviceInfoRecord.GetField("RadInfoGeneralBootloaderVersion_A7567").SetFieldValue("N/A");
            deviceInfoRecord.GetField("RadInfoGeneralElectronicSerialNumber_A41744").SetFieldValue(string.Empty);

            new SpecialLogicManager().UpdateField_DocToDeviceInfo(radio.DeviceInfo, radio.Document);

            Assert.Null(radio.DeviceInfo.BootloaderVersion);
            Assert.Null(radio.DeviceInfo.ESN);
            Assert.Equal("R08.00.00", radio.DeviceInfo.DspVersion);
        }

        [Fact]
        public void ArchiveWithoutDevice_GetsDeviceInfoFromTheDocument()
        {
            Host.RadioFile radio = Sample.Load();

            // Only the document is used here, so every expected value below comes from the
            // sample's fields. The ESN is expected to equal the bytes of
            // AESCryptoUtil.CIPHER_DEF_KEY.
            AstroDeviceInfo device = (AstroDeviceInfo)new SpecialLogicManager().GenerateDeviceInfofromBLDocument(radio.Document);

            Assert.Equal("R20.00.00", device.CodeplugVersion);
            Assert.Equal(ProductFamily.APX_MIDDLE, device.Family);
            Assert.Equal("H98UCF9PW6AN", device.ModelNumber);
            Assert.Equal("481CJK1234", device.SerialNumber);
            Assert.Equal("192.0.2.10", device.ConnectionInfo.UniqueAddress);
            Assert.Equal("R08.00.00", device.SoftwareVersion);
            Assert.Equal(AESCryptoUtil.CIPHER_DEF_KEY, device.ESN);
        }
    }
}
