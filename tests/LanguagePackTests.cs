/*
 * Tests how SpecialLogicManager handles the language pack across read, write, restore, upgrade and
 * pre-packing. A pack counts as changed when radio.Target.LanguagePackUuid differs from the
 * codeplug's. In the sample they differ, and the unchanged-pack tests copy the uuid across to make
 * them match. Write-side tests work on a copy of the image Pba and then check only that copy's
 * LanguagePackData, ValidationInfos and ValidationFields.
 */
using System.Collections.Generic;
using System.Linq;
using BL.Compile.Interface.Parameters;
using BL.RFHooks;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.EntityModel;
using Xunit;

namespace ASTRO.CMDBLL.SpecialLogic.Tests
{
    public class LanguagePackTests
    {
        [Fact]
        public void AfterRead_TheImagesPackBecomesTheCodeplugsLanguagePack()
        {
            Host.RadioFile radio = Sample.Load();

            // After a read, the pack described in the image is expected to become the codeplug's
            // ASTROLanguagePack, with its Uuid copied into LanguagePackUuid.
            new SpecialLogicManager().PopulateLanguagePackageAfterRead(radio.Codeplug, radio.Pba, radio.Document);

            ASTROLanguagePack pack = radio.Codeplug.ASTROLanguagePack;
            Assert.Equal("fr-FR", pack.LpID);
            Assert.Equal("R01.02.00", pack.PackageVersion);
            Assert.Equal("French (France)", pack.PackageLanguage);
            Assert.Equal("R08.00.00", pack.CompatibleVersion);
            Assert.Equal(pack.Uuid, radio.Codeplug.LanguagePackUuid);
        }

        /// <summary>
        /// Two ways to lose the pack: English with firmware R08.00.00, or French with firmware
        /// R07.10.00. In both, the Pba's pack data and the codeplug pack are expected to be
        /// cleared.
        /// </summary>
        [Theory]
        [InlineData("English", "R08.00.00")]
        [InlineData("French", "R07.10.00")]
        public void AfterRead_EnglishOrFirmwareWithoutPackSupport_DropsThePack(string language, string firmware)
        {
            Host.RadioFile radio = Sample.Load();
            Local_LPVA_Utility.GetLanguageBLField(radio.Document).SetFieldValue(language);
            radio.Codeplug.FirmwareVersion = firmware;

            new SpecialLogicManager().PopulateLanguagePackageAfterRead(radio.Codeplug, radio.Pba, radio.Document);

            Assert.Null(radio.Pba.LanguagePackData);
            Assert.Null(radio.Codeplug.ASTROLanguagePack);
        }

        [Fact]
        public void Write_ChangedPack_SendsTheTargetPackWithoutWiredLanguageValidation()
        {
            Host.RadioFile radio = Sample.Load();
            PbaObject writePba = radio.CopyPba();

            // The packs differ here, so the test expects one pack sourced from the target's
            // FileUuid and not marked as flash-port. It also expects one LanguagePackInfo
            // validation for "R08.00.00" and one validation field holding byte 2 that wired jobs
            // do not validate.
            new SpecialLogicManager().ProcessLanguageBeforeWrite(Sample.Context(radio, writePba, WriteJobKind.NormalWrite), writePba, radio.Codeplug);

            AstroFilePackInfo pack = (AstroFilePackInfo)writePba.LanguagePackData.LanguagePacks.Single();
            Assert.Equal(radio.Target.ASTROLanguagePack.FileUuid.ToString(), pack.sourceFilePath);
            Assert.False(pack.isFlashPortUpgradeLP);
            ValidationInfo info = writePba.ValidationInfos.Single();
            Assert.Equal(ValidationMethod.LanguagePackInfo, info.Method);
            Assert.Equal("R08.00.00", info.Value);
            ValidationField languageField = writePba.ValidationFields.Single();
            Assert.Equal(new byte[] { 2 }, languageField.Content);
            Assert.Equal(ValidateCode.NotValidate, languageField.BypassValidateWiredJob);
        }

