/*
 * Exercises the restore path of SpecialLogicManager. Each restore case loads the sample radio,
 * runs ModifyTargetPbaObject_forRestoreJob for the APX_MIDDLE family with the sample's target
 * codeplug, and reads values back out of the returned image by field name through
 * Sample.ImageField. Further cases check three things: a renamed target system keeps its image
 * value, a codeplug without the sample's data is rejected, and there is a version cut-off for
 * direct modification. The last case shows that only a restore job puts a PBA version entry first
 * in the validation list.
 */
using System;
using BL.Compile.Interface.Parameters;
using BL.RFHooks;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.EntityModel;
using Xunit;
using ProductFamily = Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily;

namespace ASTRO.CMDBLL.SpecialLogic.Tests
{
    public class RestoreTests
    {
        [Fact]
        public void Restore_WritesTheServerCodeplugIntoTheTargetImage()
        {
            Host.RadioFile radio = Sample.Load();

            PbaObject restored = new SpecialLogicManager().ModifyTargetPbaObject_forRestoreJob(ProductFamily.APX_MIDDLE, radio.Pba,
                new InputParamForModifyPba_ForRestoreJob { TargetCodeplug = radio.Target }, radio.DeviceInfo);

            // The expected values are the server-side values carried by the sample's target
            // codeplug. Sample.ImageField's optional index picks the n-th field of that name
            // across all partitions and blocks, so indexes 0 and 1 below are the first and second
            // occurrences in image order.
            Assert.Equal(20261201083015UL, Sample.ImageField(restored, "RadInfoLabtoolLastProgrammedDateDBValue_A8411").Value);
            Assert.Equal(1UL, Sample.ImageField(restored, "RadInfoTrackingSource1_A9171").Value);
            Assert.Equal(false, Sample.ImageField(restored, "TrkSysTypeIIChannelSetupShuffledBandPlan_A9128", 0).Value);
            Assert.Equal(true, Sample.ImageField(restored, "TrkSysTypeIIChannelSetupShuffledBandPlan_A9128", 1).Value);
            Assert.Equal(true, Sample.ImageField(restored, "AdvancedExternalMicOnly").Value);
            Assert.Equal(2UL, Sample.ImageField(restored, "RadWideGeneralOwnerAdvancedKeyType_A38663").Value);
            Assert.Equal(48880UL, Sample.ImageField(restored, "RadWideGeneralOwnerWACNID_A38656").Value);
            Assert.Equal(802UL, Sample.ImageField(restored, "RadWideGeneralOwnerSystemID_A37153").Value);
            Assert.Equal(false, Sample.ImageField(restored, "RadWideGeneralASKRequired_A37152").Value);
            // The password is compared in encrypted form, so the restored image holds
            // PasswordCryptor's output for the plain text, not the plain text itself.
            Assert.Equal(ASTRO.Utility.PasswordCryptor.Encrypt("secret7"), Sample.ImageField(restored, "RadWideLabtoolRadioPassword_A8837").Value);
            Assert.Equal(true, Sample.ImageField(restored, "RadWideLabtoolRadioReadPasswordEnable_A8869").Value);
            Assert.Equal(false, Sample.ImageField(restored, "RadWideLabtoolRadioWritePasswordEnable_A8889").Value);
            Assert.Equal(false, Sample.ImageField(restored, "RadWideLabtoolArchiveReadPasswordEnable_A7462").Value);
            // The input image still reports false for the field that the restored image reports as
            // true, so the restore's result is a different image from radio.Pba.
            Assert.Equal(false, Sample.ImageField(radio.Pba, "AdvancedExternalMicOnly").Value);
        }

        [Fact]
        public void Restore_TypeIISystemNotOnTheServer_KeepsItsShuffledBandPlan()
        {
            Host.RadioFile radio = Sample.Load();
            // Only the first target system's name changes here. With that change, the second
            // occurrence keeps false, where the unchanged sample comes out true in the case above.
            radio.Target.APXRadioSystems[0].SystemName = "Elsewhere";

            PbaObject restored = new SpecialLogicManager().ModifyTargetPbaObject_forRestoreJob(ProductFamily.APX_MIDDLE, radio.Pba,
                new InputParamForModifyPba_ForRestoreJob { TargetCodeplug = radio.Target }, radio.DeviceInfo);

            Assert.Equal(false, Sample.ImageField(restored, "TrkSysTypeIIChannelSetupShuffledBandPlan_A9128", 1).Value);
        }

        [Fact]
        public void Restore_OfANonApxCodeplug_Fails()
        {
            Host.RadioFile radio = Sample.Load();

            // A freshly constructed Codeplug, with none of the sample's data, makes the restore
            // throw ArgumentException instead of returning an image.
            Assert.Throws<ArgumentException>(() => new SpecialLogicManager().ModifyTargetPbaObject_forRestoreJob(ProductFamily.APX_MIDDLE, radio.Pba,
                new InputParamForModifyPba_ForRestoreJob { TargetCodeplug = new Codeplug() }, radio.DeviceInfo));
        }

        [Theory]
        [InlineData("R16.05.00", true)]
        [InlineData("R17.00.00", false)]
        public void VersionOlderThanTheOldestSupported_CannotBeModifiedDirectly(string version, bool expected)
        {
            // R16.05.00 gives true and R17.00.00 gives false, so for APX_MIDDLE the cut-off lies
            // between these two versions; true means the image cannot be modified directly.
            Assert.Equal(expected, new SpecialLogicManager().DoesntSupportDirectlyModifyPba(ProductFamily.APX_MIDDLE, version));
        }

        [Theory]
        [InlineData(WriteJobKind.Restore, true)]
        [InlineData(WriteJobKind.NormalWrite, false)]
        public void OnlyARestore_ValidatesThePbaVersion(WriteJobKind jobKind, bool expected)
        {
            Host.RadioFile radio = Sample.Load();

            // Only the target and the job kind differ between rows; the same sample target yields
            // R09.00.00 as the version to check.
            System.Collections.Generic.List<ValidationInfo> infos = new SpecialLogicManager().PopulateValidationInfosFromPBA(radio.Target, new ContextForWriteTarget { JobKind = jobKind });

            // The null guard lets a normal write pass whether the list is null or simply does not
            // start with a PbaVersion entry; both count as false.
            Assert.Equal(expected, infos != null && infos[0].Method == ValidationMethod.PbaVersion && infos[0].Value == "R09.00.00");
        }
    }
}
