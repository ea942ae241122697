/*
 * Checks a radio's PCI configuration against capability flags read from its current PBA, one
 * feature at a time, and throws on the first mismatch. The constructor takes the single
 * VirtualRadioOptions and VirtualRadioModel records from the document root. It then reads a secure
 * partition version from the PBA and asks MVOProvider for the PCIv3 field names of that version;
 * the resulting FPSFieldList decides, in every check, whether a feature belongs to the FPS set.
 * Validate runs the checks in a fixed order, and each one compares its PBA flag, read through
 * GetFieldValueFromCurrentPBA, either with the PCI record's bool field or with what PCIMack
 * reports. Nothing is returned: a call that completes without an exception means the configuration
 * passed.
 */
namespace ASTRO.CMDBLL.SpecialLogic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BL.Core.Interface;
    using BL.Compile.Interface;
    using Pritatro.Common.Communication.Pba;
    using BL.Operations;
    using Pritatro.Common.CustomException;
    using Pritatro.CommonCPS.Server.EntityModel;
    using Pritatro.CommonCPS.Server.CommonDBConstants;
    using ASTRO.RadioFeatures.Utility;
    using Pritatro.Common.Communication.CommonUtil;
    using ProductFamily = Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily;

    /// <summary>
    /// Holds the inputs for one validation run. Validate keeps no result between calls, so calling
    /// it again repeats the same reads and comparisons on whatever the document and PBA hold at
    /// that time.
    /// </summary>
    public class PCIValidator
    {
        #region Private members
        /// <summary>
        /// PCI field names in the FPS validation set for this radio's version. It starts empty and
        /// is replaced in the constructor, and every check branches on whether its field is in it.
        /// </summary>
        private List<string> FPSFieldList = new List<string>();
        /// <summary>
        /// Working document passed to PCIMack so it can look at how a field is used across the
        /// configuration.
        /// </summary>
        private IBLDocument _doc;
        /// <summary>
        /// Source of the radio-side flags; all PBA reads in this class go through this object.
        /// </summary>
        private PbaObject _currentPba;
        /// <summary>
        /// The one VirtualRadioOptions record: the equality and one-way checks read their PCI bool
        /// fields from it, and it is also the record handed to PCIMack.
        /// </summary>
        private IRecord _virtualRadioOptionRecord;
        /// <summary>
        /// The one VirtualRadioModel record; the constructor requires it to exist exactly once.
        /// </summary>
        private IRecord _virtualModelRecord;
        #endregion

        #region Constructors
        public PCIValidator(IBLDocument workingDoc, PbaObject currentPBA)
        {
            // Either argument being null stops construction before any document lookup is
            // attempted.
            if ((workingDoc == null) || (currentPBA == null))
            {
                throw new ArgumentNullException();
            }

            _doc = workingDoc;
            _currentPba = currentPBA;

            //Initialize the PCI field list that has been selected from FPS validation set.
            IRecSet virtualradioOptionsRecordSet = _doc.Root.GetRecSetOfTopLevel("VirtualRadioOptions");
            // Exactly one record is required. A missing set, an empty set and a set of two or more
            // records all throw the same ArgumentNullException, so the exception type alone does
            // not tell which case occurred.
            if (virtualradioOptionsRecordSet != null && virtualradioOptionsRecordSet.TotalNum == 1)
            {
                _virtualRadioOptionRecord = virtualradioOptionsRecordSet[0];
            }
            else
            {
				throw new ArgumentNullException();
            }

            // Same exactly-one rule as for VirtualRadioOptions, applied to the model record.
            IRecSet virtualModelRecordSet = _doc.Root.GetRecSetOfTopLevel("VirtualRadioModel");
            if (virtualModelRecordSet != null && virtualModelRecordSet.TotalNum == 1)
            {
                _virtualModelRecord = virtualModelRecordSet[0];
            }
            else
            {
                throw new ArgumentNullException();
            }
            // The version text comes from the first entry of the extraction, taken directly by
            // index. Unlike GetFieldValueFromCurrentPBA, there is no "false" fallback here, so an
            // empty result makes the List indexer throw ArgumentOutOfRangeException and
            // construction fails.
            string versionFieldValue = CompileIntegration.SingleInstance.ExtractFieldValueFromPBA(ProductFamily.XTSPlatform, currentPBA,
                "RadInfoLabtoolSecurePartitionVersionNumber_A9076", null)[0].GetFieldValue<object>().ToString();
            // The FPS set depends on this version, so the same PCI field can be in the list for
            // one version and absent for another. For the IsUsed-style checks, that switches the
            // rule from comparing against the PBA to forbidding any use; for the equality-style
            // checks, absence means the feature is skipped.
            FPSFieldList = MVOProvider.SingleInstance.GetFPSFieldsName(PACType.PCIv3, null, new BLVersion(versionFieldValue));

        }
        #endregion

        #region Public method
        /// <summary>
        /// Runs each feature check in the order listed. The first failing check throws, and the
        /// checks after it do not run, so with two mismatches only the earlier one's error code
        /// reaches the caller. A new check takes effect only once a call to it is added here.
        /// </summary>
        public void Validate()
        {
            //Feature "Extended UHF Mid-Band" will be validated.
            ValidateExtendedUHF();
            //Feature "ULP" will be validated.
            ValidateULP();
            ValidateExpandedMDCID();
            ValidateEmergencyCallIndication();
			ValidateEmergencyRevert();
            ValidateManDownPerCfgCap();
            ValidateBeaconRouting();
            ValidateMartime();
            ValidateAPX6000P25Radio();
            ValidateMFKEmergencyAccess();
            ValidatePASSAlarmFilterCapableUsed();
            ValidateRadWideLabtoolAPXDualKnobs();
            ValidateEmergencyHotMic();
            ValidateAudibleEmergencyBeacon();
            ValidateAudioEnhancement();
            ValidateDynamicZoneScanCapability();
            ValidateDVRSTrunkingStatusCapability();
            ValidateMOSCADACE3600Capability();
            ValidatePersonnelAccountability();
            ValidateConsolidatedActionsEnhancement();
            ValidateUserSelectablePLEnhancement();
            ValidateLimitedISSIDVRSOperationCapable();
            ValidatePCIActiveMicForBluetoothPTTCapable();
            ValidateEnhancedARS();
            ValidateAPXSingletoneCapable();
            ValidateEmergencyCallOnlywithHotMicCapable();
            ValidateZoneCloneCapable();
			ValidateRadWideLabtoolDisableEncryption();
            ValidateIntelligentPriorityScanCapable();
            ValidateDisableWindNoiseReductionLevelForAccessories();
            ValidateEmergencyCallTermination();
            ValidateExtended700MHzRange();
        }
		#endregion

        #region Private method
        /// <summary>
        /// Two-way equality check. When the field is in the FPS set, the PCI flag must equal the
        /// PBA flag, so PCI false with PBA true throws just as PCI true with PBA false does. When
        /// the field is outside the set, the feature is not checked at all.
        /// </summary>
        private void ValidateExtendedUHF()
        {
            string pciField = "RadInfoFrequencyRangesExtendedUHFR1Capable_A41443";
            if (!FPSFieldList.Contains(pciField))
            {
                return;
            }

            // A missing or null PBA value arrives as "false" and parses as false. Text other than
            // true or false (in any letter case) makes bool.Parse throw FormatException instead of
            // the feature error.
            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));
            // Assumes the record holds this field as an IBoolField. Otherwise the as-cast yields
            // null, and reading Value throws NullReferenceException.
            IBoolField extendedUHFFlag = _virtualRadioOptionRecord.GetField(pciField) as IBoolField;
            if (extendedUHFFlag.Value != radInfoFlag)
            {
                throw new CommonException(CommonErrorCode.EXTENDED_UHF_IN_PCI_NOT_MATCH_WITH_FPS);
            }

        }

        /// <summary>
        /// One-way check: only an enabled PCI flag is tested. PCI true with PBA false throws, while
        /// PCI false with PBA true passes, since leaving a supported feature off is allowed.
        /// </summary>
        private void ValidateULP()
        {
            string pciField = "RadWideLabtoolUltraLowPowerSoldierMacCapable_A41710";
            if (!FPSFieldList.Contains(pciField))
            {
                return;
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));
            bool pciFlag = (_virtualRadioOptionRecord.GetField(pciField) as IBoolField).Value;

            if (pciFlag && !radInfoFlag)
            {
                throw new CommonException(CommonErrorCode.ULP_IN_PCI_NOT_MATCH_WITH_FPS);
            }

        }

        /// <summary>
        /// Rule shared by most checks below, worked through: field not in the FPS set and used
        /// throws; not in the set and unused returns; in the set, used and PBA true passes; in the
        /// set, used and PBA false throws. An unused feature never fails, whatever the PBA says.
        /// </summary>
        private void ValidateExpandedMDCID()
        {
            string pciField = "CnvWideLabtoolExpandedMDCID_A41790";

            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.Expanded_MDCID_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }

            // The PBA is read only on this branch, so a feature outside the FPS set never needs a
            // parsable PBA value.
            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.Expanded_MDCID_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

        /// <summary>
        /// Same used-versus-PBA rule as ValidateExpandedMDCID, keyed on the suppress-emergency-call
        /// capability field; both failure paths report the emergency call indication code.
        /// </summary>
        private void ValidateEmergencyCallIndication()
        {
            string pciField = "RadWideLabtoolSuppressEmergencyCallCapability_A42143";

            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.EMERGENCY_CALL_INDICATION_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.EMERGENCY_CALL_INDICATION_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

        /// <summary>
        /// Used-versus-PBA rule for the emergency revert capability; both failure paths throw the
        /// same code, so the caller cannot tell whether the feature was outside the FPS set or
        /// unsupported by the PBA.
        /// </summary>
        private void ValidateEmergencyRevert()
        {
            string pciField = "RadWideLabtoolEmergencyRevertCapable_A41918";

            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.EMERGENCY_REVERT_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.EMERGENCY_REVERT_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

        /// <summary>
        /// Used-versus-PBA rule for the man down personality configurable field.
        /// </summary>
        private void ValidateManDownPerCfgCap()
        {
            string pciField = "ManDownPersonalityConfigurableCapable_42082";

            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.MAN_DOWN_PERSONALITY_CONFIGURABLE_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.MAN_DOWN_PERSONALITY_CONFIGURABLE_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

        /// <summary>
        /// Internal, so it can be called from elsewhere in the assembly as well as from Validate.
        /// Outside the FPS set it follows the usual rule. Inside it, a used feature is judged by
        /// PCIMack.IsAvailable: it passes while IsAvailable is true and throws when it is false, so
        /// the outcome here rests on IsAvailable rather than on the parsed PBA value.
        /// </summary>
        internal void ValidateEmergencyHotMic()
        {
            string pciField = "EmergencyHotAuxMicConfigurability_A42301";
            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.EMERGENCY_HOTMIC_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
            {
                if (PCIMack.IsAvailable(pciField,_doc, _virtualRadioOptionRecord) == false)
                {
                    throw new CommonException(CommonErrorCode.EMERGENCY_HOTMIC_IN_PCI_NOT_MATCH_WITH_FPS);
                }
            }
        }

        /// <summary>
        /// Internal as well. Applies the used-versus-PBA rule to the TPSCapable field and reports a
        /// failure as the audible emergency beacon error.
        /// </summary>
        internal void ValidateAudibleEmergencyBeacon()
        {
            string pciField = "TPSCapable_A42312";
            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.AUDIBLE_EMERGENCY_BEACON_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.AUDIBLE_EMERGENCY_BEACON_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

        /// <summary>
        /// Used-versus-PBA rule for audible beacon routing; either failure reports
        /// ABR_IN_PCI_NOT_MATCH_WITH_FPS.
        /// </summary>
        private void ValidateBeaconRouting()
        {
            string pciField = "RadWideLabtoolAudibleBeaconRoutingCapable_A41974";

            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.ABR_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.ABR_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

        /// <summary>
        /// One-way check like ValidateULP: only PCI true with PBA false throws, and outside the FPS
        /// set nothing is checked.
        /// </summary>
        private void ValidateMartime()
        {
            string pciField = "RadWideLabtoolMaritimeRadioSoftware_A42191";
            if (!FPSFieldList.Contains(pciField))
            {
                return;
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));
            IBoolField maritimeFieldValue = _virtualRadioOptionRecord.GetField(pciField) as IBoolField;
            if (maritimeFieldValue.Value && !radInfoFlag)
            {
                throw new CommonException(CommonErrorCode.MARITIME_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

        /// <summary>
        /// Two-way equality check like ValidateExtendedUHF, but a mismatch throws a base Exception
        /// that carries no CommonErrorCode.
        /// </summary>
        private void ValidateAPX6000P25Radio()
        {
            string pciField = "RadWideLabtoolAPX6000P25Radio_A42121";
            if (!FPSFieldList.Contains(pciField))
            {
                return;
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));
            IBoolField APX6000P25RadioFlag = _virtualRadioOptionRecord.GetField(pciField) as IBoolField;

            if (radInfoFlag != APX6000P25RadioFlag.Value)
            {
                throw new Exception();
            }
        }

        /// <summary>
        /// Used-versus-PBA rule for multi-function key emergency access.
        /// </summary>
        private void ValidateMFKEmergencyAccess()
        {
            string pciField = "RadWideLabtoolMFKEmergencyAccess_A42216";
            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.MULTIFUNC_KEY_EMER_CALL_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.MULTIFUNC_KEY_EMER_CALL_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

        /// <summary>
        /// Used-versus-PBA rule for the PASS alarm filter capability.
        /// </summary>
        private void ValidatePASSAlarmFilterCapableUsed()
        {
            string pciField = "PASSAlarmFilterCapable_A42387";

            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, this._virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.PASS_ALARM_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));
            
            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.PASS_ALARM_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

        /// <summary>
        /// Two-way equality check for the dual knobs flag. As with the APX6000 check, a mismatch
        /// throws a base Exception without an error code.
        /// </summary>
        private void ValidateRadWideLabtoolAPXDualKnobs()
        {
            string pciField = "RadWideLabtoolAPXDualKnobs_A42537";
            if (!FPSFieldList.Contains(pciField))
            {
                return;
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));
            IBoolField APXDualKnobsFlag = _virtualRadioOptionRecord.GetField(pciField) as IBoolField;

            if (APXDualKnobsFlag.Value != radInfoFlag)
            {
                throw new Exception();
            }
        }

        /// <summary>
        /// Opposite direction to ValidateULP: only PCI false together with PBA true throws. PCI
        /// true passes whatever the PBA holds, and PCI false with PBA false passes. A mismatch
        /// throws a base Exception without an error code.
        /// </summary>
        private void ValidateRadWideLabtoolDisableEncryption()
        {
            string pciField = "RadWideLabtoolDisableEncryption_43371";
            if (!FPSFieldList.Contains(pciField))
            {
                return;
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));
            IBoolField DisableEncryption = _virtualRadioOptionRecord.GetField(pciField) as IBoolField;

            if (!DisableEncryption.Value && radInfoFlag)
            {
                throw new Exception();
            }
        }


        /// <summary>
        /// Used-versus-PBA rule for the audio enhancement field.
        /// </summary>
        private void ValidateAudioEnhancement()
        {
            string pciField = "RadWideLabtoolAudioEnhancement_A42736";
            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, this._doc, this._virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.AUDIO_ENHANCEMENT_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }


            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.AUDIO_ENHANCEMENT_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

        /// <summary>
        /// Reads the fireground support flag before the FPS test, so that PBA value is parsed on
        /// every run, and a non-boolean value there throws FormatException even when this feature
        /// is outside the FPS set. The verdict itself uses only the PA alert field and the usual
        /// used-versus-PBA rule.
        /// </summary>
        private void ValidatePersonnelAccountability()
        {
            string pciField = "RadWideLabtoolPAAlertCapability_A42944";
            bool radInfoFlag_FireGroundSupport = bool.Parse((GetFieldValueFromCurrentPBA("RadInfoLabtoolQ445FiregroundSupport_A8796")));

            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, this._doc, this._virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.PERSONEL_ACCOUNTABILITY_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }


            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.PERSONEL_ACCOUNTABILITY_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

        /// <summary>
        /// Used-versus-PBA rule for the consolidated action enhancement field.
        /// </summary>
        private void ValidateConsolidatedActionsEnhancement()
        {
            string pciField = "RadWideLabtoolConsolidatedActionEnhancement_A43036";
            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, this._doc, this._virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.CONSOLIDATED_ACTION_ENHANCEMENT_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }


            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.CONSOLIDATED_ACTION_ENHANCEMENT_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

        /// <summary>
        /// Used-versus-PBA rule for the user selectable PL enhancement field.
        /// </summary>
        private void ValidateUserSelectablePLEnhancement()
        {
            string pciField = "RadWideLabtoolUserSelectablePLEnhancement_43031";
            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, this._doc, this._virtualRadioOptionRecord) == true)
               {
                    throw new CommonException(CommonErrorCode.USER_SELECTABLE_PL_ENHANCEMENT_IN_PCI_NOT_MATCH_WITH_FPS);
               }
               else
               {
                    return;
               }
            }


            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.USER_SELECTABLE_PL_ENHANCEMENT_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

        /// <summary>
        /// Used-versus-PBA rule for the enhanced ARS field.
        /// </summary>
        private void ValidateEnhancedARS()
        {
            string pciField = "RadWideLabtoolEnhancedARS_A43084";
            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, this._doc, this._virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.ENHANCED_ARS_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }


            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));


            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.ENHANCED_ARS_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

        /// <summary>
        /// Used-versus-PBA rule for zone clone capability; note that the field name begins with
        /// RadioWide rather than RadWide, and the FPS lookup must match it exactly.
        /// </summary>
        private void ValidateZoneCloneCapable()
        {
            string pciField = "RadioWideLabtoolZoneCloneCapable_43238";

            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.ZONE_CLONE_CAPABLE_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.ZONE_CLONE_CAPABLE_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }
        /// <summary>
        /// Used-versus-PBA rule for the emergency-call-only-with-hot-mic field.
        /// </summary>
        private void ValidateEmergencyCallOnlywithHotMicCapable()
        {
            string pciField = "RadWideLabtoolEmergencyCallOnlywithHotMicCapable_A43162";

            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.EMERGENCY_CALL_ONLY_WITH_HOTMIC_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.EMERGENCY_CALL_ONLY_WITH_HOTMIC_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }


        /// <summary>
        /// Used-versus-PBA rule for the single tone capable field.
        /// </summary>
        private void ValidateAPXSingletoneCapable()
        {
            string pciField = "RadWideLabtoolAPXSingletoneCapable_43080";

            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.APX_SINGLE_TONE_CAPABLE_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.APX_SINGLE_TONE_CAPABLE_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

       
		/// <summary>
		/// Used-versus-PBA rule for intelligent priority scan.
		/// </summary>
		private void ValidateIntelligentPriorityScanCapable()
        {
            string pciField = "RadWideLabtoolIntelligentPriorityScanCapable_43411";

            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.INTELLIGENT_PRIORITY_SCAN_CAPABLE_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.INTELLIGENT_PRIORITY_SCAN_CAPABLE_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }
        /// <summary>
        /// Used-versus-PBA rule for the active mic for Bluetooth PTT field.
        /// </summary>
        private void ValidatePCIActiveMicForBluetoothPTTCapable()
        {
            string pciField = "RadWideLabtoolActiveMicForBTPTTCapable_43053";

            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.PCI_ACTIVE_MIC_FOR_BLUETOOTH_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }


            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.PCI_ACTIVE_MIC_FOR_BLUETOOTH_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

        /// <summary>
        /// Used-versus-PBA rule for limited ISSI DVRS operation.
        /// </summary>
        private void ValidateLimitedISSIDVRSOperationCapable()
        {
            string pciField = "RadWideLabtoolLimitedISSIDVRSOperationCapable_43045";

            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.LIMITEDISSIDVRS_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.LIMITEDISSIDVRS_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }
        /// <summary>
        /// Used-versus-PBA rule for emergency call termination.
        /// </summary>
        private void ValidateEmergencyCallTermination()
        {
            string pciField = "RadioWideLabtoolEmergencyCallTermination_43348";

            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.EMERGENCYCALLTERMINATION_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.EMERGENCYCALLTERMINATION_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

        /// <summary>
        /// Returns the PBA field's value as text, reading only the first entry. It falls back to
        /// "false" when the extraction gives null, an empty list, or a first entry flagged IsNull.
        /// Every check passes the result straight to bool.Parse, so an absent value counts as a
        /// disabled feature: for example, a field the PBA lacks yields "false", and a used feature
        /// in the FPS set then fails its check.
        /// </summary>
        internal string GetFieldValueFromCurrentPBA(string fieldName)
        {
			string str = "false";
			List<ICPFieldData> cpData = CompileIntegration.SingleInstance.ExtractFieldValueFromPBA(ProductFamily.XTSPlatform, _currentPba, fieldName, null);
			if (cpData != null && cpData.Count > 0)
			{
				// IsNull is tested before GetFieldValue, so a null entry keeps the "false" default
				// instead of being converted.
				if (!cpData[0].IsNull)
				{
					// The text of a boxed bool is "True" or "False", which bool.Parse accepts
					// regardless of case.
					str = cpData[0].GetFieldValue<object>().ToString();
				}
			}

			return str;
        }

        /// <summary>
        /// Used-versus-PBA rule for dynamic zone scan capability.
        /// </summary>
        private void ValidateDynamicZoneScanCapability()
        {
            string pciField = "RadWideLabtoolDynamicZoneScanCapability_42749";

            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.DYNAMIC_ZONE_SCAN_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.DYNAMIC_ZONE_SCAN_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

        /// <summary>
        /// Used-versus-PBA rule for the MOSCAD ACE field; failures report
        /// MOSCADACE3000_IN_PCI_NOT_MATCH_WITH_FPS.
        /// </summary>
        private void ValidateMOSCADACE3600Capability()
        {
            string pciField = "RadioWideMOSCADACE3000Capability_A42772";

            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.MOSCADACE3000_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.MOSCADACE3000_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

        /// <summary>
        /// Used-versus-PBA rule for DVRS trunking status capability.
        /// </summary>
        private void ValidateDVRSTrunkingStatusCapability()
        {
            string pciField = "RadioWideDVRSTrunkingStatusCapability_A42772";

            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.DVRSTURNKINGSTATUS_IN_PCI_NOT_MATCH_WITH_FPS);
                }
                else
                {
                    return;
                }
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.DVRSTURNKINGSTATUS_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }

        /// <summary>
        /// Used-versus-PBA rule for disabling wind noise reduction on accessories. Both failure
        /// paths throw PCI_DISABLE_WIND_NOISE_SPEAKER, which does not follow the
        /// IN_PCI_NOT_MATCH_WITH_FPS naming of the other codes.
        /// </summary>
        private void ValidateDisableWindNoiseReductionLevelForAccessories()
        {
            string pciField = "RadioWideLabtoolDisableWindNoiseReductionLevelForAccessories_43548";

            if (!FPSFieldList.Contains(pciField))
            {
                if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true)
                {
                    throw new CommonException(CommonErrorCode.PCI_DISABLE_WIND_NOISE_SPEAKER);
                }
                else
                {
                    return;
                }
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));

            if (PCIMack.IsUsed(pciField, _doc, _virtualRadioOptionRecord) == true && (radInfoFlag == false))
            {
                throw new CommonException(CommonErrorCode.PCI_DISABLE_WIND_NOISE_SPEAKER);
            }
        }

        /// <summary>
        /// Two-way equality check like ValidateExtendedUHF for the extended 762 range flag. PCI and
        /// PBA must agree exactly when the field is in the FPS set, and a mismatch reports
        /// ExtendedFrequencyRangeFlag_IN_PCI_NOT_MATCH_WITH_FPS.
        /// </summary>
        private void ValidateExtended700MHzRange()
        {
            string pciField = "RadInfoFrequencyRangesExtendRange762Capable_A43555";
            if (!FPSFieldList.Contains(pciField))
            {
                return;
            }

            bool radInfoFlag = bool.Parse(GetFieldValueFromCurrentPBA(pciField));
            IBoolField extended700MHzFlag = _virtualRadioOptionRecord.GetField(pciField) as IBoolField;
            if (extended700MHzFlag.Value != radInfoFlag)
            {
                throw new CommonException(CommonErrorCode.ExtendedFrequencyRangeFlag_IN_PCI_NOT_MATCH_WITH_FPS);
            }
        }
 
        #endregion

    }
}
