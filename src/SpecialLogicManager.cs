/*
 * Carries the family-specific steps for APX_MIDDLE radios. It turns a read document into codeplug
 * columns and device info, builds the validation fields and infos that write, upgrade and restore
 * PBAs carry, picks the firmware images an upgrade must send, and handles language packs, voice
 * announcements and passwords. Most methods read the first record of a top-level record set of an
 * IBLDocument, then either copy values onto an APXCodeplug or AstroDeviceInfo, or ask
 * CompileIntegration to turn named fields into ValidationField lists. The change-indicator bits
 * SWITCH and UPGRADE steer many choices: IsUpgrade tests either bit, while the flash-port test
 * needs UPGRADE set and SWITCH clear. VersionComparator decides every "newer than" test during
 * upgrades, and device-info values move both ways between the document and AstroDeviceInfo, with
 * "N/A" standing for an absent value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using BL.Compile.Interface;
using BL.Compile.Interface.Parameters;
using BL.Core.Interface;
using BL.Operations;
using BL.RFHooks;
using BL.Utility;
using CommonError;
using Pritatro.CommonCPS.Common.CommonUtility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.Communication.CommonUtil;
using LanguageSettingConsts = ASTRO.RadioFeatures.Consts.DispMenuAdvancedLanguageSelection_A8386_Lov;
using ProductFamily = Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily;
using Pritatro.Common.CustomException;

namespace ASTRO.CMDBLL.SpecialLogic
{
    /// <summary>
    /// Overrides of the base logic manager for the APX_MIDDLE family. Several calls into
    /// CompileIntegration name that family directly instead of using the productFamily argument
    /// they receive.
    /// </summary>
    public class SpecialLogicManager : CMDBLLLogicManager
    {
        /// <summary>
        /// Text for an absent value. UpdateField_DeviceInfoToDoc writes it to the Nautilus version
        /// field, and DefaultConverter turns it back into null when a field is read into the device
        /// info.
        /// </summary>
        private const string NA = "N/A";
        

        #region Read and Write

        /// <summary>
        /// A plain write always gets the full write list: the base fields plus the protection,
        /// trunking, external-mic and password fields that PopulateWriteValidationFieldList adds.
        /// </summary>
        public override List<ValidationField> PopulateValidationFields(PbaObject pba, ContextForWriteTarget contextForWriteTarget, ProductFamily productFamily, DeviceInfo devInfo)
        {
            return PopulateWriteValidationFieldList(pba, contextForWriteTarget, productFamily, devInfo);
        }

        /// <summary>
        /// Fills in the required-firmware extended field from the upgrade image list, then hands
        /// the original, unchanged device info to the base upgrade.
        /// </summary>
        public override RadioUpgradeResult UpgradeRadio(DeviceInfo deviceInfo, PbaObject pbaObject, CruncherData cruncherData)
        {
            DeviceInfo tempDeviceInfo = null;

            // The device info is round-tripped through BinaryFormatter to get an independent copy.
            // BuildUpdateDataForCruncher raises version properties on the object it receives, and
            // those changes must not reach deviceInfo, which base.UpgradeRadio uses later. If the
            // deserialized object is not an AstroDeviceInfo, the as-cast leaves tempDeviceInfo
            // null.
            using (MemoryStream ms = new MemoryStream())
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bFormatter =
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bFormatter.Serialize(ms, deviceInfo);
                ms.Position = 0;
                tempDeviceInfo = bFormatter.Deserialize(ms) as AstroDeviceInfo;
            }

            // Only the returned image list is used here. The versions raised on the copy are
            // thrown away with it.
            var imgdata = this.BuildUpdateDataForCruncher(ref tempDeviceInfo, pbaObject, cruncherData.Codeplug);

            APXCodeplug codeplug = cruncherData.Codeplug as APXCodeplug;
            MultipleFieldsXML mfxml = MultipleFieldsXML.DeserializeFromXML(codeplug.ExtendedFields);
            // Only the first entry whose name equals RadioWideReqFWVersion_A42872, compared
            // ignoring case, is changed, because both branches break. With no such entry the list
            // is written back unchanged.
            foreach (NameAndValue nameAndValue in mfxml.NameAndValueList)
            {
                if (nameAndValue.Name.Equals("RadioWideReqFWVersion_A42872", StringComparison.OrdinalIgnoreCase))
                {
                    // A non-empty image list means new firmware will be sent, so the required
                    // version becomes the target firmware version. A null result, which comes from
                    // a missing firmware file UUID, or an empty image list sets the value to an
                    // empty string.
                    if (imgdata != null && imgdata.MemoryImages.Any())
                    {
                        nameAndValue.Value = codeplug.ASTROFirmware.SoftwareVersion;
                        break;
                    }
                    else
                    {
                        nameAndValue.Value = "";
                        break;
                    }
                }
            }
            // The codeplug holds the extended fields only as serialized XML, so the edited list
            // must be serialized back before the base upgrade runs. Otherwise the change made
            // above is lost.
            codeplug.ExtendedFields = mfxml.SerializeToXML(true);
            return base.UpgradeRadio(deviceInfo, pbaObject, cruncherData);
        }


        /// <summary>
        /// Chooses the validation list from the change indicator. UPGRADE set with SWITCH clear (a
        /// flash-port write) gets the full write list. Any other value gets only the base list,
        /// including null: the nullable AND yields null, which never equals zero. Example:
        /// SWITCH|UPGRADE gives the base list, UPGRADE alone gives the full list.
        /// </summary>
        public override List<ValidationField> PopulateUpgradeValidationFields(PbaObject pba, ContextForWriteTarget contextForWriteTarget, int? changeIndicator, ProductFamily productFamily, DeviceInfo devInfo)
        {
            List<ValidationField> validationFields;
            if (!((changeIndicator & (int)WriteChangeIndicator.SWITCH) == 0x0 && (changeIndicator & (int)WriteChangeIndicator.UPGRADE) == (int)WriteChangeIndicator.UPGRADE))
            {
                validationFields = PopulateUpgardeWriteValidationFieldList(pba, contextForWriteTarget, productFamily, devInfo);
            }
            else
            {
                validationFields = PopulateWriteValidationFieldList(pba, contextForWriteTarget, productFamily, devInfo);
            }
            return validationFields;
        }



        /// <summary>
        /// Builds a minimal AstroDeviceInfo straight from a document. The model number comes from
        /// the first VirtualRadioModel record. The serial number, the subscriber IP (used as the
        /// unique address) and the firmware version come from the first Radios record. Both record
        /// sets must hold at least one record.
        /// </summary>
        public override DeviceInfo GenerateDeviceInfofromBLDocument(IBLDocument doc)
        {
            AstroDeviceInfo deviceInfo = new AstroDeviceInfo();
            IRecord virRecord = doc.Root.GetRecSetOfTopLevel("VirtualRadioModel")[0];
            IRecord radRecord = doc.Root.GetRecSetOfTopLevel("Radios")[0];
            deviceInfo.CodeplugVersion = doc.CodeplugVersion;
            // The family is set to a fixed value here rather than read from the document.
            deviceInfo.Family = Pritatro.Common.Communication.CommonUtil.ProductFamily.APX_MIDDLE;
            deviceInfo.ModelNumber = (virRecord.GetField("RadInfoGeneralModelNumber_A8539") as IStrField).Value;
            deviceInfo.SerialNumber = (radRecord.GetField("RadInfoGeneralSerialNumber_A9122") as IStrField).Value;
            deviceInfo.ConnectionInfo = new ConnectionInfo();
            deviceInfo.ConnectionInfo.UniqueAddress = (radRecord.GetField("DataWideGeneralSubscriberIPAddress1_A9222") as IStrField).Value;

            deviceInfo.SoftwareVersion = (radRecord.GetField("RadInfoGeneralFirmwareVersion_A8124") as IStrField).Value;

            // The ESN is given the AESCryptoUtil.CIPHER_DEF_KEY constant rather than a value read
            // from the document.
            deviceInfo.ESN = AESCryptoUtil.CIPHER_DEF_KEY;
            return deviceInfo;
        }

        /// <summary>
        /// Produces one SoftwareVersion info for language-pack checks on an upgrade. If the
        /// codeplug's firmware version contains three dot-separated digit groups, PbaVersion checks
        /// against that exact text. Any other text falls back to a RuleEngine check against
        /// R08.00.00.00. A null FirmwareVersion makes Regex.Match throw ArgumentNullException.
        /// </summary>
        private List<ValidationInfo> PopulateValidationLPInfosFromPBA(Codeplug codePlug)
        {
            List<ValidationInfo> validationInfo = new List<ValidationInfo>();
            APXCodeplug apxCodeplug = codePlug as APXCodeplug;
            // The pattern is not anchored, so it may match anywhere in the text. S01.11.01.1.2c1
            // passes because it contains 01.11.01.
            Regex reg = new Regex(@"(\d+\.\d+\.\d+)");

            if (reg.Match(apxCodeplug.FirmwareVersion).Success)
            {
                ValidationMethod vm = ValidationMethod.PbaVersion;
                validationInfo.Add(new ValidationInfo("SoftwareVersion", apxCodeplug.FirmwareVersion, vm));
            }
            else
            {
                ValidationMethod vm = ValidationMethod.RuleEngine;
                validationInfo.Add(new ValidationInfo("SoftwareVersion", "R08.00.00.00", vm));
            }
            return validationInfo;
        }

        /// <summary>
        /// Returns one SoftwareVersion info carrying the target firmware version. RuleEngine is
        /// used only for a flash-port target (UPGRADE set, SWITCH clear) whose ExtendedFlags
        /// include UpgradeWithPivot, the bit PopulateColumns sets on upgrades. Every other target
        /// uses FirmwareUpgrade. currentCodeplug and contextForWriteTarget are not read.
        /// </summary>
        public override  List<ValidationInfo> PopulateUpgradeValidationInfosFromPBA(Codeplug currentCodeplug, Codeplug targetCodeplug, ContextForWriteTarget contextForWriteTarget)
        {
            List<ValidationInfo> validationInfo = new List<ValidationInfo>();
            APXCodeplug apxCodeplug = targetCodeplug as APXCodeplug;
            ValidationMethod vm = ValidationMethod.RuleEngine;

            bool isFlashPortTarget = (targetCodeplug.ChangeIndicator & (int)WriteChangeIndicator.SWITCH) == 0x0 && (targetCodeplug.ChangeIndicator & (int)WriteChangeIndicator.UPGRADE) == (int)WriteChangeIndicator.UPGRADE;

            if (!isFlashPortTarget || (apxCodeplug.ExtendedFlags & (int)ASTROExtendedFlagsBit.UpgradeWithPivot) == 0)
            {
                vm = ValidationMethod.FirmwareUpgrade;
            }

            validationInfo.Add(new ValidationInfo("SoftwareVersion", apxCodeplug.FirmwareVersion, vm));

            return validationInfo;
        }

        /// <summary>
        /// Decides which firmware images an upgrade must send. For each image it adds, it raises
        /// the matching version property on the AstroDeviceInfo passed by ref, so the caller sees
        /// the state after the upgrade. Every image points at the same target firmware file UUID
        /// and differs only in update type and file type id. An image is added only when
        /// VersionComparator rates the target newer. The result is null when the UUID text is null
        /// or empty, and an empty UpdateDeviceData when nothing is newer.
        /// </summary>
        public override UpdateDeviceData BuildUpdateDataForCruncher(ref DeviceInfo deviceInfo, PbaObject upgradedPba, Codeplug codeplug)
        {
            AstroDeviceInfo adi = deviceInfo as AstroDeviceInfo;
            ASTROFirmware astroFirmware = ((APXCodeplug)codeplug).ASTROFirmware;
            // The UUID is turned into text once and used as the source of every image below.
            var targetedFirmwareFileUuid = astroFirmware.FileUuid.ToString();
            UpdateDeviceData uddata = new UpdateDeviceData();

            if (!string.IsNullOrEmpty(targetedFirmwareFileUuid)) // fileuuid not null
            {
                // A known BBF suite version takes the bundle path. One RadioBBFSuite image
                // replaces all the per-component checks in the else branch. Example: suite
                // R02.10.00 with target R02.20.00 adds one image, and SoftwareVersion and
                // RadioBBFSuiteVersion both become R02.20.00. An equal or older target adds
                // nothing.
                if (adi.RadioBBFSuiteVersion != "" && adi.RadioBBFSuiteVersion != null) //RadioBBFSuiteVersion not blank.
                {
                    string targetFirmwareVersion = string.Empty;
                    string widebandVersion = adi.RadioBBFSuiteVersion;
                    targetFirmwareVersion = astroFirmware.SoftwareVersion;
                    // The target comes first, so a positive result means the target is newer than
                    // the installed suite.
                    if (VersionComparator.CompareVersions(targetFirmwareVersion, widebandVersion) > 0)
                    {
                        AstroMemoryImage memoryImage = new AstroMemoryImage(RadioImage.UpdateFileType.RadioBBFSuite, targetedFirmwareFileUuid);
                        uddata.MemoryImages.Add(memoryImage);
                        adi.SoftwareVersion = targetFirmwareVersion;
                        adi.RadioBBFSuiteVersion = targetFirmwareVersion;
                    }
                }
                else// RadioBBFSuiteVersion is blank/null and targetFirmware is legancy version
                {
                    // Current versions come from the device info and target versions from the
                    // codeplug's ASTROFirmware. Each pair is compared below to decide on one
                    // image.
                    string currentFirmwareVersion = adi.SoftwareVersion;
                    string currentDspVersion = adi.DspVersion;
                    string currentMaceVersion = adi.MaceFlashVersion;
                    string currentPsdtVersion = adi.PsdtVersion;
                    string currentOptBrdHwHostVer = adi.OptionBoardHardwareHostVersion;
                    string currentCnsletBoardHardwareHostVer = adi.ConsoletteBoardHardwareHostVersion;
                    string currentOptBrdHwType = adi.OptionBoardHardwareType;
                    string currentConsoletteBoardHardwareType = adi.ConsoletteBoardHardwareType;

                    string targetFirmwareVersion = astroFirmware.SoftwareVersion;
                    string targetDspVersion = astroFirmware.DspVersion;
                    string targetMaceVersion = astroFirmware.MaceFlashVersion;
                    string targetPsdtVersion = astroFirmware.PsdtVersion;
                    string targetOptHwHosttVersion = astroFirmware.OptBrdHwHostVersion;
                    string targetLTEOptHwHosttVersion = astroFirmware.LTEOptBrdHwHostVersion;
                    string targetConBrdHwHostVersion = astroFirmware.ConBrdHwHostVersion;
                    string newOptBrdHwFileType = string.Empty;
                    string newConBrdHwFileType = string.Empty;

                    // Option board file type. A present board with no reported type is assumed to
                    // be OB01, and a present board with a reported type keeps that type. When the
                    // not-present flag is set the type stays empty, and the option-board step
                    // further down adds nothing.
                    if (adi.OptionBoardHardwareNotPresentFlag == false && string.IsNullOrEmpty(adi.OptionBoardHardwareType))
                    {
                        newOptBrdHwFileType = UpgradeFileDefinitions.OB01_BRD;
                    }
                    else if (adi.OptionBoardHardwareNotPresentFlag == false)
                    {
                        newOptBrdHwFileType = adi.OptionBoardHardwareType;
                    }

                    // The consolette file type is only ever the reported type. Empty means no
                    // consolette image is considered later.
                    if (!string.IsNullOrEmpty(adi.ConsoletteBoardHardwareType))
                    {
                        newConBrdHwFileType = adi.ConsoletteBoardHardwareType;
                    }

                    string typeHostFirmware = string.Empty;
                    string typeDspFirmware = string.Empty;
                    string typeMaceFlash = string.Empty;
                    string typePsdt = string.Empty;

                    // A non-zero HfwsFlag on the target selects the S host and D DSP file ids.
                    // Only the host version is compared: when it is newer, host and DSP images are
                    // sent as a pair and both versions raised. On this path the DSP and PSDT
                    // versions are never compared and no PSDT image is sent.
                    if (astroFirmware.HfwsFlag != 0)
                    {
                        typeHostFirmware = UpgradeFileDefinitions.PSDT_HOST_FIRMWARE_S_ID;
                        typeDspFirmware = UpgradeFileDefinitions.PSDT_DSP_FIRMWARE_D_ID;
                        if (VersionComparator.CompareVersions(targetFirmwareVersion, currentFirmwareVersion) > 0)
                        {
                            AstroMemoryImage imageHost = new AstroMemoryImage(RadioImage.UpdateFileType.HostFirmware, targetedFirmwareFileUuid, typeHostFirmware);
                            uddata.MemoryImages.Add(imageHost);
                            adi.SoftwareVersion = targetFirmwareVersion;
                            AstroMemoryImage imageDsp = new AstroMemoryImage(RadioImage.UpdateFileType.DSPFirmware, targetedFirmwareFileUuid, typeDspFirmware);
                            uddata.MemoryImages.Add(imageDsp);
                            adi.DspVersion = targetDspVersion;
                        }
                    }
                    else
                    {
                        // Without HfwsFlag, characters 1 and 2 of the current firmware version
                        // pick the file ids. R01.11.05 gives "01" and the A ids, while R02.00.00
                        // gives "02" and the C ids. A current version shorter than three
                        // characters makes Substring throw.
                        if (currentFirmwareVersion.Substring(1, 2) == "01")
                        {
                            typeHostFirmware = UpgradeFileDefinitions.PSDT_HOST_FIRMWARE_A_ID;
                            typeDspFirmware = UpgradeFileDefinitions.PSDT_DSP_FIRMWARE_A_ID;
                        }
                        else
                        {
                            typeHostFirmware = UpgradeFileDefinitions.PSDT_HOST_FIRMWARE_C_ID;
                            typeDspFirmware = UpgradeFileDefinitions.PSDT_DSP_FIRMWARE_C_ID;
                        }
                        typePsdt = UpgradeFileDefinitions.PSDT_PSDT_A_ID;

                        // If any one of the DSP, host or PSDT versions is newer, all three images
                        // are sent and all three versions raised together. Example: the host and
                        // PSDT versions equal the target but the DSP version is older, and host,
                        // DSP and PSDT images are still all added.
                        if (VersionComparator.CompareVersions(targetDspVersion, currentDspVersion) > 0 ||
                            VersionComparator.CompareVersions(targetFirmwareVersion, currentFirmwareVersion) > 0 ||
                            VersionComparator.CompareVersions(targetPsdtVersion, currentPsdtVersion) > 0)
                        {
                            AstroMemoryImage imageHost = new AstroMemoryImage(RadioImage.UpdateFileType.HostFirmware, targetedFirmwareFileUuid, typeHostFirmware);
                            uddata.MemoryImages.Add(imageHost);
                            adi.SoftwareVersion = targetFirmwareVersion;
                            AstroMemoryImage imageDsp = new AstroMemoryImage(RadioImage.UpdateFileType.DSPFirmware, targetedFirmwareFileUuid, typeDspFirmware);
                            uddata.MemoryImages.Add(imageDsp);
                            adi.DspVersion = targetDspVersion;
                            AstroMemoryImage imagePsdt = new AstroMemoryImage(RadioImage.UpdateFileType.PSDTFile, targetedFirmwareFileUuid, typePsdt);
                            uddata.MemoryImages.Add(imagePsdt);
                            adi.PsdtVersion = targetPsdtVersion;
                        }
                    }

                    typeMaceFlash = UpgradeFileDefinitions.PSDT_MACE_FIRMWARE_ID;
                    // if MACE flash version is not available considered Platform doesn't have SHARMA hardware.Skip MACE upgrade.
                    if (string.IsNullOrEmpty(currentMaceVersion) == false &&
                        VersionComparator.CompareVersions(targetMaceVersion, currentMaceVersion) > 0)
                    {
                        // Both the MACE flash version and the secure hardware version are set to
                        // the target MACE version.
                        AstroMemoryImage imageMaceFlash = new AstroMemoryImage(RadioImage.UpdateFileType.MACEFirmware, targetedFirmwareFileUuid, typeMaceFlash);
                        uddata.MemoryImages.Add(imageMaceFlash);
                        adi.MaceFlashVersion = targetMaceVersion;
                        adi.MaceSecureHardwareVersion = targetMaceVersion;
                    }


                    // A missing or UNPROG option-board version counts as R00.00.00. Any real
                    // target version then compares newer, so an unprogrammed board gets an image.
                    if (string.IsNullOrEmpty(currentOptBrdHwHostVer) || currentOptBrdHwHostVer == "UNPROG")
                    {
                        currentOptBrdHwHostVer = "R00.00.00";
                    }
                    if (string.IsNullOrEmpty(newOptBrdHwFileType) == false)
                    {
                        // OB01 boards compare against the OptBrdHwHostVersion target and have
                        // their host version raised. OB02 boards compare against the LTE target
                        // instead. Any other reported type gets no option-board image.
                        if (newOptBrdHwFileType == UpgradeFileDefinitions.OB01_BRD)
                        {
                            if (VersionComparator.CompareVersions(targetOptHwHosttVersion, currentOptBrdHwHostVer) > 0)
                            {
                                AstroMemoryImage imgOptHwHostVer = new AstroMemoryImage(RadioImage.UpdateFileType.OptionBoard, targetedFirmwareFileUuid, newOptBrdHwFileType);
                                uddata.MemoryImages.Add(imgOptHwHostVer);
                                adi.OptionBoardHardwareHostVersion = targetOptHwHosttVersion;
                            }
                        }
                        else if (newOptBrdHwFileType == UpgradeFileDefinitions.OB02_BRD)
                        {
                            if (VersionComparator.CompareVersions(targetLTEOptHwHosttVersion, currentOptBrdHwHostVer) > 0)
                            {
                                AstroMemoryImage imgOptHwHostVer = new AstroMemoryImage(RadioImage.UpdateFileType.OptionBoard, targetedFirmwareFileUuid, newOptBrdHwFileType);
                                uddata.MemoryImages.Add(imgOptHwHostVer);
                                // OptionBoardHardwareHostVersion is not updated because the OB02 fw version is not in EEPROM
                            }                                               
                        }
                    }

                    // Same rule as for the option board: an empty or UNPROG version is treated as
                    // R00.00.00. The image is added only when a consolette type was reported.
                    if (string.IsNullOrEmpty(currentCnsletBoardHardwareHostVer) || currentCnsletBoardHardwareHostVer == "UNPROG")
                    {
                        currentCnsletBoardHardwareHostVer = "R00.00.00";
                    }
                    if (VersionComparator.CompareVersions(targetConBrdHwHostVersion, currentCnsletBoardHardwareHostVer) > 0 &&
                        string.IsNullOrEmpty(newConBrdHwFileType) == false)
                    {
                        AstroMemoryImage imgConHwHostVer = new AstroMemoryImage(RadioImage.UpdateFileType.ConsoletteBoard, targetedFirmwareFileUuid, newConBrdHwFileType);
                        uddata.MemoryImages.Add(imgConHwHostVer);
                        adi.ConsoletteBoardHardwareHostVersion = targetConBrdHwHostVersion;
                    }
                }
            }
            else
            {
                // With no firmware file to point images at, the result is null. UpgradeRadio
                // treats null the same as an empty image list.
                uddata = null;
            }

            return uddata;
        }

        /// <summary>
        /// Copies values from the read document onto the APXCodeplug and the Radio row, then builds
        /// the JPASTROWriteJobUpdateData for the write job. codePlug is treated as an APXCodeplug
        /// throughout. Fields are fetched with as-casts, so a field of another interface type gives
        /// null, and reading .Value on it throws NullReferenceException.
        /// </summary>
        public override void PopulateColumns(CruncherData cruncherData, IBLDocument doc)
        {
            try
            {
                Codeplug codePlug = cruncherData.Codeplug;
                Radio radio = cruncherData.Radio;
                // RadioWide Personalities
                IRecord secureWideRecord = doc.Root.GetRecSetOfTopLevel("SecureWide")[0];
                // Only the first record of each top-level set is used; the fields below are read
                // from these six records.
                IRecord radioWideRecord = doc.Root.GetRecSetOfTopLevel("RadioWide")[0];
                IRecord dataWideRecord = doc.Root.GetRecSetOfTopLevel("DataWide")[0];
                IRecord virtualRadioOptionsRecord = doc.Root.GetRecSetOfTopLevel("VirtualRadioOptions")[0];
                IRecord virRecord = doc.Root.GetRecSetOfTopLevel("VirtualRadioModel")[0];
                IRecord radRecord = doc.Root.GetRecSetOfTopLevel("Radios")[0];
                if (secureWideRecord == null || radRecord == null)
                {
                    throw new Exception(" astro PopulateColumns :: secureWideRecord == null ||secureWideRecord == null  ||secureWideRecord == null");
                }
                (codePlug as APXCodeplug).OtarID = (radRecord.GetField("SecWideASTROOTARIndividualASTROOTARRadioID_A8284") as IIntegerField).Value; // A8284
                (codePlug as APXCodeplug).PeerIP = (radRecord.GetField("DataWideGeneralPeerIPAddress1_A8524") as IStrField).Value; // A8524
                (codePlug as APXCodeplug).SubscriberIP = (radRecord.GetField("DataWideGeneralSubscriberIPAddress1_A9222") as IStrField).Value; // A9222
                (codePlug as APXCodeplug).BluetoothFriendlyName = (radRecord.GetField("RadWideBluetoothFriendlyName_A41181") as IStrField).Value; // A41181
                (codePlug as APXCodeplug).BluetoothDUNPeerIP = (radRecord.GetField("DataWideGeneralBTDUNPeerIPAddress_A41123") as IStrField).Value; // A41123
                (codePlug as APXCodeplug).BluetoothDUNSubscriberIP = (radRecord.GetField("DataWideGeneralBTDUNSUIPAddress_A41120") as IStrField).Value; // A41120
                string bluetoothDUNPeerIpAssignmentType = (dataWideRecord.GetField("DataWideGeneralBTDUNPeerIPAddressAssignmentType_A41124") as IListField).Value; //DataWideGeneralBTDUNPeerIPAddressAssignmentType_A41124
                // The assignment-type list value is matched against the Dynamic and Static keys.
                // Any other value leaves BluetoothDunPeerIpAssignmentType as it was.
                if (bluetoothDUNPeerIpAssignmentType == RadioFeatures.Consts.DataWideGeneralBTDUNPeerIPAddressAssignmentType_A41124_Lov.ID_DYNAMIC.Key)
                {
                    (codePlug as APXCodeplug).BluetoothDunPeerIpAssignmentType = (int)ASTROBluetoothDunPeerIpAssignmentType.Dynamic;
                }
                else if (bluetoothDUNPeerIpAssignmentType == RadioFeatures.Consts.DataWideGeneralBTDUNPeerIPAddressAssignmentType_A41124_Lov.ID_STATIC.Key)
                {
                    (codePlug as APXCodeplug).BluetoothDunPeerIpAssignmentType = (int)ASTROBluetoothDunPeerIpAssignmentType.Static;
                }

                (codePlug as APXCodeplug).CodeplugVersion = (radRecord.GetField("RadInfoGeneralCodeplugVersion_A7683") as IStrField).Value; // A7683
                string flashcode = (virtualRadioOptionsRecord.GetField("RadInfoFLASHportFLASHcode_A8132") as IStrField).Value;
                byte[] purchasedFlashCode = new byte[] { };
                // Decode fills purchasedFlashCode through the ref parameter; the empty array is
                // only its starting value.
                ASTRO.Utility.Flashport.FlashcodeDecoder.Decode(flashcode, ref purchasedFlashCode);
                (codePlug as APXCodeplug).AstroPurchasedFlashCode = purchasedFlashCode;
                (codePlug as APXCodeplug).UserName = (radRecord.GetField("RadWideUserInformationandPasswordsSoftIDUsername_A9169") as IStrField).Value; // A9169
                (codePlug as APXCodeplug).RadioAlias = (radRecord.GetField("RadWideUserInformationandPasswordsRadioAlias_A8829") as IStrField).Value;
                (codePlug as APXCodeplug).CodeplugVersion = (radRecord.GetField("RadInfoGeneralCodeplugVersion_A7683") as IStrField).Value; // A7683
                // Template columns are filled by the shared helper from the same document.
                Utility.PopulateTemplateColumnsHelper((codePlug as APXCodeplug).Template as APXTemplate, doc);

                // update the OwnerSystemID and RadioInhibitedTrunking
                (codePlug as APXCodeplug).HomeSystemId = (radRecord.GetField("RadWideGeneralOwnerSystemID_A37153") as IIntegerField).Value;
                (codePlug as APXCodeplug).RadioInhibitedTrunking = (radioWideRecord.GetField("TrunkingRadioInhibited_A19483") as IBoolField).Value;

                // Convert Owner key type - RadWideGeneralOwnerAdvancedKeyType_A38663 from ST to Int
                IListField ownerAdvKeyTypeField = (IListField)radRecord.GetField("RadWideGeneralOwnerAdvancedKeyType_A38663");
                (codePlug as APXCodeplug).OwnerAdvKeyType = ownerAdvKeyTypeField.ValueChoiceMap.FindCPValueByStringValue(ownerAdvKeyTypeField.Value);
                (codePlug as APXCodeplug).OwnerWacnId = (radRecord.GetField("RadWideGeneralOwnerWACNID_A38656") as IIntegerField).Value;
                (codePlug as APXCodeplug).AskRequired = (radRecord.GetField("RadWideGeneralASKRequired_A37152") as IBoolField).Value;
                (codePlug as APXCodeplug).AllowInvalidFrequency = (radioWideRecord.GetField("RadInfoFrequencyRangesAllowInvalidFrequencies_A12493") as IBoolField).Value;

                //MDC
                (codePlug as APXCodeplug).RecSetCounts = AstroRecSetCounts.PopulateAstroRecSetCounts(doc);
                (codePlug as APXCodeplug).AstroSysKeyLog = RMUtilities.PopulateAstroSysKeyLog(doc);
                (codePlug as APXCodeplug).BluetoothEnable = (radioWideRecord.GetField("RadWideBluetoothBluetoothEnable_A37028") as IBoolField).Value;
                (codePlug as APXCodeplug).OtarEnable = (secureWideRecord.GetField("SecWideGeneralOTAREnable_A7966") as IBoolField).Value;
                (codePlug as APXCodeplug).AstroOtarEnable = (secureWideRecord.GetField("SecWideASTROOTARASTROOTAREnable_A7496") as IBoolField).Value;
                (codePlug as APXCodeplug).RadioAliasEnable = (radioWideRecord.GetField("RadWideUserInformationandPasswordsRadioAliasEnable_A8830") as IBoolField).Value;

                //Secure Operation
                string secOpt = (secureWideRecord.GetField("SecWideGeneralSecureOperation_A9067") as IListField).Value;
                // SecureOperation stores the LOV Value for the matching Key. An unknown key leaves
                // the codeplug's previous value in place.
                if (secOpt == RadioFeatures.Consts.SecWideGeneralSecureOperation_A9067_Lov.ID_DISABLED.Key)
                {
                    (codePlug as APXCodeplug).SecureOperation = RadioFeatures.Consts.SecWideGeneralSecureOperation_A9067_Lov.ID_DISABLED.Value;
                }
                else if (secOpt == RadioFeatures.Consts.SecWideGeneralSecureOperation_A9067_Lov.ID_HARDWARE.Key)
                {
                    (codePlug as APXCodeplug).SecureOperation = RadioFeatures.Consts.SecWideGeneralSecureOperation_A9067_Lov.ID_HARDWARE.Value;
                }
                else if (secOpt == RadioFeatures.Consts.SecWideGeneralSecureOperation_A9067_Lov.ID_SOFTWARE.Key)
                {
                    (codePlug as APXCodeplug).SecureOperation = RadioFeatures.Consts.SecWideGeneralSecureOperation_A9067_Lov.ID_SOFTWARE.Value;
                }

                //PBB
                (codePlug as APXCodeplug).UserLoginUnitID = (radRecord.GetField("RadWideUserInformationandUserLoginUnitID_41306") as IStrField).Value;
                (codePlug as APXCodeplug).UserLoginUnitIDEnable = (radioWideRecord.GetField("RadWideUserInformationandPasswordsRadioAliasEnable_A8830") as IBoolField).Value;
                (codePlug as APXCodeplug).UserLoginUnitIDTextSize = (radioWideRecord.GetField("RadWideUserInformationandUserLoginUnitIDTextSize_41309") as IIntegerField).Value;
                // The display text size is stored as the codeplug value that the list field's
                // ValueChoiceMap maps from its string value, as was done for the owner key type.
                IListField userNameDisplayTextSizeField = (IListField)radioWideRecord.GetField("RadWideUserInformationandPasswordsSoftIDUsernameDisplayTextSize_A23453");
                (codePlug as APXCodeplug).UserNameDisplayTextSize = userNameDisplayTextSizeField.ValueChoiceMap.FindCPValueByStringValue(userNameDisplayTextSizeField.Value);

                // Upgrade pass through
                if (IsUpgrade(codePlug.ChangeIndicator))
                {
                    (codePlug as APXCodeplug).ExtendedFlags = (codePlug as APXCodeplug).ExtendedFlags | (int)ASTROExtendedFlagsBit.UpgradeWithPivot;
                }

                //Device Info, similar from PopulateDBColumnsAfterRead
                radio.ModelNumber = (virRecord.GetField("RadInfoGeneralModelNumber_A8539") as IStrField).Value;
                // Model and serial number also go onto the Radio row, alongside the codeplug
                // columns filled above.
                radio.SerialNumber = (radRecord.GetField("RadInfoGeneralSerialNumber_A9122") as IStrField).Value;


                //workaround for populating the read password correctly when using migrationeditor to compile a GP codeplug
                JPASTROWriteJobUpdateData jpasUpdateData = new JPASTROWriteJobUpdateData();
                // The stored password is the field's value as held in the document; nothing here
                // decrypts or encrypts it.
                var passwordField = radioWideRecord.GetField("RadWideLabtoolRadioPassword_A8837") as IStrField;
                jpasUpdateData.CodeplugPassword = passwordField.Value;                
                // The policy is rebuilt from the three enable flags in RadioWide; see
                // GetPasswordPolicyFromDoc.
                jpasUpdateData.PasswordPolicy = GetPasswordPolicyFromDoc(doc);
                
                // SRO jobs never use per-device passwords. Every other job takes the codeplug's
                // PasswordPerDevice setting.
                if (cruncherData.IsSROJob)
                {
                    jpasUpdateData.IsPasswordPerDevice = false;
                }
                else
                {
                    jpasUpdateData.IsPasswordPerDevice = codePlug.PasswordPerDevice;
                }

                // ExtendedFlags is copied after the upgrade step above, so on an upgrade the
                // UpgradeWithPivot bit reaches the write job data as well as the codeplug.
                jpasUpdateData.ExtendedFlags = (codePlug as APXCodeplug).ExtendedFlags;
                cruncherData.WriteJobUpdateData = jpasUpdateData;
            }
            catch
            {
                throw;
            }

        }

        #endregion

        #region Clone Document for write job
        /// <summary>
        /// For a write that is not an upgrade, the write PBA's 0xD4 partition is replaced by the
        /// current radio's. That block then matches what the radio already holds. Upgrades pass
        /// writePba through untouched. writePba is changed in place and also returned.
        /// </summary>
        public override PbaObject ClonePba(ProductFamily family, PbaObject currentPba, PbaObject writePba, int? changeIndicator, DeviceInfo devInfo)
        {
            if (!IsUpgrade(changeIndicator))
            {
                //redundancy options test case requires BCD changed, otherwise SWITCH!!! 
                //message will be shown, this check is to ensure BCD not change when clone redundancy options blocks
                writePba.CodeplugData.DataPartitions.RemoveAll(s => s.PartitionID == 0xD4);
                // RemoveAll has already dropped every 0xD4 partition. The first 0xD4 partition
                // found in the current PBA is then appended at the end of the partition list.
                writePba.CodeplugData.DataPartitions.Add(currentPba.CodeplugData.DataPartitions.Find(s => s.PartitionID == 0xD4));

            }
            return writePba;
        }
        #endregion

        #region Migration

        /// <summary>
        /// Sets HasVariousId when the PCI field check on the read document passes and clears it
        /// otherwise. All other ExtendedFlags bits keep their values. pba is not read.
        /// </summary>
        public override void PopulateDBColumnsFromDocAfterRead(CruncherData jpData, PbaObject pba, IBLDocument doc)
        {
            if (BL.Operations.RadioData_Operations.SingleInstance.FindAndcheckPCIFieldValue(jpData.Radio, jpData.Codeplug, doc))
            {
                (jpData.Codeplug as APXCodeplug).ExtendedFlags |= (int)ASTROExtendedFlagsBit.HasVariousId;
            }
            else
            {
                (jpData.Codeplug as APXCodeplug).ExtendedFlags &= ~((int)ASTROExtendedFlagsBit.HasVariousId);
            }
        }

        /// <summary>
        /// Marks every read codeplug as upgradable, then lets UpdateCodeplugVersion replace an
        /// unsupported codeplug version with the baseline one.
        /// </summary>
        public override void PopulateDBColumnsAfterRead(CruncherData jpData, PbaObject pba, DeviceInfo devInfo)
        {
            jpData.Codeplug.UpgradeAbility = true;
            UpdateCodeplugVersion(jpData.Radio, jpData.Codeplug, devInfo);
        }

        /// <summary>
        /// A device version that CompileIntegration supports leaves codeplug.CodeplugVersion
        /// untouched. An unsupported one is replaced by the family baseline. radio.ProductFamily
        /// must have a value, or .Value throws.
        /// </summary>
        public override void UpdateCodeplugVersion(Radio radio, Codeplug codeplug, DeviceInfo devInfo)
        {
            var productFamily = (ProductFamily)radio.ProductFamily.Value;
            if (!BL.Operations.CompileIntegration.SingleInstance.IsSupportedCPVersion(productFamily, devInfo.CodeplugVersion))
            {
                codeplug.CodeplugVersion = BL.Operations.CompileIntegration.SingleInstance.GetBaselineCPVersion(productFamily);
            }
        }

        #endregion

        #region Upgrade

        /// <summary>
        /// True when SWITCH or UPGRADE is set; null counts as 0. Example: UPGRADE alone gives true
        /// and 0 gives false. This test is wider than the flash-port test used in the validation
        /// methods, which also requires SWITCH to be clear.
        /// </summary>
        public override bool IsUpgrade(int? changeIndicator)
        {
            return ((((changeIndicator == null ? 0 : changeIndicator.Value) & (int)WriteChangeIndicator.SWITCH) != 0)
                || (((changeIndicator == null ? 0 : changeIndicator.Value) & (int)WriteChangeIndicator.UPGRADE) != 0)
                );
        }

        /// <summary>
        /// The check is wholly delegated; any failure comes from PCIValidator.Validate.
        /// </summary>
        public override void PCIValidate(IBLDocument workingDoc, PbaObject currentPBA)
        {
            PCIValidator validator = new PCIValidator(workingDoc, currentPBA);
            validator.Validate();
        }

        public override void GetWelcomeBitmap(PbaObject pba, IBLDocument doc, ProductFamily productFamily)
        {
        }

        #endregion

        #region Helper Private Method

        /// <summary>
        /// Protection scheme read from byte 6 of the codeplug item with header 0xD4/0x385: bit 3
        /// means hardware and bit 2 means legacy software. UNSPECIFIED covers a missing item, both
        /// bits set, and neither bit set.
        /// </summary>
        private enum ProtectionOption
        {
            /** Legacy SW protection */
            LEGACY_SW = 0,
            /** SHARMA HW protection */
            HARDWARE = 1,
            /** Unkown Type, use for the time when read the source plaform */
            UNSPECIFIED = 2
        };

        /// <summary>
        /// File type ids passed to AstroMemoryImage, naming which part of the firmware file an
        /// image carries. BuildUpdateDataForCruncher uses the PSDT, host, DSP, MACE and OB01/OB02
        /// entries.
        /// </summary>
        private static class UpgradeFileDefinitions
        {
            //<!--- Host subscriber unit software, part A-->
            public const string PSDT_PSDT_A_ID = "PDTA";

            //<!--- Host subscriber unit software, part B-->
            public const string PSDT_PSDT_B_ID = "PDTB";

            //<!--- Host subscriber unit security header information, part A-->
            public const string PSDT_SECURITY_A_ID = "SECA";

            //<!--- Host subscriber unit securityheader information, part B-->
            public const string PSDT_SECURITY_B_ID = "SECB";

            //<!--- Host subscriber unit firmware, part A-->
            public const string PSDT_HOST_FIRMWARE_A_ID = "HFWA";

            //<!--- Host subscriber unit firmware, part B-->
            public const string PSDT_HOST_FIRMWARE_B_ID = "HFWB";

            //<!--- Host subscriber unit firmware, part C-->
            public const string PSDT_HOST_FIRMWARE_C_ID = "HFWC";

            //<!--- Host subscriber unit firmware, part S-->
            public const string PSDT_HOST_FIRMWARE_S_ID = "HFWS";

            //<!--- DSP subscriber unit firmware, part A-->
            public const string PSDT_DSP_FIRMWARE_A_ID = "DFWA";

            //<!--- DSP subscriber unit firmware, part B-->
            public const string PSDT_DSP_FIRMWARE_B_ID = "DFWB";

            //<!--- DSP subscriber unit firmware, part C -->
            public const string PSDT_DSP_FIRMWARE_C_ID = "DFWC";

            //<!--- DSP subscriber unit firmware, part D -->
            public const string PSDT_DSP_FIRMWARE_D_ID = "DFWD";

            //<!--- Mace firmware -->
            public const string PSDT_MACE_FIRMWARE_ID = "CFWI";

            //<!--- Codeplug, part A-->
            public const string PSDT_CODEPLUG_A_ID = "CPGA";

            //<!--- Codeplug, part B-->
            public const string PSDT_CODEPLUG_B_ID = "CPGB";

            //<!--- CPS supplemental data, part A-->
            public const string PSDT_CPS_SUPP_A_ID = "CPSA";

            //<!--- CPS supplemental data, part B -->
            public const string PSDT_CPS_SUPP_B_ID = "CPSB";

            //<!--- User configurable local feature codeplug, part A-->
            public const string PSDT_UCL_A_ID = "UCLA";

            //<!--- User configurable local feature codeplug, part B -->
            public const string PSDT_UCL_B_ID = "UCLB";

            //<!--- Option board -->
            public const string OPTN_BRD = "OPTB";

            //<!--- Accessory board(conventional only) -->
            public const string ACCY_BRD = "CONG";

            //<!--- Accessory board(LTR only) -->
            public const string CON1_BRD = "CON1";

            //<!--- Option Board OP25 -->
            public const string OB01_BRD = "OB01";

            //<!--- Option Board LTE -->
            public const string OB02_BRD = "OB02";

            //<!--- Secondary Radio Hardware Board Type -->
            public const string SEC_HW_BRD_TYPE = "SHBRDTYP";

            //<!--- Secondary Radio Hardware Board Version -->
            public const string SEC_HW_BRD_VER = "SHBRDVER";
        }

        /// <summary>
        /// Builds the full write validation list in a fixed order. It starts with the base fields
        /// and regional governance, then radio-killed forced to zero, and the owner key fields
        /// under hardware protection. The external-mic field follows when that option is disabled,
        /// then trunking system id and type, with shuffled band plans where needed plus an end
        /// marker. Last come the three password enables and, if any is on, the password itself. All
        /// named fields come from one CompileIntegration call and are picked out by name, and a
        /// missing name makes ToList()[0] throw.
        /// </summary>
        private List<ValidationField> PopulateWriteValidationFieldList(PbaObject pba, ContextForWriteTarget contextForWriteTarget, ProductFamily productFamily, DeviceInfo devInfo)
        {
            byte[] blockData_D4 = null;
            ProtectionOption rdProtectOption = ProtectionOption.UNSPECIFIED;
            int regOwnerKeyTypeValue = 0;
            
            IshItemCollection codePlugItems = pba.GetCodeplugInIshItemCollection();
            // Looks for the codeplug item with header (0xD4, 0x385, 0x00). Without it blockData_D4
            // stays null and the protection option stays UNSPECIFIED.
            IshHeader partD4Hdr = new IshHeader(0xD4, 0x385, 0x00);
            if (codePlugItems.ContainsHeader(partD4Hdr))
            {
                IshItem partD4Item = codePlugItems[partD4Hdr];
                blockData_D4 = partD4Item.Data;
            }
            // determine the protection option from block data
            if (blockData_D4 != null)
            {
                bool isHardWare = false;
                int offset = 0x0006;
                const int HARDWARE_BIT_SHIFT = 3;
                const int LEGACY_SW_BIT_SHIFT = 2;
                const byte BITMASK = 0x01;
                // Both protection bits live in byte 6, so the block must be at least seven bytes
                // long or the index throws.
                byte dataByte = blockData_D4[offset];

                
                int etbit = 0;
                // Masking with 0x08 and shifting by 3 isolates bit 3; bit 2 is isolated the same
                // way below. Example: 0x0C sets both bits, so neither branch fires and the option
                // stays UNSPECIFIED. 0x08 alone gives HARDWARE, and 0x04 alone gives LEGACY_SW.
                etbit = dataByte & 0x08;
                etbit >>= HARDWARE_BIT_SHIFT;
                isHardWare = (BITMASK == etbit);

                bool isLegacySW = false;
                etbit = 0;
                etbit = dataByte & 0x04;
                etbit >>= LEGACY_SW_BIT_SHIFT;
                isLegacySW = (BITMASK == etbit);

                if (isHardWare && !isLegacySW)
                {
                    rdProtectOption = ProtectionOption.HARDWARE;
                }
                else if (isLegacySW && !isHardWare)
                {
                    rdProtectOption = ProtectionOption.LEGACY_SW;
                }
            }

            List<ValidationField> validationFields = new List<ValidationField>();
            // The base fields go first in the returned list, ahead of everything this method adds.
            validationFields.AddRange(PopulateBaseValidationFieldList(pba, contextForWriteTarget, productFamily, devInfo));

            // Pass the ExternalMic Only option to write validation in order to preserve the option to avoid a version mismatch failure
            List<ValidationInformation> validationInformations = new List<ValidationInformation>();
            ValidationInformation validationInformation = new ValidationInformation();
            // General subscriber parameters
            validationInformation = new ValidationInformation();
            validationInformation.Name = "RadInfoGeneralRegionalGovernance_A36710";
            validationInformation.isField = true;
            validationInformations.Add(validationInformation);

            validationInformation = new ValidationInformation();
            validationInformation.Name = "RadWideRadioKilled_A41559";
            validationInformation.isField = true;
            validationInformations.Add(validationInformation);

            // Owner key fields are requested only under hardware protection. The key type is read
            // from the PBA now, because it decides whether the system id or the WACN id is
            // requested. The key type itself and ASK Required are always requested in this branch.
            if (rdProtectOption == ProtectionOption.HARDWARE)
            {
                validationInformation = new ValidationInformation();
                validationInformation.Name = "RadWideGeneralOwnerAdvancedKeyType_A38663";
                validationInformation.isField = true;
                validationInformations.Add(validationInformation);

                List<ICPFieldData> temlist = CompileIntegration.SingleInstance.ExtractFieldValueFromPBA(productFamily, pba, "RadWideGeneralOwnerAdvancedKeyType_A38663", null);
                if (temlist != null && temlist.Count > 0)
                {
                    // The first extracted value is the key type. With no value,
                    // regOwnerKeyTypeValue stays 0.
                    regOwnerKeyTypeValue = Convert.ToInt32(temlist[0].GetFieldValue<object>(), CultureInfo.InvariantCulture);
                }

                validationInformation = new ValidationInformation();
                validationInformation.Name = "RadWideGeneralOwnerSystemID_A37153";
                validationInformation.isField = true;
                if (regOwnerKeyTypeValue == RadioFeatures.Consts.RadWideGeneralOwnerAdvancedKeyType_A38663_Lov.ID_ADVANCEDSYSTEMKEY.Value)
                {
                    validationInformations.Add(validationInformation);
                }

                validationInformation = new ValidationInformation();
                validationInformation.Name = "RadWideGeneralOwnerWACNID_A38656";
                validationInformation.isField = true;
                if (regOwnerKeyTypeValue == RadioFeatures.Consts.RadWideGeneralOwnerAdvancedKeyType_A38663_Lov.ID_ADVANCEDWACNKEY.Value)
                {
                    validationInformations.Add(validationInformation);
                }

                validationInformation = new ValidationInformation();
                validationInformation.Name = "RadWideGeneralASKRequired_A37152";
                validationInformation.isField = true;
                validationInformations.Add(validationInformation);
            }

            // External Microphone Only
            validationInformation = new ValidationInformation();
            validationInformation.Name = "AdvancedExternalMicOnly";
            validationInformation.isField = true;
            validationInformations.Add(validationInformation);
            validationInformation = new ValidationInformation();
            validationInformation.Name = "TrkSysGeneralSystemID_A9239";
            validationInformation.isField = true;
            validationInformations.Add(validationInformation);
            validationInformation = new ValidationInformation();
            validationInformation.Name = "TrkSysGeneralSystemType_A9252";
            validationInformation.isField = true;
            validationInformations.Add(validationInformation);
            validationInformation = new ValidationInformation();
            validationInformation.Name = "TrkSysTypeIIChannelSetupShuffledBandPlan_A9128";
            validationInformation.isField = true;
            // BypassMissing is set only on the shuffled band plan request among the trunking
            // fields.
            validationInformation.BypassMissing = true;
            validationInformations.Add(validationInformation);

            // Radio Password Enable
            validationInformation = new ValidationInformation();
            validationInformation.Name = "RadWideLabtoolRadioWritePasswordEnable_A8889";
            validationInformation.isField = true;
            validationInformations.Add(validationInformation);
            validationInformation = new ValidationInformation();
            validationInformation.Name = "RadWideLabtoolRadioReadPasswordEnable_A8869";
            validationInformation.isField = true;
            validationInformations.Add(validationInformation);
            validationInformation = new ValidationInformation();
            validationInformation.Name = "RadWideLabtoolArchiveReadPasswordEnable_A7462";
            validationInformation.isField = true;
            validationInformations.Add(validationInformation);
            validationInformation = new ValidationInformation();
            validationInformation.Name = "RadWideLabtoolRadioPassword_A8837"; // for bypass write
            validationInformation.isField = true;
            validationInformations.Add(validationInformation);

            // One call turns every request into a ValidationFieldsItem, which is later found by
            // its Name. The family is fixed to APX_MIDDLE here, although the key-type extraction
            // above used productFamily.
            List<ValidationFieldsItem> validationFieldItems = CompileIntegration.SingleInstance.PopulateValidationFields(
                    validationInformations, ProductFamily.APX_MIDDLE, pba, devInfo);

            List<ValidationField> tempValidationFieldList;

            tempValidationFieldList = validationFieldItems.Where(a => a.Name == "RadInfoGeneralRegionalGovernance_A36710").ToList()[0].validationFieldList;
            validationFields.AddRange(tempValidationFieldList);

            //Radio Kill - defect 708013
            tempValidationFieldList = validationFieldItems.Where(a => a.Name == "RadWideRadioKilled_A41559").ToList()[0].validationFieldList;
            // The first content byte of every radio-killed field is set to 0x00 before the fields
            // are added, whatever value the PBA held.
            foreach (ValidationField vf in tempValidationFieldList)
            {
                vf.Content[0] = 0x00;
            }
            validationFields.AddRange(tempValidationFieldList);

            byte data;
            int bit;

            int currentBlockId = 0x00;
            // get green box 
            if (rdProtectOption == ProtectionOption.HARDWARE)
            {
                // Under hardware protection the key-type fields are always added. Then one ID
                // field is appended, chosen by key type, after checking that its list has as many
                // entries as the key-type list. Only the first ID entry is added.
                IList<ValidationField> tempValidationFieldList_A38663 = validationFieldItems.Where(a => a.Name == "RadWideGeneralOwnerAdvancedKeyType_A38663").ToList()[0].validationFieldList;
                validationFields.AddRange(tempValidationFieldList_A38663);
                // regOwnerKeyType = RAD_WIDE_GEN_ADVANCED_KEY_TYPE_SYSTEM
                if (regOwnerKeyTypeValue == RadioFeatures.Consts.RadWideGeneralOwnerAdvancedKeyType_A38663_Lov.ID_ADVANCEDSYSTEMKEY.Value)
                {
                    IList<ValidationField> tempValidationFieldList_A37153 = validationFieldItems.Where(a => a.Name == "RadWideGeneralOwnerSystemID_A37153").ToList()[0].validationFieldList;
                    if (tempValidationFieldList_A38663.Count != tempValidationFieldList_A37153.Count)
                    {
                        throw new Exception("tempValidationFieldList_A38663.Count != tempValidationFieldList_A37153.Count");
                    }
                    validationFields.Add(tempValidationFieldList_A37153[0]);
                }
                    // regOwnerKeyType = RAD_WIDE_GEN_ADVANCED_KEY_TYPE_WACN
                else if (regOwnerKeyTypeValue == RadioFeatures.Consts.RadWideGeneralOwnerAdvancedKeyType_A38663_Lov.ID_ADVANCEDWACNKEY.Value)
                {
                    IList<ValidationField> tempValidationFieldList_A38656 = validationFieldItems.Where(a => a.Name == "RadWideGeneralOwnerWACNID_A38656").ToList()[0].validationFieldList;
                    if (tempValidationFieldList_A38663.Count != tempValidationFieldList_A38656.Count)
                    {
                        throw new Exception("tempValidationFieldList_A38663.Count != tempValidationFieldList_A38656.Count");
                    }
                    validationFields.Add(tempValidationFieldList_A38656[0]);
                }
            }

            // Special processing of external mic only option.  Only write when it is disabled
            tempValidationFieldList = validationFieldItems.Where(a => a.Name == "AdvancedExternalMicOnly").ToList()[0].validationFieldList;
            // Each external-mic entry is added only when bit 6 (0x40) of its first byte is clear.
            // Example: 0x40 is skipped, while 0x00 and 0xBF are added.
            for (int i = 0; i < tempValidationFieldList.Count; i++)
            {
                data = (byte)tempValidationFieldList[i].Content[0];
                bit = data & 0x40;
                if ((bit >> 6) != 0x1)
                {
                    validationFields.Add(tempValidationFieldList[i]);
                }
            }

            var tempValidationFieldList_A9239 = validationFieldItems.Where(a => a.Name == "TrkSysGeneralSystemID_A9239").ToList()[0].validationFieldList;
            validationFields.AddRange(tempValidationFieldList_A9239);

            var tempValidationFieldList_A9252 = validationFieldItems.Where(a => a.Name == "TrkSysGeneralSystemType_A9252").ToList()[0].validationFieldList;
            validationFields.AddRange(tempValidationFieldList_A9252);

            var tempValidationFieldList_A9128 = validationFieldItems.Where(a => a.Name == "TrkSysTypeIIChannelSetupShuffledBandPlan_A9128").ToList()[0].validationFieldList;

            // System id and system type lists are paired by index, so they must be the same
            // length. The shuffled band plan list is indexed the same way in the loop.
            if (tempValidationFieldList_A9239.Count != tempValidationFieldList_A9252.Count)
            {
                throw new Exception("ValidationFieldList_A9239.Count != ValidationFieldList_A9239.Count");
            }
            int systemId;
            int systemType;
            ValidationField systemTypeField;
            for (int i = 0; i < tempValidationFieldList_A9239.Count; i++)
            {
                systemId = 0x00;
                data = (byte)tempValidationFieldList_A9239[i].Content[0];
                // After the loop, currentBlockId holds the last system's block id plus one; the
                // end marker is placed there.
                currentBlockId = tempValidationFieldList_A9239[i].BlockID + 1;
                // The content bytes are combined big-endian into systemId. Example: {0x01, 0x2A}
                // gives (0x01 << 8) | 0x2A = 0x012A = 298.
                for (int n = 0; n < tempValidationFieldList_A9239[i].Content.Length; n++)
                {
                    data = (byte)tempValidationFieldList_A9239[i].Content[n];
                    systemId = systemId | (data << (8 * (tempValidationFieldList_A9239[i].Content.Length - n - 1)));
                }
                systemTypeField = tempValidationFieldList_A9252[i];
                systemType = (int)systemTypeField.Content[0];
                // A Type II system adds its shuffled band plan field only when
                // GetTrkSystemNeedValidateShuffledBandPlan says so. An ASTRO25 system adds
                // nothing. Any other system type throws.
                if (systemType == RadioFeatures.Consts.TrkSysGeneralSystemType_A9252_Lov.ID_II.Value)
                {
                    if (GetTrkSystemNeedValidateShuffledBandPlan(contextForWriteTarget, systemId))
                    {
                        validationFields.Add(tempValidationFieldList_A9128[i]);
                    }
                }
                else if (systemType == RadioFeatures.Consts.TrkSysGeneralSystemType_A9252_Lov.ID_ASTRO25.Value)
                {
                }
                else
                {
                    throw new Exception("systemType is wrong TrkSysGeneralSystemType_A9252");
                }

            }
            // With at least one system, a one-byte 0x00 field is added at the block after the last
            // system. It is cloned from the last system-type field and has BypassMissing set. With
            // no systems currentBlockId stays 0 and no marker is added.
            if (currentBlockId > 0)
            {
                ValidationField vf = new ValidationField(tempValidationFieldList_A9252[tempValidationFieldList_A9252.Count - 1]);
                vf.BlockID = (ushort)currentBlockId;
                vf.Content = new byte[1];
                vf.Content[0] = Convert.ToByte(0x00);
                vf.BypassMissing = true;
                validationFields.Add(vf);
            }
            // Radio Password Enables
            //Radio Enable Password Enable
            tempValidationFieldList = validationFieldItems.Where(a => a.Name == "RadWideLabtoolRadioWritePasswordEnable_A8889").ToList()[0].validationFieldList;
            validationFields.AddRange(tempValidationFieldList);

            // The write-enable list must hold exactly one entry; it was already appended before
            // this check throws. The enable is bit 6 (0x40) of its first byte.
            if (tempValidationFieldList.Count != 1)
            {
                throw new Exception(@"ValidationFieldRadWideLabtoolRadioWritePasswordEnable_A8889 count is not 1 ");
            }
            data = (byte)tempValidationFieldList[0].Content[0];
            bit = data & 0x40;
            var writePasswordEnabled = (1 == bit >> 6);

            tempValidationFieldList = validationFieldItems.Where(a => a.Name == "RadWideLabtoolRadioReadPasswordEnable_A8869").ToList()[0].validationFieldList;
            validationFields.AddRange(tempValidationFieldList);
            if (tempValidationFieldList.Count != 1)
            {
                throw new Exception(@"RadWideLabtoolRadioReadPasswordEnable_A8869 count is not 1 ");
            }
            // Read enable is bit 7 (0x80) of its first byte, and archive read enable below is bit
            // 5 (0x20).
            data = (byte)tempValidationFieldList[0].Content[0];
            bit = data & 0x80;
            var radioReadPasswordEnabled = (1 == bit >> 7);

            tempValidationFieldList = validationFieldItems.Where(a => a.Name == "RadWideLabtoolArchiveReadPasswordEnable_A7462").ToList()[0].validationFieldList;
            validationFields.AddRange(tempValidationFieldList);
            data = (byte)tempValidationFieldList[0].Content[0];
            bit = data & 0x20;
            var archiveReadPasswordEnabled = (1 == bit >> 5);

            // The password field is added only when at least one of the three enables is set. With
            // write protection on, its content becomes the PasswordCryptor-encrypted ReadPassword
            // of the current radio, ASCII-encoded and zero-padded to 66 bytes. A mismatch is then
            // reported as Msg__ASTROWrongPassword.
            if (writePasswordEnabled || radioReadPasswordEnabled || archiveReadPasswordEnabled)
            {
                tempValidationFieldList = validationFieldItems.Where(a => a.Name == "RadWideLabtoolRadioPassword_A8837").ToList()[0].validationFieldList;
                if (writePasswordEnabled)
                {
                    string writePassword = (contextForWriteTarget.CurrentRadio as APXRadio).ReadPassword;
                    byte[] content = new byte[66];
                    byte[] passwordBytes = System.Text.Encoding.ASCII.GetBytes(ASTRO.Utility.PasswordCryptor.Encrypt(writePassword));
                    // CopyTo throws ArgumentException if the encoded text is longer than 66 bytes.
                    // The loop zeroes the rest: a 24-byte encoding leaves bytes 24 to 65 as 0x00.
                    passwordBytes.CopyTo(content, 0);
                    byte pad = 0x00;
                    for (int i = passwordBytes.Length; i < content.Length; i++)
                    {
                        content[i] = pad;
                    }
                    tempValidationFieldList[0].ErrorToThrow = CommonErrorCodeEx.Msg__ASTROWrongPassword;
                    tempValidationFieldList[0].Content = content;
                }
                validationFields.AddRange(tempValidationFieldList);
            }
            return validationFields;
        }

        /// <summary>
        /// True when a Type II system in the context has this id, has ShuffledBandPlan off, and
        /// either the context is conventional only or ShuffledBandPlan_Tierout is off. The loop
        /// checks every entry, and once any entry matches the flag stays true.
        /// </summary>
        private static bool GetTrkSystemNeedValidateShuffledBandPlan(ContextForWriteTarget contextForWriteTarget, int _trkSysId)
        {
            bool flag = false;
            List<CommonTypeIIRadioSystemInfo> ls = ASTRO_ContextForWriteTargetHelper.SingleInstance.GetCommonTypeIIRadioSystemInfoList(contextForWriteTarget);
            foreach (CommonTypeIIRadioSystemInfo info in ls)
            {
                if (info.TrkSysID == _trkSysId && !info.ShuffledBandPlan)
                {
                    if (ASTRO_ContextForWriteTargetHelper.SingleInstance.IsConventionalOnly(contextForWriteTarget)
                        || !info.ShuffledBandPlan_Tierout)
                    {
                        flag = true;
                    }
                }
            }
            return flag;
        }



        /// <summary>
        /// Upgrades that are not flash-port writes validate only the base fields shared with every
        /// write.
        /// </summary>
        private List<ValidationField> PopulateUpgardeWriteValidationFieldList(PbaObject pba, ContextForWriteTarget contextForWriteTarget, ProductFamily productFamily, DeviceInfo devInfo
            )
        {
            return PopulateBaseValidationFieldList(pba, contextForWriteTarget, productFamily, devInfo);

        }

        /// <summary>
        /// Base fields common to every write: trunking inhibited, a 13-byte region at the start of
        /// block type 0x385, serial and model numbers, and a 7-bit MDF_CDA entry. One more MDF_CDA
        /// entry is added per qualifying 0x387 block. Items whose validationFieldList is null are
        /// skipped.
        /// </summary>
        private List<ValidationField> PopulateBaseValidationFieldList(PbaObject pba, ContextForWriteTarget contextForWriteTarget, ProductFamily productFamily, DeviceInfo devInfo)
        {
            List<ValidationField> validationFields = new List<ValidationField>();

            // Pass the Trunking inhibited option to write validation in order to preserve the option to avoid version mismatch also Restrict to next paragraph
            List<ValidationInformation> validationInformations = new List<ValidationInformation>();
            ValidationInformation validationInformation = new ValidationInformation();
            validationInformation.Name = "TrunkingRadioInhibited_A19483";
            validationInformation.isField = true;
            validationInformations.Add(validationInformation);

            // Put a marker for the top of the management shadow file
            validationInformation = new ValidationInformation();
            validationInformation.BlockType = 0x385;
            validationInformation.isField = false;
            validationInformation.LengthInBits = 13 * 8;  // Length 13 bytes = 104 bits
            validationInformation.OffsetInBits = 0 * 8; // Offset of 0
            validationInformations.Add(validationInformation);
            // Pass the serial number to write validation to car for one of the scenario for write validation
            validationInformation = new ValidationInformation();
            validationInformation.Name = "RadInfoGeneralSerialNumber_A9122";
            validationInformation.isField = true;
            validationInformations.Add(validationInformation);
            // Pass the model number to write validation to car for one of the scenario for write validation
            validationInformation = new ValidationInformation();
            validationInformation.Name = "RadInfoGeneralModelNumber_A8539";
            validationInformation.isField = true;
            validationInformations.Add(validationInformation);

            // Handle the custom field MDF_CDA only if 903 block has been found.
            //      CDA block definition external to the CPM
            //      MDF1_CDA block definition related to a configurable string (Text) starting at byte 2 in the 903 block
            validationInformation = new ValidationInformation();
            validationInformation.Name = "MDF_CDA";
            validationInformation.isField = false;
            validationInformation.LengthInBits = 7;
            validationInformation.OffsetInBits = 0 * 8;
            validationInformations.Add(validationInformation);

            foreach (DataPartition dataPartition in pba.CodeplugData.DataPartitions)
            {
                foreach (DataBlock dataBlock in dataPartition.DataBlocks)
                {
                    // A 0x387 block qualifies when its length minus 24 bits is over 8 bits, that
                    // is, when it is longer than 32 bits. Example: a 40-bit block gives 16 and
                    // adds the entry, while a 32-bit block gives 8 and adds none.
                    if (dataBlock.BlockType == 0x387 && (dataBlock.LegthInBits - 3 * 8) > 8)
                    {
                        validationInformation = new ValidationInformation();
                        validationInformation.Name = "MDF_CDA";
                        validationInformation.isField = false;
                        validationInformation.LengthInBits = 0;
                        validationInformation.OffsetInBits = 1 * 8;
                        validationInformation.LastOffsetInBits = 1 * 8; // This is a temporary hack to allow for the padding to be extended at runtime
                        validationInformations.Add(validationInformation);
                    }
                }
            }
            List<ValidationFieldsItem> validationFieldItems = CompileIntegration.SingleInstance.PopulateValidationFields(
                    validationInformations, ProductFamily.APX_MIDDLE, pba, devInfo);
            foreach (ValidationFieldsItem fieldItem in validationFieldItems)
            {
                if (fieldItem.validationFieldList != null)
                {
                    validationFields.AddRange(fieldItem.validationFieldList);
                }
            }
            return validationFields;
        }


        /// <summary>
        /// After a read, records the radio's language pack on the codeplug. English, or a pack that
        /// IsFirmwareLPCompatible rejects for the current firmware and portable flag, sets
        /// pba.LanguagePackData to null. In that case the loop below has nothing to do.
        /// </summary>
        public override void PopulateLanguagePackageAfterRead(Codeplug codePlug, PbaObject pba, IBLDocument doc)
        {
            IListField lpBLField = Local_LPVA_Utility.GetLanguageBLField(doc);
            var LPID = lpBLField.Value;
            var virtualRadioModel = doc.Root.GetRecSetOfTopLevel("VirtualRadioModel")[0];
            var isPortableField = virtualRadioModel.GetField("RadInfoGeneralIsPortable") as IBoolField;
            var isPortable = isPortableField.Value;
            var currentFirmwareVersion = codePlug.FirmwareVersion;

            //English
            if (LPID == LanguageSettingConsts.ID_ENGLISH.Key ||
                !CommonUtility.ASTROLanguageUtility.Instance.IsFirmwareLPCompatible(LPID, currentFirmwareVersion, isPortable))
            {
                pba.LanguagePackData = null;
            }

            if (pba.LanguagePackData != null && pba.LanguagePackData.LanguagePacks != null)
            {
                foreach (LanguagePackBase lp in pba.LanguagePackData.LanguagePacks)
                {
                    AstroFilePackInfo pfinfo = lp as AstroFilePackInfo;
                    // A pack without a radio file path ends the whole method, not just this entry,
                    // so later packs are never examined.
                    if (string.IsNullOrEmpty(pfinfo.radioFilePath))
                        return;

                    string lpID;
                    string lpVer;
                    // Only a path from which an id and a version can be parsed produces an
                    // ASTROLanguagePack. Each such pack overwrites the codeplug's pack and UUID,
                    // so the last parsed pack wins.
                    if (CommonUtility.ASTROLanguageUtility.Instance.ParseLanguageIDAndVersion(pfinfo.radioFilePath, out lpID, out lpVer))
                    {
                        var astroLanguagePack = new ASTROLanguagePack();
                        astroLanguagePack.PackageName = string.Empty;
                        astroLanguagePack.LpID = lpID;
                        // The display name is looked up by the pack id with each dash turned into
                        // an underscore.
                        astroLanguagePack.PackageLanguage = RFResourceRepository.ASTROResourceHelper.Instance().GetRFResourceValueByResourceID(lpID.Replace('-', '_'), null);
                        astroLanguagePack.PackageVersion = lpVer;
                        // Created and modified dates share the same UTC instant, and
                        // CompatibleVersion is the firmware version of the codeplug just read.
                        astroLanguagePack.ModifiedDate = astroLanguagePack.CreatedDate = DateTime.UtcNow;
                        astroLanguagePack.CompatibleVersion = ((APXCodeplug)codePlug).FirmwareVersion;

                        ((APXCodeplug)codePlug).LanguagePackUuid = astroLanguagePack.Uuid;
                        ((APXCodeplug)codePlug).ASTROLanguagePack = astroLanguagePack;
                    }
                }
            }
        }

        /// <summary>
        /// Prepares a write PBA's language data. A changed language with a pack file adds
        /// LanguagePackInfo validation, language fields exempted for wired jobs, and one pack entry
        /// pointing at the file UUID. With no file, a real language and no current PBA, only the
        /// language field is validated. A language of None sends an empty pack entry. A changed
        /// language with no file, a real language and a current PBA changes nothing. An unchanged
        /// language always ends with pack data cleared.
        /// </summary>
        public override void ProcessLanguageBeforeWrite(ContextForWriteTarget contextForWriteTarget, PbaObject pba, Codeplug currentCodeplug)
        {
            if (pba == null)
                return;

            var LPNotChanged = BL.Compile.Interface.Parameters.ContextForWriteTargetHelper.LP_NotChanged(contextForWriteTarget);
            var newLPID = ASTRO_ContextForWriteTargetHelper.SingleInstance.GetLanguageValue(contextForWriteTarget);

            if (!LPNotChanged)//LP changed.
            {
                // The pack data is built for a control station or a radio according to the target
                // radio's type.
                var modelType = this.GetModelTypeFromTargetRadio(contextForWriteTarget);
                var lpFilePackage = ASTRO_ContextForWriteTargetHelper.SingleInstance.GetASTROLanguagePack(contextForWriteTarget);

                if (lpFilePackage != null)
                {
                    //set validation info
                    this.PopulateLPValidationInfos(pba, currentCodeplug.FirmwareVersion, ValidationMethod.LanguagePackInfo);

                    //set validation fields for language setting
                    List<ValidationField> validationFields = PopulateLanguageSettingValidationField(pba, null);
                    for (int i = 0; i < validationFields.Count; i++)
                    {
                        validationFields[i].BypassValidateWiredJob = ValidateCode.NotValidate;
                    }
                    pba.ValidationFields.AddRange(validationFields);


                    LanguagePackData lcdata = new LanguagePackData(modelType);
                    // The UUID text falls back to an empty string when the pack has no FileUuid.
                    var lpFileUuid = lpFilePackage == null ? string.Empty : lpFilePackage.FileUuid.HasValue ? lpFilePackage.FileUuid.Value.ToString() : string.Empty;
                    lcdata.LanguagePacks.Add(new AstroFilePackInfo() { sourceFilePath = lpFileUuid, isFlashPortUpgradeLP = false });
                    pba.LanguagePackData = lcdata;
                    return;
                }
                else if (newLPID != CommonUtility.ASTROLanguageSelection.None && contextForWriteTarget.CurrentPba == null)
                {
                    // With no pack file, the new language still gets a language-field check, but
                    // no pack data is sent.
                    pba.ValidationFields.AddRange(PopulateLanguageSettingValidationField(pba, null));
                    pba.LanguagePackData = null;
                    return;
                }
                else if (newLPID == CommonUtility.ASTROLanguageSelection.None)
                {
                    //reset language.
                    LanguagePackData lcdata = new LanguagePackData(modelType);
                    // For None the pack list holds one entry with an empty source path; pack data
                    // is not set to null.
                    lcdata.LanguagePacks.Add(new AstroFilePackInfo() { sourceFilePath = string.Empty, isFlashPortUpgradeLP = false });
                    pba.LanguagePackData = lcdata;
                    return;
                }
            }
            else
            {
                // With the language unchanged and not None, firmware whose version has three
                // dotted digit groups and supports the selected pack gets a language-field check.
                // Other firmware gets a RuleEngine SoftwareVersion info against R08.00.00 instead.
                if (newLPID != CommonUtility.ASTROLanguageSelection.None)
                {
                    string currentFirmwareVersion = currentCodeplug.FirmwareVersion;
                    Regex reg = new Regex(@"(\d+\.\d+\.\d+)");
                    if (reg.Match(currentFirmwareVersion).Success && CommonUtility.ASTROLanguageUtility.Instance.IsSupportedLanguagePack(currentFirmwareVersion, newLPID.ToString()))
                    {
                        pba.ValidationFields.AddRange(PopulateLanguageSettingValidationField(pba, null));
                    }
                    else
                    {
                        this.PopulateLPValidationInfos(pba, "R08.00.00", ValidationMethod.RuleEngine);
                    }
                }

                pba.LanguagePackData = null;
            }
        }

        /// <summary>
        /// Requests the single language selection field for APX_MIDDLE and flattens the returned
        /// lists, skipping null ones. Every caller here passes null for devInfo.
        /// </summary>
        static private List<ValidationField> PopulateLanguageSettingValidationField(PbaObject pba, DeviceInfo devInfo)
        {
            #region populate the validation field list on write
            List<ValidationInformation> validationInformations = new List<ValidationInformation>();
            ValidationInformation validationInformation = new ValidationInformation();
            validationInformation.Name = "DispMenuAdvancedLanguageSelection_A8386";
            validationInformation.isField = true;
            validationInformations.Add(validationInformation);

            List<ValidationFieldsItem> validationFieldItems = CompileIntegration.SingleInstance.PopulateValidationFields(
                    validationInformations, ProductFamily.APX_MIDDLE, pba, devInfo);

            List<ValidationField> ValidationFields = new List<ValidationField>();
            foreach (ValidationFieldsItem fieldItem in validationFieldItems)
            {
                if (fieldItem.validationFieldList != null)
                {
                    ValidationFields.AddRange(fieldItem.validationFieldList);
                }
            }
            #endregion

            return ValidationFields;
        }

        /// <summary>
        /// Control-station radios, whose APXRadioType is AstroControlStationCMDPKT, give
        /// ModelType.ControlStation. Anything else, including a null context, a missing radio or a
        /// non-APX radio, gives ModelType.Radio.
        /// </summary>
        private ModelType GetModelTypeFromTargetRadio(ContextForWriteTarget contextForWriteTarget)
        {
            var modelType = ModelType.Radio;
            if (contextForWriteTarget != null && contextForWriteTarget.CurrentRadio != null &&
                contextForWriteTarget.CurrentRadio is APXRadio && (contextForWriteTarget.CurrentRadio as APXRadio).APXRadioType != null &&
                (contextForWriteTarget.CurrentRadio as APXRadio).APXRadioType == APXRadioType.AstroControlStationCMDPKT)
            {
                modelType = ModelType.ControlStation;
            }
            return modelType;
        }

        /// <summary>
        /// Prepares an upgrade PBA's language data. A changed language that passes the firmware
        /// step test gets a flash-port pack entry and a LanguagePackInfo info when a pack file
        /// exists, and null pack data otherwise. Every other case clears the pack data first and
        /// then may add version info.
        /// </summary>
        public override void ProcessLanguageBeforeUpgrade(ContextForWriteTarget contextForWriteTarget, PbaObject TargetPba, Codeplug currentCodeplug)
        {
            if (TargetPba == null)
                return;

            string targetCodeplugFWVersion = ASTRO_ContextForWriteTargetHelper.SingleInstance.GetTargetFirmwareVersion(contextForWriteTarget);
            var lpNotChanged = BL.Compile.Interface.Parameters.ContextForWriteTargetHelper.LP_NotChanged(contextForWriteTarget);

            // Pack files travel with the upgrade only when the language changed and the
            // current-to-target firmware pair passes IsRadioUpgradeHostGreaterThan_7_12.
            if (!lpNotChanged && CommonUtility.ASTROLanguageUtility.Instance.IsRadioUpgradeHostGreaterThan_7_12(currentCodeplug.FirmwareVersion, targetCodeplugFWVersion))
            {
                var modelType = this.GetModelTypeFromTargetRadio(contextForWriteTarget);
                var lpFilePackage = ASTRO_ContextForWriteTargetHelper.SingleInstance.GetASTROLanguagePack(contextForWriteTarget);

                if (lpFilePackage != null)
                {
                    LanguagePackData lcdata = new LanguagePackData(modelType);
                    // This entry is marked isFlashPortUpgradeLP, unlike the entries built on the
                    // write path.
                    lcdata.LanguagePacks.Add(new AstroFilePackInfo() { sourceFilePath = lpFilePackage.FileUuid.ToString(), isFlashPortUpgradeLP = true });
                    //set validation info
                    this.PopulateLPValidationInfos(TargetPba, currentCodeplug.FirmwareVersion, ValidationMethod.LanguagePackInfo);
                    TargetPba.LanguagePackData = lcdata;
                }
                else
                {
                    TargetPba.LanguagePackData = null;
                }
                return;
            }

            // From here on no pack data is sent with the upgrade.
            TargetPba.LanguagePackData = null;

            //if none, then populate PBA Info
            var newLPID = ASTRO_ContextForWriteTargetHelper.SingleInstance.GetLanguageValue(contextForWriteTarget);
            // An unchanged language that is not None adds the SoftwareVersion info that
            // PopulateValidationLPInfosFromPBA builds from the current firmware.
            if (lpNotChanged && newLPID != CommonUtility.ASTROLanguageSelection.None)
            {
                var lpValidationInfos = PopulateValidationLPInfosFromPBA(currentCodeplug);
                TargetPba.ValidationInfos.AddRange(lpValidationInfos);
            }
        }

        /// <summary>
        /// Appends one SoftwareVersion info with the given version and method. The list is created
        /// first when it is null, so callers need not create it.
        /// </summary>
        private void PopulateLPValidationInfos(PbaObject pba, string currentRadioFirmwareVer, ValidationMethod vm)
        {
            if (pba.ValidationInfos == null)
            {
                pba.ValidationInfos = new List<ValidationInfo>();
            }

            pba.ValidationInfos.Add(new ValidationInfo("SoftwareVersion",
                currentRadioFirmwareVer,
                vm));
        }

        #endregion

        #region VA

        /// <summary>
        /// Passes an empty server package map, so every announcement is rebuilt from the binary
        /// data stored in the document.
        /// </summary>
        public override void GetVoiceAnnouncements(Codeplug codeplug, PbaObject pba, IBLDocument doc)
        {
            GetVoiceAnnouncements(codeplug, doc, new Dictionary<string, ASTROVoiceAnnouncement>());
        }

        /// <summary>
        /// Rebuilds the codeplug's announcement list from the VoiceAnnouncementList under the first
        /// VoiceAnnouncementWide record. Records with an invalid file name are skipped. A name
        /// found in serverVAPackages reuses that package; otherwise one is created from the
        /// record's binary data, and a null result is dropped. The list is cleared first, so
        /// repeated calls do not pile up entries.
        /// </summary>
        private void GetVoiceAnnouncements(Codeplug codeplug, IBLDocument doc, Dictionary<string, ASTROVoiceAnnouncement> serverVAPackages)
        {
            IRecSet voiceAnnouncementList = doc.Root.GetRecSetOfTopLevel("VoiceAnnouncementWide")[0].GetRecSetFromSelf("VoiceAnnouncementList");
            APXCodeplug apxCodeplug = codeplug as APXCodeplug;
            apxCodeplug.ASTROVoiceAnnouncements.Clear();
            foreach (IRecord vaRecord in voiceAnnouncementList)
            {
                IStrField fileNameField = vaRecord.GetField("VoiceFileName_A21220") as IStrField;
                if (fileNameField.Valid)
                {
                    ASTROVoiceAnnouncement voiceAnnouncement = null;
                    if (serverVAPackages.ContainsKey(fileNameField.Value))
                    {
                        voiceAnnouncement = serverVAPackages[fileNameField.Value];
                    }
                    else
                    {
                        byte[] fileData = (vaRecord.GetField("VoiceFileDataInfo_A21213") as IBinaryField).BinValue;
                        voiceAnnouncement = ASTRO.Utility.RadioFeatures.VAUtilities.CreateVAPackages(fileNameField.Value, fileData);
                    }
                    if (voiceAnnouncement != null)
                    {
                        apxCodeplug.ASTROVoiceAnnouncements.Add(voiceAnnouncement);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the server's announcement packages by name, rebuilds the codeplug list from the
        /// document, then loads each announcement's file content into VAPackagesContent. Only ASTRO
        /// announcements that had an RMFile go into the map. A repeated PackageName makes
        /// Dictionary.Add throw.
        /// </summary>
        public override void PopulateVoiceAnnouncementAfterRead(CruncherData cruncherData, PbaObject pba, IBLDocument doc)
        {
            var serverVAPackages = new Dictionary<string, ASTROVoiceAnnouncement>();

            if (cruncherData.VAPackages != null)
            {
                foreach (var package in cruncherData.VAPackages)
                {
                    if ((package is ASTROVoiceAnnouncement) && (package.RMFile != null))
                    {
                        package.RMFile = null;
                        serverVAPackages.Add((package as ASTROVoiceAnnouncement).PackageName, package as ASTROVoiceAnnouncement);
                    }
                }
            }

            GetVoiceAnnouncements(cruncherData.Codeplug, doc, serverVAPackages);

            cruncherData.VAPackagesContent = new Dictionary<Package, byte[]>();
            foreach (ASTROVoiceAnnouncement voiceAnnouncement in (cruncherData.Codeplug as APXCodeplug).ASTROVoiceAnnouncements)
            {
                // Each announcement with a file URL is read, then the file is deleted in finally,
                // so it is removed even when reading fails. A failed read still propagates, while
                // errors from the delete are swallowed. Adding the same announcement twice to
                // VAPackagesContent would throw.
                if ((voiceAnnouncement.RMFile != null) && (!String.IsNullOrEmpty(voiceAnnouncement.RMFile.Url)))
                {
                    try
                    {
                        var content = File.ReadAllBytes(voiceAnnouncement.RMFile.Url);
                        cruncherData.VAPackagesContent.Add(voiceAnnouncement, content);
                    }
                    finally
                    {
                        try
                        {

                            File.Delete(voiceAnnouncement.RMFile.Url);
                        }
                        catch { }

                    }
                }
            }
        }



        #endregion

        #region Password

        /// <summary>
        /// Returns true when this operation needs no password. When one is needed, a document
        /// without RadioWide returns false and an exact ordinal match returns true. A mismatch
        /// throws Msg__ASTROWrongPassword instead of returning false.
        /// </summary>
        public override bool ValidatePassword(DeviceInfo deviceInfo, OperationType op, string password, IBLDocument doc)
        {
            if (!IsPasswordRequired(op, doc))
            {
                return true;
            }

            var irecSet = doc.Root.GetRecSetOfTopLevel("RadioWide");
            if (irecSet == null || irecSet.TotalNum == 0)
                return false;

            if (string.Compare((irecSet[0].GetField("RadWideLabtoolRadioPassword_A8837") as IStrField).Value, password, StringComparison.Ordinal) == 0)
            {
                return true;
            }
            else
            {
                throw new CommonException(CommonErrorCodeEx.Msg__ASTROWrongPassword);
            }
        }

        /// <summary>
        /// Writes the codeplug's password policy and password into the first RadioWide record. With
        /// all three policies off, the password is cleared and the enable flags are left as they
        /// were. Otherwise the password, or an empty string when there is none, and all three
        /// enable flags are written. codeplug must be an APXCodeplug.
        /// </summary>
        public override void ApplyPasswordToBLDoc(IBLDocument doc, Codeplug codeplug, ProductFamily productFamily)
        {
            var irecSet = doc.Root.GetRecSetOfTopLevel("RadioWide");
            if (irecSet == null || irecSet.TotalNum == 0)
                return;

            ASTROPasswordPolicy pwp = (codeplug as APXCodeplug).PasswordPolicy;
            var readOn = (pwp & ASTROPasswordPolicy.Read) != 0;
            var writeOn = (pwp & ASTROPasswordPolicy.Write) != 0;
            var archiveReadOn = (pwp & ASTROPasswordPolicy.ArchiveRead) != 0;

           

            var strField = (irecSet[0].GetField("RadWideLabtoolRadioPassword_A8837") as IStrField);
            if (!readOn && !writeOn && !archiveReadOn)
            {
                strField.SetFieldValue(string.Empty);
                return;
            }

            if (String.IsNullOrEmpty(codeplug.CodeplugPassword))
            {
                strField.SetFieldValue(string.Empty);
            }
            else
            {
                strField.SetFieldValue(codeplug.CodeplugPassword);
            }
            (irecSet[0].GetField("RadWideLabtoolRadioReadPasswordEnable_A8869") as IBoolField).SetFieldValue(readOn);
            (irecSet[0].GetField("RadWideLabtoolRadioWritePasswordEnable_A8889") as IBoolField).SetFieldValue(writeOn);
            (irecSet[0].GetField("RadWideLabtoolArchiveReadPasswordEnable_A7462") as IBoolField).SetFieldValue(archiveReadOn);

        }

        public override void HandleVATTSDependency(IBLDocument doc, Codeplug codeplug)
        {
            
        }

        /// <summary>
        /// Only CodeplugRead and ArchiveRead can require a password, each through its own enable
        /// flag. Every other operation, and a document without RadioWide records, needs none.
        /// </summary>
        private bool IsPasswordRequired(OperationType op, IBLDocument doc)
        {
            var irecSet = doc.Root.GetRecSetOfTopLevel("RadioWide");
            if (irecSet == null || irecSet.TotalNum == 0)
                return false;

            if (op == OperationType.CodeplugRead)
            {
                return (irecSet[0].GetField("RadWideLabtoolRadioReadPasswordEnable_A8869") as IBoolField).Value;
            }
            else if (op == OperationType.ArchiveRead) // Archive Read
            {
                return (irecSet[0].GetField("RadWideLabtoolArchiveReadPasswordEnable_A7462") as IBoolField).Value;
            }

            return false;
        }

        /// <summary>
        /// Copies the document's password and policy onto the codeplug. The radio's ReadPassword is
        /// set only when the policy covers this read: Read for CodeplugRead, ArchiveRead for
        /// ArchiveRead. PasswordPerDevice is turned off only when the RadioWide set exists, because
        /// the method returns early otherwise.
        /// </summary>
        public override void PopulatePassword2CodeplugColumn(
            IBLDocument doc,
            OperationType op,
            KeyValuePair<Radio, Codeplug> EMRadio,
            DeviceInfo devInfo)
        {
            var codeplug = EMRadio.Value;
            var irecSet = doc.Root.GetRecSetOfTopLevel("RadioWide");
            if (irecSet == null || irecSet.TotalNum == 0)
                return;
            ASTROPasswordPolicy pwp = GetPasswordPolicyFromDoc(doc);
            (codeplug as APXCodeplug).PasswordPolicy = pwp;
            var strField = (irecSet[0].GetField("RadWideLabtoolRadioPassword_A8837") as IStrField);
            (codeplug as APXCodeplug).CodeplugPassword = strField.Value;
            if ((op == OperationType.CodeplugRead && pwp.HasFlag(ASTROPasswordPolicy.Read))
                || (op == OperationType.ArchiveRead && pwp.HasFlag(ASTROPasswordPolicy.ArchiveRead)))
            {
                (EMRadio.Key as APXRadio).ReadPassword = strField.Value;
            }
            codeplug.PasswordPerDevice = false;
        }

        /// <summary>
        /// Builds the policy by OR-ing one flag per enable field. Example: read and archive-read
        /// enabled with write off gives Read | ArchiveRead. A document without RadioWide records
        /// gives None.
        /// </summary>
        private ASTROPasswordPolicy GetPasswordPolicyFromDoc(IBLDocument doc)
        {
            var irecSet = doc.Root.GetRecSetOfTopLevel("RadioWide");
            if (irecSet == null || irecSet.TotalNum == 0)
                return ASTROPasswordPolicy.None;
            ASTROPasswordPolicy pwp = ASTROPasswordPolicy.None;
            if ((irecSet[0].GetField("RadWideLabtoolRadioReadPasswordEnable_A8869") as IBoolField).Value)
            {
                pwp |= ASTROPasswordPolicy.Read;
            }
            if ((irecSet[0].GetField("RadWideLabtoolRadioWritePasswordEnable_A8889") as IBoolField).Value)
            {
                pwp |= ASTROPasswordPolicy.Write;
            }
            if ((irecSet[0].GetField("RadWideLabtoolArchiveReadPasswordEnable_A7462") as IBoolField).Value)
            {
                pwp |= ASTROPasswordPolicy.ArchiveRead;
            }
            return pwp;
        }

        #endregion

        public override void AddPasswordValidation(List<ValidationField> validationFields, PbaObject TargetPba, string Password)
        {

        }

        #region Packing and Restore

        /// <summary>
        /// Before packing, VA content is always written into the document. For an upgrade whose
        /// last PBA has the PIN-password flag clear, the stored PIN password is split into its
        /// separate fields. The language selection is then reset to the server's. A null data
        /// changes nothing.
        /// </summary>
        public override void UpdateDocumentBeforePacking(IBLDocument doc, PrepackData data)
        {
            if (data != null)
            {
                Local_LPVA_Utility.PopulateVAContent2Doc(doc, data.VAContent);
                if (data.IsUpgrade && !PinPasswordFlag(data.lastPba))
                {
                    UpdatePinPasswordBeforeUpgrade(doc);
                }
                ResetLPAfterUpgrade(doc, data.EMRadioOnServer);
            }
        }

        /// <summary>
        /// Forces the document's language selection back to the first language in the server
        /// codeplug's LanguageSetting JSON. A missing radio or codeplug, or a family other than
        /// APX_MIDDLE, is ignored silently. A null document or missing language record sets throw
        /// ArgumentNullException.
        /// </summary>
        private void ResetLPAfterUpgrade(IBLDocument doc, KeyValuePair<Radio, Codeplug> EMRadioOnServer)
        {
            if (EMRadioOnServer.Key == null || EMRadioOnServer.Value == null)
                return;

            if (EMRadioOnServer.Key.ProductFamily.Value != (int)ProductFamily.APX_MIDDLE)
                return;

            if (doc == null)
                throw new ArgumentNullException();

            IRecSet languageRecSet = doc.Root.GetRecSetOfTopLevel("Language");
            if (languageRecSet == null || languageRecSet.TotalNum == 0)
                throw new ArgumentNullException();

            IRecSet languageListRecSet = languageRecSet[0].GetRecSetByAbsOrRelPath("LanguageList");
            if (languageListRecSet == null || languageListRecSet.TotalNum == 0)
                throw new ArgumentNullException();

            IListField languageField = languageListRecSet[0].GetField("DispMenuAdvancedLanguageSelection_A8386") as IListField;
            string serverLanguageId = null;
            // Only the first setting's LanguageID is used. With no stored settings
            // serverLanguageId stays null, and the field is set to null unless it already is.
            List<LanguageSettingDesc> languageSettings = ObjectSeralizeUtility.JsonToObject<List<LanguageSettingDesc>>((EMRadioOnServer.Value as APXCodeplug).LanguageSetting);
            if (languageSettings != null && languageSettings.Count > 0)
            {
                serverLanguageId = languageSettings[0].LanguageID;
            }

            if (languageField.Value != serverLanguageId)
            {
                languageField.Value = serverLanguageId;
            }
        }

        /// <summary>
        /// Restore jobs get one PbaVersion info against the codeplug's firmware version; every
        /// other job gets null, not an empty list.
        /// </summary>
        public override List<ValidationInfo> PopulateValidationInfosFromPBA(Codeplug codePlug, ContextForWriteTarget contextForWriteTarget)
        {
            if (BL.Compile.Interface.Parameters.ContextForWriteTargetHelper.IsRestoreJob(contextForWriteTarget))
            {
                return new List<ValidationInfo>() { new ValidationInfo("SoftwareVersion", codePlug.FirmwareVersion, ValidationMethod.PbaVersion) };
            }
            return null;
        }

        public override PbaObject ModifyTargetPbaObject_forRestoreJob(ProductFamily productFamily, PbaObject TargetPba, InputParamForModifyPba_ForRestoreJob inputParameters, DeviceInfo devInfo)
        {
            if (!(inputParameters.TargetCodeplug is APXCodeplug))
            {
                throw new ArgumentException();
            }

            APXCodeplug targetCodeplug = inputParameters.TargetCodeplug as APXCodeplug;
            ICPDocument cpDocument = CompileIntegration.SingleInstance.Decompile(productFamily, TargetPba, devInfo);

            // last programmed date and tracking source
            ICPRecord appInfoRecord = cpDocument["RAD_APP_INFO_CDA"][0];
            // LastProgrammedDate must have a value, or .Value throws.
            appInfoRecord["RadInfoLabtoolLastProgrammedDateDBValue_A8411"].CPValue = ASTRO.Utility.DateTimeConvert.Parse_DateTime2Long(targetCodeplug.LastProgrammedDate.Value);
            appInfoRecord["RadInfoTrackingSource1_A9171"].CPValue = ASTRO.RadioFeatures.Consts.RadInfoTrackingSource1_A9171_Lov.ID_CPS.Value;

            // shuffled band plan of the type II trunking systems
            List<APXRadioSystem> radioSystems = targetCodeplug.APXRadioSystems;
            ICPBlockType trkSysBlock = cpDocument["TRK_SYS_CDA"];
            // The alias-list entry at the same index supplies each system's name, so the alias
            // list and the TRK_SYS_CDA records are expected in the same order.
            int trkSysCount = trkSysBlock.Count();
            ICPRecord systemAliasListRecord = cpDocument["TRK_SYS_CMP_ALS_TXT_LST_LIST"][0];
            for (int trkSysIndex = 0; trkSysIndex < trkSysCount; trkSysIndex++)
            {
                ICPRecord trkSysRecord = trkSysBlock[trkSysIndex];
                ICPField SystemType = trkSysRecord["TrkSysGeneralSystemType_A9252"];
                ICPField SystemName = systemAliasListRecord.CPListEntries[trkSysIndex]["TrkSysGeneralKeyofTrunkingSystem_A12658"];
                ICPField SystemID = trkSysRecord["TrkSysGeneralSystemID_A9239"];
                ICPField shuffledBandPlanField = trkSysRecord["TrkSysTypeIIChannelSetupShuffledBandPlan_A9128"];
                // A radio system matches on name and id, and only when the record's own system
                // type is Type II. The casts unbox CPValue as ulong, so any other boxed type
                // throws InvalidCastException. A record with no match, which covers every record
                // whose type is not Type II, is logged and left unchanged.
                APXRadioSystem radioSystem = radioSystems.FirstOrDefault(rs =>
                    (long)(ulong)SystemType.CPValue == ASTRO.RadioFeatures.Consts.TrkSysGeneralSystemType_A9252_Lov.ID_II.Value.Value
                    && (string)SystemName.CPValue == rs.SystemName
                    && (long)(ulong)SystemID.CPValue == rs.SystemId.Value);
                if (radioSystem != null)
                {
                    shuffledBandPlanField.CPValue = radioSystem.ShuffeledBandPlan;
                }
                else
                {
                    LogManager.GetLogger("Feature_Logger").Error("[Restore] Cannot found a TypeII RS from the APXCodeplug.APXRadioSystems");
                }
            }

            // radio configuration
            ICPRecord radioConfigRecord = cpDocument["RAD_CFG_CDA"][0];
            // The external-mic-only field takes the codeplug's DisableWriteProtect value.
            radioConfigRecord["AdvancedExternalMicOnly"].CPValue = targetCodeplug.DisableWriteProtect;
            radioConfigRecord["RadWideGeneralOwnerAdvancedKeyType_A38663"].CPValue = targetCodeplug.OwnerAdvKeyType;
            radioConfigRecord["RadWideGeneralOwnerWACNID_A38656"].CPValue = targetCodeplug.OwnerWacnId;
            radioConfigRecord["RadWideGeneralOwnerSystemID_A37153"].CPValue = targetCodeplug.HomeSystemId;
            radioConfigRecord["RadWideGeneralASKRequired_A37152"].CPValue = targetCodeplug.AskRequired;

            // password and password policy
            ICPRecord passwordRecord = cpDocument["READ_WRITE_PASSWORD_CDA"][0];
            // The password is stored as PasswordCryptor output, and each enable flag is the
            // matching bit of the policy.
            passwordRecord["RadWideLabtoolRadioPassword_A8837"].CPValue = ASTRO.Utility.PasswordCryptor.Encrypt(targetCodeplug.CodeplugPassword);
            ASTROPasswordPolicy passwordPolicy = targetCodeplug.PasswordPolicy;
            passwordRecord["RadWideLabtoolRadioReadPasswordEnable_A8869"].CPValue = (passwordPolicy & ASTROPasswordPolicy.Read) != 0;
            passwordRecord["RadWideLabtoolRadioWritePasswordEnable_A8889"].CPValue = (passwordPolicy & ASTROPasswordPolicy.Write) != 0;
            passwordRecord["RadWideLabtoolArchiveReadPasswordEnable_A7462"].CPValue = (passwordPolicy & ASTROPasswordPolicy.ArchiveRead) != 0;

            PbaObject compiledPba = CompileIntegration.SingleInstance.Compile(cpDocument, TargetPba, devInfo);
            if (compiledPba == null)
            {
                return TargetPba;
            }
            return compiledPba;
        }

        /// <summary>
        /// The first supported version is taken as the lowest. The result is true only when Version
        /// compares below it, so equal or newer versions count as supported.
        /// </summary>
        public override bool DoesntSupportDirectlyModifyPba(ProductFamily _productFamily, string Version)
        {
            bool notSupported;
            BLVersion lowestSupportedVersion = MVOProvider.SingleInstance.GetSupportedVersions(_productFamily)[0];
            if (new BLVersion(Version) >= lowestSupportedVersion)
            {
                notSupported = false;
            }
            else
            {
                notSupported = true;
            }
            return notSupported;
        }

        #endregion

        #region Device Info Property
        /// <summary>
        /// Null for null or empty text, so the setter loop in UpdateField_DeviceInfoToDoc skips
        /// that field and keeps the document's current value.
        /// </summary>
        private object CheckNullOrEmpty(string p)
        {
            return String.IsNullOrEmpty(p) ? null : p;
        }

        /// <summary>
        /// Writes device info into the current radio's DeviceInfo record, creating that record when
        /// none exists, even if deviceInfo then turns out to be null. Null values are skipped, the
        /// Nautilus version is always written as N/A, and the ESN is written as hex text. The
        /// firmware version goes to the radio record itself rather than to DeviceInfo.
        /// </summary>
        public override void UpdateField_DeviceInfoToDoc(DeviceInfo deviceInfo, IBLDocument docWithConfigAndRadio)
        {
            var deviceInfoRecordSet = docWithConfigAndRadio.CurRadio.GetChild("DeviceInfo") as IRecSet;
            IRecord deviceInfoRecord = null;
            // A missing DeviceInfo record is appended together with its child sets before any
            // value is written.
            if (deviceInfoRecordSet.Count() == 0)
            {
                deviceInfoRecord = deviceInfoRecordSet.AppendRecordWiChildSet();
            }
            else
            {
                deviceInfoRecord = deviceInfoRecordSet[0];
            }

            //do null check
            if (deviceInfo == null)
                return;

            //get adi
            AstroDeviceInfo adi = deviceInfo as AstroDeviceInfo;

            // Only the MACE, secure hardware and option-board entries pass through
            // CheckNullOrEmpty. For the other versions an empty string is still written, and only
            // null skips.
            Dictionary<string, object> radioInfoToBeChanged_IncludeNA = new Dictionary<string, object>()
            {
                {"RadInfoGeneralElectronicSerialNumber_A41744",                DataCvt.ConvertByteArrayToHexString(adi.ESN)},
                {"RadInfoGeneralBootloaderVersion_A7567",        adi.BootloaderVersion},
                {"RadInfoGeneralDSPVersion_A7892",               adi.DspVersion},
                {"RadInfoGeneralNautilusVersion_A8564",          NA},
                {"RadInfoGeneralPSDTVersion_A8768",              adi.PsdtVersion},
                {"RadInfoGeneralTuningVersion_A9509",            adi.TuneVersion},
                {"RadInfoGeneralUCMVersion_A9591",               CheckNullOrEmpty(adi.MaceFlashVersion)},
                {"RadInfoGeneralSecureHardwareType",             CheckNullOrEmpty(adi.MaceSecureHardwareType) },
                {"RadInfoGeneralSecureHardwareVersion",          CheckNullOrEmpty(adi.MaceSecureHardwareVersion) },
                {"RadInfoOptionExpansionBoardBoardFirmwareVersion_A37048", CheckNullOrEmpty(adi.OptionBoardHardwareHostVersion)},
                {"RadInfoOptionExpansionBoardBoardName_A37549",  CheckNullOrEmpty(adi.OptionBoardName)},
                {"RadInfoOptionExpansionBoardBoardType_A37049",   CheckNullOrEmpty(adi.OptionBoardHardwareType)}
            };

            Dictionary<string, string> radioInfoToBeChanged_SpecialString = new Dictionary<string, string>()
            {   
                {"RadInfoGeneralFirmwareVersion_A8124",  adi.SoftwareVersion}
            };


            // A null value keeps the field's current content; every other value is set.
            foreach (KeyValuePair<string, Object> item in radioInfoToBeChanged_IncludeNA)
            {
                IField blField = deviceInfoRecord.GetField(item.Key);
                if (item.Value != null)
                    blField.SetFieldValue(item.Value);
            }

            // The firmware version is set on a field of CurRadio itself, not on the DeviceInfo
            // record.
            foreach (KeyValuePair<string, string> item in radioInfoToBeChanged_SpecialString)
            {
                if (item.Value != null)
                    docWithConfigAndRadio.CurRadio.GetField(item.Key).SetFieldValue(item.Value);
            }

        }

        #region ESN
        /// <summary>
        /// ESN
        /// </summary>
        /// <param name="blField"></param>
        /// <param name="PropertyName"></param>
        /// <param name="deviceInfo"></param>
        private void ESNConverter(IField blField, string PropertyName, DeviceInfo deviceInfo)
        {
            // Parses the field's hex text into ESN bytes; an empty result is stored as null.
            // PropertyName is not used.
            string esnString = blField.StrValueCultureInsensitive;
            AstroDeviceInfo adi = deviceInfo as AstroDeviceInfo;
            byte[] esnValue;
            DataCvt.ConvertHexStringToByteArray(esnString, out esnValue);

            adi.ESN = (esnValue.Count() == 0) ? null : esnValue;
        }

        /// <summary>
        /// Sets the named deviceInfo property from the field value; "N/A" is stored as null.
        /// </summary>
        /// <param name="blField"></param>
        /// <param name="PropertyName"></param>
        /// <param name="deviceInfo"></param>
        private void DefaultConverter(IField blField, string PropertyName, DeviceInfo deviceInfo)
        {
            // The property is found by name through reflection on AstroDeviceInfo, so PropertyName
            // must name a public property of that type that accepts a string.
            string fieldValue = blField.StrValueCultureInsensitive;
            AstroDeviceInfo adi = deviceInfo as AstroDeviceInfo;
            PropertyInfo propertyInfo = typeof(AstroDeviceInfo).GetProperty(PropertyName);
            string tobeSeted = null;
            if (fieldValue != NA)
            {
                tobeSeted = fieldValue;
            }
            propertyInfo.SetValue(adi, tobeSeted);
        }


        /// <summary>
        /// UpdateField_ToDeviceInfo
        /// </summary>
        /// <param name="deviceInfo"></param>
        /// <param name="doc"></param>
        public override void UpdateField_DocToDeviceInfo(DeviceInfo deviceInfo, IBLDocument doc)
        {
            // Reverses UpdateField_DeviceInfoToDoc. Each document field is read back into the
            // AstroDeviceInfo property whose name PropertyHelper.GetPropertyName takes from the
            // lambda. The ESN uses its own converter and every other field uses DefaultConverter.
            // The Nautilus field is not read back. Unlike the writer, this method expects the
            // DeviceInfo record to exist already.
            if (deviceInfo == null)
                return;

            AstroDeviceInfo adi = deviceInfo as AstroDeviceInfo;
            Dictionary<string, KeyValuePair<string, DeviceInfoFieldConverter>> radioInfoToBeChanged_IncludeNA = new Dictionary<string, KeyValuePair<string, DeviceInfoFieldConverter>>()
            {
                
                {
                    "RadInfoGeneralElectronicSerialNumber_A41744",
                    new KeyValuePair<string, DeviceInfoFieldConverter>(PropertyHelper.GetPropertyName(()=> adi.ESN), ESNConverter)
                },
                {
                    "RadInfoGeneralBootloaderVersion_A7567",
                    new KeyValuePair<string, DeviceInfoFieldConverter>(PropertyHelper.GetPropertyName(()=> adi.BootloaderVersion),null)
                },
                {
                    "RadInfoGeneralDSPVersion_A7892",
                    new KeyValuePair<string, DeviceInfoFieldConverter>(PropertyHelper.GetPropertyName(()=> adi.DspVersion),null)
                },
                {
                    "RadInfoGeneralPSDTVersion_A8768",
                    new KeyValuePair<string, DeviceInfoFieldConverter>(PropertyHelper.GetPropertyName(()=> adi.PsdtVersion),null)
                },
                {
                    "RadInfoGeneralTuningVersion_A9509",
                    new KeyValuePair<string, DeviceInfoFieldConverter>(PropertyHelper.GetPropertyName(()=> adi.TuneVersion),null)
                },
                {
                    "RadInfoGeneralUCMVersion_A9591",
                    new KeyValuePair<string, DeviceInfoFieldConverter>(PropertyHelper.GetPropertyName(()=> adi.MaceFlashVersion),null)
                },
                {
                    "RadInfoGeneralSecureHardwareType",
                    new KeyValuePair<string, DeviceInfoFieldConverter>(PropertyHelper.GetPropertyName(()=> adi.MaceSecureHardwareType),null)
                },
                {
                    "RadInfoGeneralSecureHardwareVersion",
                    new KeyValuePair<string, DeviceInfoFieldConverter>(PropertyHelper.GetPropertyName(()=> adi.MaceSecureHardwareVersion),null)
                },
                {
                    "RadInfoOptionExpansionBoardBoardFirmwareVersion_A37048",
                    new KeyValuePair<string, DeviceInfoFieldConverter>(PropertyHelper.GetPropertyName(()=> adi.OptionBoardHardwareHostVersion),null)
                },
                {
                    "RadInfoOptionExpansionBoardBoardName_A37549",
                    new KeyValuePair<string, DeviceInfoFieldConverter>(PropertyHelper.GetPropertyName(()=> adi.OptionBoardName),null)
                },
                {
                    "RadInfoOptionExpansionBoardBoardType_A37049",
                    new KeyValuePair<string, DeviceInfoFieldConverter>(PropertyHelper.GetPropertyName(()=> adi.OptionBoardHardwareType),null)
                }
            };

            Dictionary<string, KeyValuePair<string, DeviceInfoFieldConverter>> radioInfoToBeChanged_SpecialString = new Dictionary<string, KeyValuePair<string, DeviceInfoFieldConverter>>()
            {   
                {
                    "RadInfoGeneralFirmwareVersion_A8124",
                    new KeyValuePair<string, DeviceInfoFieldConverter>(PropertyHelper.GetPropertyName(()=> adi.SoftwareVersion),null)
                }
            };

            // The first DeviceInfo record of the current radio is the source for every entry of
            // the first table.
            IRecord deviceInfoRecord = (doc.CurRadio.GetChild("DeviceInfo") as IRecSet)[0];
            foreach (KeyValuePair<string, KeyValuePair<string, DeviceInfoFieldConverter>> item in radioInfoToBeChanged_IncludeNA)
            {
                IField blField = deviceInfoRecord.GetField(item.Key);
                UpdateDeviceInfoField(item, deviceInfo, blField);
            }

            foreach (KeyValuePair<string, KeyValuePair<string, DeviceInfoFieldConverter>> item in radioInfoToBeChanged_SpecialString)
            {
                IField blField = doc.CurRadio.GetField(item.Key);
                UpdateDeviceInfoField(item, deviceInfo, blField);
            }
        }
        #endregion

        /// <summary>
        /// Signature shared by ESNConverter and DefaultConverter, so each table entry can name the
        /// converter it needs.
        /// </summary>
        private delegate void DeviceInfoFieldConverter(IField blField, string PropertyName, DeviceInfo deviceInfo);
        /// <summary>
        /// Only the BBF suite version is copied, and only when the device info is an
        /// AstroDeviceInfo.
        /// </summary>
        public override void PopulateDBColumnsFromDeviceInfo(CruncherData jpData, DeviceInfo devInfo)
        {
            var adi = devInfo as AstroDeviceInfo;
            if (adi != null)
            {
                jpData.Codeplug.BBFBundleVersion = adi.RadioBBFSuiteVersion;
            }
        }

        #region Wirting and Validation Helper

        /// <summary>
        /// Runs the entry's converter, or DefaultConverter when the entry has none.
        /// </summary>
        private void UpdateDeviceInfoField(KeyValuePair<string, KeyValuePair<string, DeviceInfoFieldConverter>> fieldandValue, DeviceInfo deviceInfo, IField field)
        {
            string PropertyName = fieldandValue.Value.Key;
            DeviceInfoFieldConverter convertToStr = fieldandValue.Value.Value;
            if (convertToStr != null)
            {
                convertToStr(field, PropertyName, deviceInfo);
            }
            else
            {
                DefaultConverter(field, PropertyName, deviceInfo);
            }
        }

        #endregion

        #endregion

        #region Radio State

        /// <summary>
        /// Stops a read of an inhibited or killed radio by throwing. Inhibited is tested first, so
        /// a radio that is both reports inhibited.
        /// </summary>
        public override void ValidateRadioAfterRead(IBLDocument doc)
        {
            IRecord radioWideRecord = doc.Root.GetRecSetOfTopLevel("RadioWide")[0];
            if ((radioWideRecord.GetField("TrunkingRadioInhibited_A19483") as IBoolField).Value)
            {
                throw new CommonException(CommonErrorCodeEx.Msg__ASTRORadioInhibited);
            }
            if ((radioWideRecord.GetField("RadWideRadioKilled_A41559") as IBoolField).Value)
            {
                throw new CommonException(CommonErrorCodeEx.Msg__ASTRORadioKilled);
            }
        }

        /// <summary>
        /// Before an upgrade, splits the stored combined PIN password: the first four characters go
        /// to the PIN field and the rest to part 2. Example: 12345678 gives 1234 and 5678, while
        /// 123 gives PIN 123 and an empty part 2. The combined field is then emptied and the
        /// encrypt-password flag cleared.
        /// </summary>
        public override void UpdatePinPasswordBeforeUpgrade(IBLDocument doc)
        {
            IRecord radiosRecord = doc.Root.GetRadioIdentityModelOptionRecord("Radios");
            if (radiosRecord != null)
            {
                IRecord extendedFieldsRecord = (radiosRecord.GetChild("ExtendedFields") as IRecSet)[0];
                IRecSet radioWideRecSet = doc.Root.GetRecSetOfTopLevel("RadioWide");
                if (radiosRecord != null && extendedFieldsRecord != null && radioWideRecSet != null && radioWideRecSet.TotalNum > 0)
                {
                    IRecord radioWideRecord = radioWideRecSet[0];
                    string encryptedPinPassword = (radiosRecord.GetField("RadWideUserInformationandPINPassword_41303") as IStrField).Value;
                    string pinPassword = string.Empty;
                    string pin = string.Empty;
                    string passwordPart2 = string.Empty;
                    // The combined field is decrypted with the default AES key before it is split.
                    pinPassword = AESCryptoUtil.AESDecryptWithDefKey(encryptedPinPassword);
                    if (pinPassword.Length > 4)
                    {
                        pin = pinPassword.Substring(0, 4);
                        passwordPart2 = pinPassword.Substring(4);
                    }
                    else
                    {
                        pin = pinPassword;
                    }
                    (extendedFieldsRecord.GetField("RadWideLabtoolEncryptPassword_A41695") as IBoolField).Value = false;
                    (radioWideRecord.GetField("RadWideUserInformationandPasswordsPIN_A8705") as IStrField).Value = pin;
                    (radioWideRecord.GetField("RadWideUserInformationandPINPasswordPart2_41304") as IStrField).Value = passwordPart2;
                    (radiosRecord.GetField("RadWideUserInformationandPINPassword_41303") as IStrField).Value = string.Empty;
                }
            }
        }

        /// <summary>
        /// Returns bit 0 of byte 1 in the first 0x387 codeplug item that holds more than one byte.
        /// Shorter 0x387 items are passed over. A null PBA or no such item gives false.
        /// UpdateDocumentBeforePacking skips the PIN split when this is true.
        /// </summary>
        public override bool PinPasswordFlag(PbaObject currentPba)
        {
            bool pinPasswordFlag = false;
            if (currentPba != null)
            {
                IshItemCollection codePlugItems = currentPba.GetCodeplugInIshItemCollection();
                if (codePlugItems.Count > 0)
                {
                    foreach (KeyValuePair<IshHeader, IshItem> item in codePlugItems)
                    {
                        if (item.Key.IshType == 0x387)
                        {
                            int dataLength = item.Value.Data.Length;
                            int flagOffset = 1;
                            if (dataLength > flagOffset)
                            {
                                pinPasswordFlag = (item.Value.Data[flagOffset] & 0x01) != 0;
                                break;
                            }
                        }
                    }
                }
            }
            return pinPasswordFlag;
        }

        #endregion

        #region Libraries
        /// <summary>
        /// Version ordering for the upgrade checks. Callers use only the sign of the result,
        /// because the ordinal compare may return values other than -1 and 1.
        /// </summary>
        public static class VersionComparator
        {
            /// <summary>
            /// This function compares two version. 
            /// </summary>
            /// <param name="version1">a string represents a valid 6-char firmware version exmaple of valid firmware versions: "R01.11.05", "R01.11.05.4", "R11.01.11", "R01.11.05r001.4.1", "S01.11.01.1.2c1". </param>
            /// <param name="version2">a string represents a valid 6-char firmware version exmaple of valid firmware versions: "R01.11.05", "R01.11.05.4", "R11.01.11", "R01.11.05r001.4.1", "S01.11.01.1.2c1".</param>
            /// <returns></returns>
            internal static int CompareVersions(string version1, string version2)
            {
                // Both null gives 0. A null or empty first version gives -1, even when the second
                // is empty too. A null or empty second version gives 1. Text shorter than six
                // characters throws FormatException.
                int returnStatus=0;
                if (version1 == null && version2 == null) return 0;
                if (version1 == null || version1 == string.Empty)
                    return -1;
                if (version2 == null || version2 == string.Empty)
                    return 1;

                if (version1.Length < 6 || version2.Length < 6)
                    throw new System.FormatException("CommonResources.AppResources.Compare_Versions_Bad_Format");

                string currentVersion = version1;
                string otherVersion = version2;

                currentVersion = currentVersion.ToUpperInvariant(); // 'R' & 'S' are synonymous, nothing says S is higher than R
                otherVersion = otherVersion.ToUpperInvariant(); // 'R' & 'S' are syonymous, nothing says S is lgherer than R
                //Radio requires version format to be SDDDDDD, so remove '.'
                currentVersion = currentVersion.Replace(".", "");
                // After upper-casing and removing dots, R01.11.05 and R01.12.00 become R011105 and
                // R011200.
                otherVersion = otherVersion.Replace(".", "");

                // Identical normalized text returns 0: r01.11.05 and R01.11.05 both become
                // R011105.
                if (currentVersion != otherVersion) // versions are not the same prefix, check for greater/less than
                {
                    char currentPrefix = currentVersion[0];
                    char otherPrefix = otherVersion[0];
                    // The prefix letters are set aside and the rest compared ordinally. 011105
                    // against 011200 is negative, so R01.11.05 is older than R01.12.00.
                    currentVersion = currentVersion.Remove(0, 1);
                    otherVersion = otherVersion.Remove(0, 1);
                    // compare the versions without their prefix

                    returnStatus = string.Compare(currentVersion, otherVersion, StringComparison.Ordinal); // can only use to compare string so result 11 is less than 8

                    // The prefix decides only when the remaining text ties, by character order:
                    // R01.11.05 against S01.11.05 gives -1.
                    if (returnStatus == 0) // string comparison is the same, need to take the prefix into account
                    {
                        if (currentPrefix < otherPrefix)
                            returnStatus = -1;
                        else if (currentPrefix > otherPrefix)
                            returnStatus = 1;
                    }
                    return returnStatus;
                }
                else
                    return returnStatus;
            }

        }


        #endregion
    }
}
