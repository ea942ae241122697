// Stand-in for the host's special-logic hook base (BL.RFHooks): the plug-in's base class and the job data the host hands in.
using System.Collections.Generic;
using BL.Compile.Interface.Parameters;
using BL.Core.Interface;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using ProductFamily = Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily;

namespace BL.RFHooks
{
    public abstract class CMDBLLLogicManager
    {
        public abstract List<ValidationField> PopulateValidationFields(PbaObject pba, ContextForWriteTarget contextForWriteTarget, ProductFamily productFamily, DeviceInfo devInfo);

        /// <summary>
        /// The host's device upgrade: the device is not rebuilt, so this returns the images that would be sent.
        /// </summary>
        public virtual RadioUpgradeResult UpgradeRadio(DeviceInfo deviceInfo, PbaObject pbaObject, CruncherData cruncherData)
        {
            return new RadioUpgradeResult { UpdateData = BuildUpdateDataForCruncher(ref deviceInfo, pbaObject, cruncherData.Codeplug) };
        }

        public abstract List<ValidationField> PopulateUpgradeValidationFields(PbaObject pba, ContextForWriteTarget contextForWriteTarget, int? changeIndicator, ProductFamily productFamily, DeviceInfo devInfo);
        public abstract DeviceInfo GenerateDeviceInfofromBLDocument(IBLDocument doc);
        public abstract List<ValidationInfo> PopulateUpgradeValidationInfosFromPBA(Codeplug currentCodeplug, Codeplug targetCodeplug, ContextForWriteTarget contextForWriteTarget);
        public abstract UpdateDeviceData BuildUpdateDataForCruncher(ref DeviceInfo deviceInfo, PbaObject upgradedPba, Codeplug codeplug);
        public abstract void PopulateColumns(CruncherData cruncherData, IBLDocument doc);
        public abstract PbaObject ClonePba(ProductFamily family, PbaObject currentPba, PbaObject writePba, int? changeIndicator, DeviceInfo devInfo);
        public abstract void PopulateDBColumnsFromDocAfterRead(CruncherData jpData, PbaObject pba, IBLDocument doc);
        public abstract void PopulateDBColumnsAfterRead(CruncherData jpData, PbaObject pba, DeviceInfo devInfo);
        public abstract void UpdateCodeplugVersion(Radio radio, Codeplug codeplug, DeviceInfo devInfo);
        public abstract bool IsUpgrade(int? changeIndicator);
        public abstract void PCIValidate(IBLDocument workingDoc, PbaObject currentPBA);
        public abstract void GetWelcomeBitmap(PbaObject pba, IBLDocument doc, ProductFamily productFamily);
        public abstract void PopulateLanguagePackageAfterRead(Codeplug codePlug, PbaObject pba, IBLDocument doc);
        public abstract void ProcessLanguageBeforeWrite(ContextForWriteTarget contextForWriteTarget, PbaObject pba, Codeplug currentCodeplug);
        public abstract void ProcessLanguageBeforeUpgrade(ContextForWriteTarget contextForWriteTarget, PbaObject targetPba, Codeplug currentCodeplug);
        public abstract void GetVoiceAnnouncements(Codeplug codeplug, PbaObject pba, IBLDocument doc);
        public abstract void PopulateVoiceAnnouncementAfterRead(CruncherData cruncherData, PbaObject pba, IBLDocument doc);
        public abstract bool ValidatePassword(DeviceInfo deviceInfo, OperationType op, string password, IBLDocument doc);
        public abstract void ApplyPasswordToBLDoc(IBLDocument doc, Codeplug codeplug, ProductFamily productFamily);
        public abstract void HandleVATTSDependency(IBLDocument doc, Codeplug codeplug);
        public abstract void PopulatePassword2CodeplugColumn(IBLDocument doc, OperationType op, KeyValuePair<Radio, Codeplug> emRadio, DeviceInfo devInfo);
        public abstract void AddPasswordValidation(List<ValidationField> validationFields, PbaObject targetPba, string password);
        public abstract void UpdateDocumentBeforePacking(IBLDocument doc, PrepackData data);
        public abstract List<ValidationInfo> PopulateValidationInfosFromPBA(Codeplug codePlug, ContextForWriteTarget contextForWriteTarget);
        public abstract PbaObject ModifyTargetPbaObject_forRestoreJob(ProductFamily productFamily, PbaObject targetPba, InputParamForModifyPba_ForRestoreJob inputParameters, DeviceInfo devInfo);
        public abstract bool DoesntSupportDirectlyModifyPba(ProductFamily productFamily, string version);
        public abstract void UpdateField_DeviceInfoToDoc(DeviceInfo deviceInfo, IBLDocument docWithConfigAndRadio);
        public abstract void UpdateField_DocToDeviceInfo(DeviceInfo deviceInfo, IBLDocument doc);
        public abstract void PopulateDBColumnsFromDeviceInfo(CruncherData jpData, DeviceInfo devInfo);
        public abstract void ValidateRadioAfterRead(IBLDocument doc);
        public abstract void UpdatePinPasswordBeforeUpgrade(IBLDocument doc);
        public abstract bool PinPasswordFlag(PbaObject currentPba);
    }

    public class CruncherData
    {
        public Codeplug Codeplug { get; set; }
        public Radio Radio { get; set; }
        public bool IsSROJob { get; set; }
        public object WriteJobUpdateData { get; set; }
        public List<Package> VAPackages { get; set; }
        public Dictionary<Package, byte[]> VAPackagesContent { get; set; }
    }

    public class PrepackData
    {
        public Dictionary<Package, byte[]> VAContent { get; set; }
        public bool IsUpgrade { get; set; }
        public PbaObject lastPba { get; set; }
        public KeyValuePair<Radio, Codeplug> EMRadioOnServer { get; set; }
    }

    public class InputParamForModifyPba_ForRestoreJob
    {
        public Codeplug TargetCodeplug { get; set; }
    }

    public class JPASTROWriteJobUpdateData
    {
        public string CodeplugPassword { get; set; }
        public ASTROPasswordPolicy PasswordPolicy { get; set; }
        public bool IsPasswordPerDevice { get; set; }
        public int ExtendedFlags { get; set; }
    }
}
