/*
 * Tests password checks and how the password moves between document, codeplug and radio. The
 * sample's password is "secret7". ValidatePassword throws CommonException for a wrong password
 * when the operation's password enable is on, and returns true otherwise.
 * PopulatePassword2CodeplugColumn turns the document's enables into a policy. ApplyPasswordToBLDoc
 * does the reverse.
 */
using System.Collections.Generic;
using CommonError;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Xunit;
using ProductFamily = Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily;

namespace ASTRO.CMDBLL.SpecialLogic.Tests
{
    public class PasswordTests
    {
        [Theory]
        [InlineData(OperationType.CodeplugRead, false, ASTROPasswordPolicy.Read | ASTROPasswordPolicy.Write)]
        [InlineData(OperationType.ArchiveRead, true, ASTROPasswordPolicy.Write | ASTROPasswordPolicy.ArchiveRead)]
        public void ReadWithRightPassword_PutsPolicyAndPasswordIntoCodeplugAndRadio(OperationType op, bool archiveReadOnly, ASTROPasswordPolicy expectedPolicy)
        {
            Host.RadioFile radio = Sample.Load();
            SpecialLogicManager manager = new SpecialLogicManager();
            // ReadPassword is cleared first, so the final check proves the populate step writes
            // it.
            radio.Radio.ReadPassword = null;
            // Exactly one of the two enables is on, chosen by the archiveReadOnly argument.
            Sample.Field(radio.Document, "RadioWide", "RadWideLabtoolRadioReadPasswordEnable_A8869").SetFieldValue(!archiveReadOnly);
            Sample.Field(radio.Document, "RadioWide", "RadWideLabtoolArchiveReadPasswordEnable_A7462").SetFieldValue(archiveReadOnly);

            // The wrong guess must throw before the right password is accepted, all with the same
            // enables.
            Assert.Throws<CommonException>(() => manager.ValidatePassword(radio.DeviceInfo, op, "guess", radio.Document));
            Assert.True(manager.ValidatePassword(radio.DeviceInfo, op, "secret7", radio.Document));
            manager.PopulatePassword2CodeplugColumn(radio.Document, op, new KeyValuePair<Radio, Codeplug>(radio.Radio, radio.Codeplug), radio.DeviceInfo);

            Assert.Equal(expectedPolicy, radio.Codeplug.PasswordPolicy);
            Assert.Equal("secret7", radio.Codeplug.CodeplugPassword);
            Assert.Equal("secret7", radio.Radio.ReadPassword);
            Assert.False(radio.Codeplug.PasswordPerDevice);
        }

        [Fact]
        public void WrongPassword_FailsWithWrongPasswordError()
        {
            Host.RadioFile radio = Sample.Load();

            CommonException error = Assert.Throws<CommonException>(() =>
                new SpecialLogicManager().ValidatePassword(radio.DeviceInfo, OperationType.CodeplugRead, "guess", radio.Document));
            Assert.Equal(CommonErrorCodeEx.Msg__ASTROWrongPassword, error.ErrorCode);
        }

        [Fact]
        public void OperationWithoutPasswordEnabled_AcceptsAnyPassword()
        {
            Host.RadioFile radio = Sample.Load();

            // In the unchanged sample the archive read password is expected to be off, so even a
            // wrong guess returns true.
            Assert.True(new SpecialLogicManager().ValidatePassword(radio.DeviceInfo, OperationType.ArchiveRead, "guess", radio.Document));
        }

        [Theory]
        [InlineData(ASTROPasswordPolicy.None, "", "True", "True")]
        [InlineData(ASTROPasswordPolicy.ArchiveRead, "newpass", "False", "False")]
        public void ApplyPasswordToBLDoc_WritesPasswordAndEnablesFromThePolicy(ASTROPasswordPolicy policy, string expectedPassword, string expectedReadEnable, string expectedWriteEnable)
        {
            Host.RadioFile radio = Sample.Load();
            radio.Codeplug.PasswordPolicy = policy;
            radio.Codeplug.CodeplugPassword = "newpass";

            new SpecialLogicManager().ApplyPasswordToBLDoc(radio.Document, radio.Codeplug, ProductFamily.APX_MIDDLE);

            Assert.Equal(expectedPassword, Sample.Field(radio.Document, "RadioWide", "RadWideLabtoolRadioPassword_A8837").StrValueCultureInsensitive);
            Assert.Equal(expectedReadEnable, Sample.Field(radio.Document, "RadioWide", "RadWideLabtoolRadioReadPasswordEnable_A8869").StrValueCultureInsensitive);
            Assert.Equal(expectedWriteEnable, Sample.Field(radio.Document, "RadioWide", "RadWideLabtoolRadioWritePasswordEnable_A8889").StrValueCultureInsensitive);
            Assert.Equal(policy == ASTROPasswordPolicy.None ? "False" : "True", Sample.Field(radio.Document, "RadioWide", "RadWideLabtoolArchiveReadPasswordEnable_A7462").StrValueCultureInsensitive);
        }
    }
}
