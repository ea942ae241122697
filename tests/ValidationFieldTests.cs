/*
 * Checks the ValidationField lists that SpecialLogicManager builds for a normal write, an upgrade
 * and a restore. Describe turns each entry into "BlockType in hex/BlockID:content in hex", with "
 * bypass" added when BypassMissing is set, so whole lists can be compared as strings. BaseList
 * holds the six entries every list here starts with. Cases change single image bytes or fields to
 * show which entries appear, which are dropped, and when building the list throws. A last case
 * checks which D4 partition ClonePba keeps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Compile.Interface.Parameters;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Xunit;
using ProductFamily = Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily;

namespace ASTRO.CMDBLL.SpecialLogic.Tests
{
    public class ValidationFieldTests
    {
        private static List<string> WriteFields(Host.RadioFile radio, PbaObject pba, WriteJobKind jobKind)
        {
            // Sample.Context passes a null document for a restore, so restore lists are built
            // without the document.
            return Describe(new SpecialLogicManager().PopulateValidationFields(pba, Sample.Context(radio, pba, jobKind), ProductFamily.APX_MIDDLE, radio.DeviceInfo));
        }

        private static List<string> Describe(List<ValidationField> fields)
        {
            return fields.Select(f => string.Format("{0:X}/{1}:{2}{3}", f.BlockType, f.BlockID, Convert.ToHexString(f.Content), f.BypassMissing ? " bypass" : string.Empty)).ToList();
        }

        /// <summary>
        /// These six entries lead the normal write list and both upgrade variants; the flash port
        /// upgrade case below compares them against the first six entries.
        /// </summary>
        private static readonly string[] BaseList = { "102/0:00", "385/0:0102030405060808090A0B0C0D", "101/0:343831434A4B31323334", "101/0:48393855434639505736414E", "387/0:00", "387/0:014142434445" };

        [Fact]
        public void Write_ListsWhatTheRadioMustKeep()
        {
            Host.RadioFile radio = Sample.Load();

            List<string> fields = WriteFields(radio, radio.Pba, WriteJobKind.NormalWrite);

            // The expected password content is the encrypted text as ASCII hex, right-padded with
            // zeros to 132 hex digits, that is 66 bytes.
            string password = Convert.ToHexString(System.Text.Encoding.ASCII.GetBytes(ASTRO.Utility.PasswordCryptor.Encrypt("secret7"))).PadRight(132, '0');
            Assert.Equal(BaseList.Concat(new[]
            {
                "101/0:01", "102/0:00", "102/0:01", "102/0:0321", "102/0:00",
                "200/0:0321", "200/1:0BB8", "200/0:01", "200/1:00", "200/1:00 bypass", "200/2:00 bypass",
                "103/0:40", "103/0:80", "103/0:00", "103/0:" + password
            }), fields);
        }

        [Fact]
        public void Restore_TakesTypeIISystemsFromTheImage()
        {
            Host.RadioFile radio = Sample.Load();
            PbaObject restored = radio.CopyPba();
            Sample.ImageField(restored, "TrkSysTypeIIChannelSetupShuffledBandPlan_A9128", 1).Value = true;

            // The loaded image has false at the second occurrence and yields the bypassed 200/1:00
            // entry. Once that occurrence is true, no 200/1:01 entry appears, so a true value is
            // left out rather than listed.
            Assert.Contains("200/1:00 bypass", WriteFields(radio, radio.Pba, WriteJobKind.Restore));
            Assert.DoesNotContain(WriteFields(radio, restored, WriteJobKind.Restore), f => f.StartsWith("200/1:01"));
        }

        [Fact]
        public void ShuffledBandPlanOn_IsNotValidated()
        {
            Host.RadioFile radio = Sample.Load();
            // In a normal write the same setting is read from the document, and setting it true
            // there removes the bypassed entry.
            radio.Document.Root.GetRecSetOfTopLevel("CommonTypeIITrunkingSystem")[0].GetField("TrkSysTypeIIChannelSetupShuffledBandPlan_A9128").SetFieldValue(true);

            Assert.DoesNotContain("200/1:00 bypass", WriteFields(radio, radio.Pba, WriteJobKind.NormalWrite));
        }

        [Theory]
        [InlineData(0x08, 2, new[] { "102/0:02", "102/0:00BEEF" })]
        [InlineData(0x04, 1, new string[0])]
        public void ProtectionOption_DecidesTheOwnerKeyFields(byte protectionByte, int keyType, string[] ownerFields)
        {
            Host.RadioFile radio = Sample.Load();
            radio.Pba.CodeplugData.DataPartitions[0].DataBlocks[0].Data[6] = protectionByte;
            Sample.ImageField(radio.Pba, "RadWideGeneralOwnerAdvancedKeyType_A38663").Value = keyType;

            List<string> fields = WriteFields(radio, radio.Pba, WriteJobKind.NormalWrite);

            // after the base list, regional governance and radio killed; before external mic only and the first system id
            Assert.Equal(ownerFields.Concat(new[] { "102/0:00", "200/0:0321" }), fields.Skip(8).Take(ownerFields.Length + 2));
        }

        [Fact]
        public void ExternalMicOnlySet_IsNotValidated()
        {
            Host.RadioFile radio = Sample.Load();
            Sample.ImageField(radio.Pba, "AdvancedExternalMicOnly").Value = true;

            Assert.DoesNotContain("102/0:40", WriteFields(radio, radio.Pba, WriteJobKind.NormalWrite));
        }

        [Fact]
        public void UnknownTrunkingSystemType_Fails()
        {
            Host.RadioFile radio = Sample.Load();
            // A value of 5 at the second occurrence of the trunking system type matches no handled
            // type, so building the list throws with the field name in the message.
            Sample.ImageField(radio.Pba, "TrkSysGeneralSystemType_A9252", 1).Value = 5;

            Exception error = Assert.Throws<Exception>(() => WriteFields(radio, radio.Pba, WriteJobKind.NormalWrite));
            Assert.Equal("systemType is wrong TrkSysGeneralSystemType_A9252", error.Message);
        }

        [Theory]
        [InlineData((int)WriteChangeIndicator.SWITCH | (int)WriteChangeIndicator.UPGRADE, 6)]
        [InlineData((int)WriteChangeIndicator.UPGRADE, 21)]
        public void Upgrade_OnlyAFlashPortTargetGetsTheWholeList(int changeIndicator, int expectedCount)
        {
            Host.RadioFile radio = Sample.Load();
            ContextForWriteTarget context = Sample.Context(radio, radio.Pba, WriteJobKind.NormalWrite);

            List<ValidationField> fields = new SpecialLogicManager().PopulateUpgradeValidationFields(radio.Pba, context, changeIndicator, ProductFamily.APX_MIDDLE, radio.DeviceInfo);

            Assert.Equal(expectedCount, fields.Count);
            Assert.Equal(BaseList, Describe(fields).Take(6));
        }

        [Theory]
        [InlineData(null, true)]
        [InlineData((int)WriteChangeIndicator.UPGRADE, false)]
        public void ClonePba_KeepsTheRadiosManagementPartitionUnlessUpgrading(int? changeIndicator, bool fromCurrent)
        {
            Host.RadioFile radio = Sample.Load();
            PbaObject writePba = radio.CopyPba();
            DataPartition writeD4 = writePba.CodeplugData.DataPartitions.Single(p => p.PartitionID == 0xD4);

            PbaObject cloned = new SpecialLogicManager().ClonePba(ProductFamily.APX_MIDDLE, radio.Pba, writePba, changeIndicator, radio.DeviceInfo);

            DataPartition clonedD4 = cloned.CodeplugData.DataPartitions.Single(p => p.PartitionID == 0xD4);
            Assert.Same(fromCurrent ? radio.Pba.CodeplugData.DataPartitions[0] : writeD4, clonedD4);
        }
    }
}