        [Theory]
        [InlineData("R08.00.00", 1, 0)]
        [InlineData("R07.10.00", 0, 1)]
        public void Write_UnchangedPack_ValidatesTheLanguageWhereTheFirmwareTakesPacks(string firmware, int expectedFields, int expectedInfos)
        {
            Host.RadioFile radio = Sample.Load();
            // Copying the codeplug's uuid into the target makes the pack unchanged, so no pack
            // data should be produced.
            radio.Target.LanguagePackUuid = radio.Codeplug.LanguagePackUuid;
            // With firmware R08.00.00 the test expects one validation field and no validation
            // info; with R07.10.00 it expects the reverse.
            radio.Codeplug.FirmwareVersion = firmware;
            PbaObject writePba = radio.CopyPba();

            new SpecialLogicManager().ProcessLanguageBeforeWrite(Sample.Context(radio, writePba, WriteJobKind.NormalWrite), writePba, radio.Codeplug);

            Assert.Null(writePba.LanguagePackData);
            Assert.Equal(expectedFields, writePba.ValidationFields.Count);
            Assert.Equal(expectedInfos, writePba.ValidationInfos.Count);
        }

        [Fact]
        public void Restore_ChangedToNone_ResetsTheLanguagePack()
        {
            Host.RadioFile radio = Sample.Load();
            // A restore whose target has no pack and whose language selection is 0 is expected to
            // send one pack with an empty source path.
            radio.Target.ASTROLanguagePack = null;
            PbaObject targetPba = radio.CopyPba();
            Sample.ImageField(targetPba, "DispMenuAdvancedLanguageSelection_A8386").Value = 0;

            new SpecialLogicManager().ProcessLanguageBeforeWrite(Sample.Context(radio, targetPba, WriteJobKind.Restore), targetPba, radio.Codeplug);

            AstroFilePackInfo pack = (AstroFilePackInfo)targetPba.LanguagePackData.LanguagePacks.Single();
            Assert.Equal(string.Empty, pack.sourceFilePath);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Upgrade_ChangedPackToNewHost_BecomesFlashPortPack(bool packHasFile)
        {
            Host.RadioFile radio = Sample.Load();
            if (!packHasFile)
            {
                // With FileUuid null, FileUuid.ToString() on the Guid? gives "". So in this case
                // the assertion below expects an empty source path while the flag is still set.
                radio.Target.ASTROLanguagePack.FileUuid = null;
            }
            PbaObject targetPba = radio.CopyPba();

            new SpecialLogicManager().ProcessLanguageBeforeUpgrade(Sample.Context(radio, targetPba, WriteJobKind.NormalWrite), targetPba, radio.Codeplug);

            AstroFilePackInfo pack = (AstroFilePackInfo)targetPba.LanguagePackData.LanguagePacks.Single();
            Assert.Equal(radio.Target.ASTROLanguagePack.FileUuid.ToString(), pack.sourceFilePath);
            Assert.True(pack.isFlashPortUpgradeLP);
            Assert.Equal(ValidationMethod.LanguagePackInfo, targetPba.ValidationInfos.Single().Method);
        }

        [Fact]
        public void Upgrade_UnchangedLanguage_ValidatesTheSoftwareVersion()
        {
            Host.RadioFile radio = Sample.Load();
            // An unchanged pack during an upgrade sends no pack. It is instead expected to
            // validate the software version "R08.00.00" through PbaVersion.
            radio.Target.LanguagePackUuid = radio.Codeplug.LanguagePackUuid;
            PbaObject targetPba = radio.CopyPba();

            new SpecialLogicManager().ProcessLanguageBeforeUpgrade(Sample.Context(radio, targetPba, WriteJobKind.NormalWrite), targetPba, radio.Codeplug);

            Assert.Null(targetPba.LanguagePackData);
            ValidationInfo info = targetPba.ValidationInfos.Single();
            Assert.Equal(ValidationMethod.PbaVersion, info.Method);
            Assert.Equal("R08.00.00", info.Value);
        }

        [Theory]
        [InlineData("[{\"LanguageID\":\"Spanish\"}]", "Spanish")]
        [InlineData(null, "")]
        public void AfterUpgrade_TheServersLanguageSettingSetsTheDocumentsLanguage(string languageSetting, string expected)
        {
            Host.RadioFile radio = Sample.Load();
            // The setting is a JSON array of objects with LanguageID. "Spanish" is expected to
            // land in the document's language field, and a null setting to leave it "".
            radio.Codeplug.LanguageSetting = languageSetting;

            new SpecialLogicManager().UpdateDocumentBeforePacking(radio.Document, new PrepackData { EMRadioOnServer = new KeyValuePair<Radio, Codeplug>(radio.Radio, radio.Codeplug) });

            Assert.Equal(expected, Local_LPVA_Utility.GetLanguageBLField(radio.Document).Value);
        }
    }
}
