/*
 * Gathers ASTRO-specific facts about the radio being written for a write job, taking them from the
 * BL document on a normal write or from the target PBA object when there is no document, as on a
 * restore. The Type II trunking system list, the language and the cached MVO flags each choose
 * their source this way. On a restore, GetASTROMVOInfo rebuilds a document from the PBA by
 * generating an MVO entry, creating a default structure and applying the MVO. It caches one
 * ASTROMVOInfo per context in a dictionary shared by every caller of the lazily created single
 * instance. Language pack and firmware version come from the target codeplug only when it is an
 * APXCodeplug.
 */
namespace ASTRO.CMDBLL.SpecialLogic
{
    using BL.Compile.Interface;
    using BL.Compile.Interface.Parameters;
    using BL.Core.Interface;
    using BL.Operations;
    using BL.Operations.ConfigEngine;
    using BL.Operations.Method.DataStructure;
    using BL.RadioDataHandler.Interface.DataContract;
    using Pritatro.Common.Communication.CommonUtil;
    using Pritatro.Common.Communication.Pba;
    using Pritatro.Common.RadioSyncAlgorithm;
    using Pritatro.CommonCPS.Server.CommonDBConstants;
    using System;
    using System.Collections.Generic;
    using CommonUtility;
    using Pritatro.CommonCPS.Server.EntityModel;
    using ASTRO.Utility;
    using ASTRO.RadioFeatures.Consts;

    public class ASTRO_ContextForWriteTargetHelper : ContextForWriteTargetHelper
    {
        /// <summary>
        /// Created on first read of SingleInstance and reused afterwards, so the MVO cache below is
        /// shared across callers.
        /// </summary>
        private static ASTRO_ContextForWriteTargetHelper _SingleInstance;

        public static ASTRO_ContextForWriteTargetHelper SingleInstance
        {
            get
            {
                if (null == _SingleInstance)
                {
                    _SingleInstance = new ASTRO_ContextForWriteTargetHelper();
                }
                return _SingleInstance;
            }
        }


        /// <summary>
        /// The presence of a BL document decides the source: with one, records are read from the
        /// document, and without one, values are read from the PBA.
        /// </summary>
        public CommonTypeIIRadioSystemInfoList GetCommonTypeIIRadioSystemInfoList(ContextForWriteTarget context)
        {
            if (ContextForWriteTargetHelper.GetBLDocument(context) != null) // normal write
            {
                return this.GetCommonTypeIIRadioSystemInfoList(ContextForWriteTargetHelper.GetBLDocument(context));
            }
            return GetCommonTypeIIRadioSystemInfoList_NoDoc(context);
        }

        /// <summary>
        /// The three PBA lists are parallel and indexed by the same i, so systemIDs and
        /// shuffledBandPlans must hold at least as many entries as systemTypes. The tiered-out flag
        /// is one value from the cached MVO info and is copied into every entry.
        /// </summary>
        private CommonTypeIIRadioSystemInfoList GetCommonTypeIIRadioSystemInfoList_NoDoc(ContextForWriteTarget context)
        {
            PbaObject pbaObj = ContextForWriteTargetHelper.GetTargetPbaObject(context);
            var prodFamily = ContextForWriteTargetHelper.GetProductFamily(context);
            var isShuffleBandTieroutOut = this.GetASTROMVOInfo(context).IsShuffleBand_TieroutOut;

            CommonTypeIIRadioSystemInfoList retVal = new CommonTypeIIRadioSystemInfoList();

            List<ICPFieldData> systemTypes = CompileIntegration.SingleInstance.ExtractFieldValueFromPBA(prodFamily, pbaObj, "TrkSysGeneralSystemType_A9252");
            List<ICPFieldData> systemIDs = CompileIntegration.SingleInstance.ExtractFieldValueFromPBA(prodFamily, pbaObj, "TrkSysGeneralSystemID_A9239");
            List<ICPFieldData> shuffledBandPlans = CompileIntegration.SingleInstance.ExtractFieldValueFromPBA(prodFamily, pbaObj, "TrkSysTypeIIChannelSetupShuffledBandPlan_A9128");

            for (int i = 0; i < systemTypes.Count; i++)
            {
                // Only positions whose system type byte is 0 are kept; for types [0, 1, 0] the
                // result holds the entries built from indexes 0 and 2.
                if (systemTypes[i].GetFieldValue<byte>() == 0)
                {
                    CommonTypeIIRadioSystemInfo info = new CommonTypeIIRadioSystemInfo
                    {
                        TrkSysID = systemIDs[i].GetFieldValue<ushort>(),
                        ShuffledBandPlan = shuffledBandPlans[i].GetFieldValue<bool>(),
                        ShuffledBandPlan_Tierout = isShuffleBandTieroutOut,
                    };
                    retVal.Add(info);
                }
            }


            return retVal;
        }


        /// <summary>
        /// Delegates to the list constructor, which reads every CommonTypeIITrunkingSystem record
        /// in the document.
        /// </summary>
        public CommonTypeIIRadioSystemInfoList GetCommonTypeIIRadioSystemInfoList(IBLDocument doc)
        {
            return new CommonTypeIIRadioSystemInfoList(doc);
        }

        /// <summary>
        /// Built from the MVO info, so repeated calls for the same context reuse the first computed
        /// value.
        /// </summary>
        public bool IsConventionalOnly( ContextForWriteTarget context)
        {
            return this.GetASTROMVOInfo(context).IsConventionalOnly;
        }

        /// <summary>
        /// A normal write parses the language list field's text as an enum name. A restore converts
        /// the PBA value from its CP form to its LP form before parsing. Any other job type throws
        /// NotSupportedException, and Enum.Parse throws if the text matches no enum member.
        /// </summary>
        public ASTROLanguageSelection GetLanguageValue(ContextForWriteTarget context)
        {
            if (ContextForWriteTargetHelper.IsNormalWriteJob(context))
            {
                IListField languageField = Local_LPVA_Utility.GetLanguageBLField(ContextForWriteTargetHelper.GetBLDocument(context));
                return (ASTROLanguageSelection)Enum.Parse(typeof(ASTROLanguageSelection), languageField.Value);
            }
            else if (ContextForWriteTargetHelper.IsRestoreJob(context))
            {
                string pbaIndex = "DispMenuAdvancedLanguageSelection_A8386";
                PbaObject pba = ContextForWriteTargetHelper.GetTargetPbaObject(context);
                // Only the first extracted value is used, turned into a string before conversion.
                string sourceValueStr = CompileIntegration.SingleInstance.ExtractFieldValueFromPBA(ContextForWriteTargetHelper.GetProductFamily(context), pba, pbaIndex)[0].GetFieldValue<Object>().ToString();
                string lpValue = LPVAUtitity.LPValueConvertFromCPValue(typeof(DispMenuAdvancedLanguageSelection_A8386_Lov), sourceValueStr);
                return (ASTROLanguageSelection)System.Enum.Parse(typeof(ASTROLanguageSelection), lpValue);
            }
            else
                throw new NotSupportedException();
        }


        #region ASTROMVOInfo

        /// <summary>
        /// The cache is keyed by context instance equality, and entries are not removed anywhere in
        /// this class.
        /// </summary>
        private Dictionary<ContextForWriteTarget, ASTROMVOInfo> DicOfASTROMVOInfo = new Dictionary<ContextForWriteTarget, ASTROMVOInfo>();

        private ASTROMVOInfo GetASTROMVOInfo(ContextForWriteTarget context)
        {
            if (!this.DicOfASTROMVOInfo.ContainsKey(context))
            {
                ASTROMVOInfo mvoInfo = null;
                if (ContextForWriteTargetHelper.GetBLDocument(context) != null)//normal write
                {
                    mvoInfo = new ASTROMVOInfo(ContextForWriteTargetHelper.GetBLDocument(context));
                }
                else //restore
                {
                    var pbaObject = ContextForWriteTargetHelper.GetTargetPbaObject(context);
                    var productFamily = ContextForWriteTargetHelper.GetProductFamily(context);
                    MVOEntry mvoEntry = (OperationFactory.Instance as Operations).GenerateMVOEntryFromPBA(pbaObject, productFamily);

                    var doc = (OperationFactory.Instance as Operations).CreateDefaultConfigurationStructure(mvoEntry.Productfamily, mvoEntry);

                    MVOArgs mvoArg = new MVOArgs
                    {
                        MvoEntry = mvoEntry,
                        Fields_OfOptions = new Dictionary<string, string>()
                    };
                    // Applied with an empty options dictionary, so only the MVO entry itself
                    // shapes the rebuilt document.
                    doc = MVOProvider.SingleInstance.ApplyMVO(doc, mvoArg, BL.Constructor.Interface.ActionTypes.EncodeIndividualRadio);

                    // Appends one Type II record so ASTROMVOInfo reads the tiered-out state of a
                    // real shuffled band plan field. If the append throws, the failure is ignored,
                    // and an empty record set makes that flag default to true.
                    try
                    {
                        doc.Root.GetRecSetOfTopLevel("CommonTypeIITrunkingSystem").AppendRecordWoChildSet();
                    }
                    catch
                    {
                    }

                    mvoInfo = new ASTROMVOInfo(doc);
                }
                // Stored whether built from the document or the rebuilt default, so the restore
                // rebuild runs at most once per context.
                this.DicOfASTROMVOInfo[context] = mvoInfo;
            }
            return this.DicOfASTROMVOInfo[context];
        }

        #endregion


        /// <summary>
        /// For Language Pack
        /// </summary>
        public ASTROLanguagePack GetASTROLanguagePack(ContextForWriteTarget contextForWriteTarget)
        {
            // Returns null when the target codeplug is not an APXCodeplug or carries no language
            // pack.
            APXCodeplug apxCodeplug = ContextForWriteTargetHelper.GetTargetCodeplug(contextForWriteTarget) as APXCodeplug;
            if (apxCodeplug != null && apxCodeplug.ASTROLanguagePack != null)
            {
                return apxCodeplug.ASTROLanguagePack;
            }
            return null;
        }

        /// <summary>
        /// For Display Minimun Firmware Version
        /// </summary>
        public string GetTargetFirmwareVersion(ContextForWriteTarget contextForWriteTarget)
        {
            // Returns null when the target codeplug is not an APXCodeplug.
            APXCodeplug apxCodeplug = ContextForWriteTargetHelper.GetTargetCodeplug(contextForWriteTarget) as APXCodeplug;
            if (apxCodeplug != null)
            {
                return apxCodeplug.FirmwareVersion;
            }
            return null;
        }
    }
}
