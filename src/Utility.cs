/*
 * Reads a radio configuration document (IBLDocument) and copies its records into plain entity
 * objects. Data profiles become APXDataProfile, conventional and trunking systems become
 * APXRadioSystem, and radio-wide settings go onto an APXTemplate. Each reader pulls named fields
 * from top-level record sets and casts them to the expected string, integer, boolean, list or
 * reference field interface; for list fields it maps the stored key to its value through the
 * matching _Lov constants. PopulateSystems calls IsConvOnly first, so the virtual radio options
 * decide whether trunking records are read at all. The FromCodeplug methods then serialize built
 * arrays into an APXTemplate with EntityCollectionsToXML.
 */
using System;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using CommonUtility;
using CommonUtility.Utilities;
using ASTRO.ConfigurationEditor.SpecialOperations;
using ASTRO.RadioFeatures.Consts;
using BL.Core.Interface;
using Pritatro.Common.RadioSyncAlgorithm;

namespace ASTRO.CMDBLL.SpecialLogic
{
    /// <summary>
    /// Stateless helper: every member is static and works only on the document or objects passed
    /// in.
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// Builds one APXDataProfile per record of the top-level DataProfiles set, keeping record
        /// order, so result[i] corresponds to dataProfiles[i]; an empty set yields an empty array.
        /// </summary>
        public static APXDataProfile[] PopulateDataProfiles(IBLDocument doc)
        {
            IRecSet dataProfiles = doc.Root.GetRecSetOfTopLevel("DataProfiles");
            // Sized from TotalNum so that each loop index writes exactly one slot.
            APXDataProfile[] result = new APXDataProfile[dataProfiles.TotalNum];

            for (int i = 0; i < dataProfiles.TotalNum; ++i)
            {
                IRecord dataProfile = dataProfiles[i];
                APXDataProfile item = new APXDataProfile();

                // Each field is read through an as-cast to its expected interface; if GetField
                // returns something that is not that interface the cast gives null, reading Value
                // throws NullReferenceException and the whole conversion stops.
                item.Name = (dataProfile.GetField("DataProfGeneralkeyofDataProfiles_A19446") as IStrField).Value;
                item.PeerIP = (dataProfile.GetField("DataProfGeneralMobileComputerIPAddress_A8523") as IStrField).Value;
                item.SubscriberIP = (dataProfile.GetField("DataProfGeneralSubscriberIPAddress_A21157") as IStrField).Value;
                item.AirInterfaceAddress = (dataProfile.GetField("DataProfGeneralSubscriberAirInterfaceIPAddress_A9220") as IStrField).Value;
                string dataProfileType = (dataProfile.GetField("DataProfGeneralDataProfileType_A21320") as IListField).Value;
                // List fields hold a key string, and this chain translates it to the value of the
                // matching constant. A key that matches none of the five constants raises no error
                // here; SystemType simply keeps whatever APXDataProfile's constructor set, unlike
                // PopulateSystems, which throws on an unknown conventional type.
                if (dataProfileType == DataProfGeneralDataProfileType_A21320_Lov.ID_CONVENTIONAL.Key)
                {
                    item.SystemType = DataProfGeneralDataProfileType_A21320_Lov.ID_CONVENTIONAL.Value;
                }
                else if (dataProfileType == DataProfGeneralDataProfileType_A21320_Lov.ID_TRUNKING.Key)
                {
                    item.SystemType = DataProfGeneralDataProfileType_A21320_Lov.ID_TRUNKING.Value;
                }
                else if (dataProfileType == DataProfGeneralDataProfileType_A21320_Lov.ID_CONVENTIONALBROADBAND.Key)
                {
                    item.SystemType = DataProfGeneralDataProfileType_A21320_Lov.ID_CONVENTIONALBROADBAND.Value;
                }
                else if (dataProfileType == DataProfGeneralDataProfileType_A21320_Lov.ID_TRUNKINGBROADBAND.Key)
                {
                    item.SystemType = DataProfGeneralDataProfileType_A21320_Lov.ID_TRUNKINGBROADBAND.Value;
                }
                else if (dataProfileType == DataProfGeneralDataProfileType_A21320_Lov.ID_BROADBANDONLY.Key)
                {
                    item.SystemType = DataProfGeneralDataProfileType_A21320_Lov.ID_BROADBANDONLY.Value;
                }
                item.InheritFlag = (dataProfile.GetField("DataProfGeneralAutoGenerateIPAddress_A19320") as IBoolField).Value;
                item.AstroBluetoothDunPeerIp = (dataProfile.GetField("DataProfilesGeneralBTDUNPeerIPAddress_A41127") as IStrField).Value;
                item.AstroBluetoothDunSubscriberIp = (dataProfile.GetField("DataProfilesGeneralBTDUNSUIPAddress_A41126") as IStrField).Value;

                // Trunking group IDs are gathered by RMUtilities from the same profile record
                // rather than read as a single field here.
                item.TrunkingGroupIds = RMUtilities.PopulateTrunkingGroupIDs(dataProfile);

                // Same key-to-value mapping: only direct, FNE and repeated are recognised, and any
                // other key leaves PacketDataMode unchanged.
                string packetDataMode = (dataProfile.GetField("DataProfGeneralPacketDataMode_A8689") as IListField).Value;
                if (packetDataMode == DataProfGeneralPacketDataMode_A8689_Lov.ID_DIRECT.Key)
                {
                    item.PacketDataMode = DataProfGeneralPacketDataMode_A8689_Lov.ID_DIRECT.Value;
                }
                else if (packetDataMode == DataProfGeneralPacketDataMode_A8689_Lov.ID_FNE.Key)
                {
                    item.PacketDataMode = DataProfGeneralPacketDataMode_A8689_Lov.ID_FNE.Value;
                }
                else if (packetDataMode == DataProfGeneralPacketDataMode_A8689_Lov.ID_REPEATED.Key)
                {
                    item.PacketDataMode = DataProfGeneralPacketDataMode_A8689_Lov.ID_REPEATED.Value;
                }

                item.NatEnable = (dataProfile.GetField("DataWideGeneralNATEnable_A38866") as IBoolField).Value;

                // Peer IP assignment type for this profile; a key other than dynamic or static
                // leaves the property unset.
                string peerIpAssignmentType = (dataProfile.GetField("DataProfilesGeneralBTDUNPeerIPAddressAssignmentType_A41128") as IListField).Value;
                if (peerIpAssignmentType == DataProfilesGeneralBTDUNPeerIPAddressAssignmentType_A41128_Lov.ID_DYNAMIC.Key)
                {
                    item.AstroBluetoothDunPeerIpAssignmentType = DataProfilesGeneralBTDUNPeerIPAddressAssignmentType_A41128_Lov.ID_DYNAMIC.Value;
                }
                else if (peerIpAssignmentType == DataProfilesGeneralBTDUNPeerIPAddressAssignmentType_A41128_Lov.ID_STATIC.Key)
                {
                    item.AstroBluetoothDunPeerIpAssignmentType = DataProfilesGeneralBTDUNPeerIPAddressAssignmentType_A41128_Lov.ID_STATIC.Value;
                }
                // ARS mode recognises four keys (disabled, server, non-server and enhanced
                // server); anything else leaves ArsMode unchanged.
                string arsMode = (dataProfile.GetField("DataProfFeaturesARSMode_A7465") as IListField).Value;
                if (arsMode == DataProfFeaturesARSMode_A7465_Lov.ID_DISABLED.Key)
                {
                    item.ArsMode = DataProfFeaturesARSMode_A7465_Lov.ID_DISABLED.Value;
                }
                else if (arsMode == DataProfFeaturesARSMode_A7465_Lov.ID_SERVER.Key)
                {
                    item.ArsMode = DataProfFeaturesARSMode_A7465_Lov.ID_SERVER.Value;
                }
                else if (arsMode == DataProfFeaturesARSMode_A7465_Lov.ID_NONSERVER.Key)
                {
                    item.ArsMode = DataProfFeaturesARSMode_A7465_Lov.ID_NONSERVER.Value;
                }
                else if (arsMode == DataProfFeaturesARSMode_A7465_Lov.ID_ENHANCEDSERVER.Key)
                {
                    item.ArsMode = DataProfFeaturesARSMode_A7465_Lov.ID_ENHANCEDSERVER.Value;
                }
                item.AutomaticRegistrationServerAddress = (dataProfile.GetField("DataProfFeaturesAutomaticRegistrationServerAddress_A7524") as IStrField).Value;
                result[i] = item;
            }

            return result;
        }

        /// <summary>
        /// Flattens three top-level system sets into one array in a fixed order: conventional
        /// systems first, then ASTRO 25 trunking systems, then Type II trunking systems. Example:
        /// with 2 conventional, 3 ASTRO 25 and 1 Type II records on a radio with a trunking option,
        /// the array has 6 entries. Indices 0–1 are conventional, 2–4 map to trunkSystems[0..2],
        /// and index 5 maps to cplTrunkSystems[5 - 2 - 3], which is cplTrunkSystems[0].
        /// </summary>
        public static APXRadioSystem[] PopulateSystems(IBLDocument doc)
        {
            IRecSet convSystems = doc.Root.GetRecSetOfTopLevel("ConventionalSystem");
            IRecSet trunkSystems = doc.Root.GetRecSetOfTopLevel("ASTRO25TrunkingSystem");
            IRecSet cplTrunkSystems = doc.Root.GetRecSetOfTopLevel("CommonTypeIITrunkingSystem");
            // When IsConvOnly returns true the trunking sets are neither counted nor read, even if
            // they hold records; 2 conventional plus 3 trunking records then give an array of
            // length 2.
            bool convOnly = IsConvOnly(doc);

            int num = convSystems.TotalNum;
            if (!convOnly)
            {
                num += trunkSystems.TotalNum + cplTrunkSystems.TotalNum;
            }
            APXRadioSystem[] result = new APXRadioSystem[num];

            for (int i = 0; i < convSystems.TotalNum; i++)
            {
                IRecord convSystem = convSystems[i];
                APXRadioSystem system = new APXRadioSystem();

                system.SystemType = AstroSystemType.Conventional;
                string systemType = (convSystem.GetField("CnvSysGeneralSystemType_A13262") as IListField).Value;
                if (systemType == CnvSysGeneralSystemType_A13262_Lov.ID_ASTRO.Key)
                {
                    // The Lov value is cast directly to AstroSystemSubType, so each subtype
                    // depends on the constant values and the enum sharing the same numbering.
                    system.SystemSubType = (AstroSystemSubType)(CnvSysGeneralSystemType_A13262_Lov.ID_ASTRO.Value);
                }
                else if (systemType == CnvSysGeneralSystemType_A13262_Lov.ID_MDC.Key)
                {
                    system.SystemSubType = (AstroSystemSubType)(CnvSysGeneralSystemType_A13262_Lov.ID_MDC.Value);
                }
                else if (systemType == CnvSysGeneralSystemType_A13262_Lov.ID_DVRS.Key)
                {
                    system.SystemSubType = (AstroSystemSubType)(CnvSysGeneralSystemType_A13262_Lov.ID_DVRS.Value);
                }
                else if (systemType == CnvSysGeneralSystemType_A13262_Lov.ID_QCII.Key)
                {
                    system.SystemSubType = (AstroSystemSubType)(CnvSysGeneralSystemType_A13262_Lov.ID_QCII.Value);
                }
                else
                {
                    // Unlike the data profile reader, an unrecognised conventional system type
                    // throws, so one bad record fails the whole call and no partial array is
                    // returned.
                    throw new Exception("Unrecognizable Conventional subsystem");
                }

                system.SystemName = (convSystem.GetField("CnvSysGeneralKeyofConventionalSystem_A20482") as IStrField).Value;
                system.SystemId = (convSystem.GetField("CnvSysGeneralSystemID_A40122") as IIntegerField).Value;
                // The field that supplies RadioId depends on the subtype. ASTRO and MDC_ASTRO use
                // the individual ID, and MDC and QCII use the MDC primary ID. Any other subtype
                // leaves RadioId at its default.
                if (system.SystemSubType == AstroSystemSubType.ASTRO || system.SystemSubType == AstroSystemSubType.MDC_ASTRO)
                {
                    system.RadioId = (convSystem.GetField("CnvSysGeneralIndividualID_A8287") as IIntegerField).Value;
                }
                else if (system.SystemSubType == AstroSystemSubType.MDC)
                {
                    system.RadioId = (convSystem.GetField("CnvSysGeneralMDCPrimaryID_A8744") as IIntegerField).Value;
                    // Only MDC systems read the expanded MDC ID range flag; QCII shares the
                    // primary ID field but does not read it.
                    system.ExpandedMDCIDRange = (convSystem.GetField("CnvSysGeneralAdditionalMDCPID_A41761") as IBoolField).Value;
                }
                else if (system.SystemSubType == AstroSystemSubType.QCII)
                {
                    system.RadioId = (convSystem.GetField("CnvSysGeneralMDCPrimaryID_A8744") as IIntegerField).Value;
                }
                system.CnvGroupNumber = (convSystem.GetField("CnvSysGeneralSystemGroupNumber_A21960") as IIntegerField).Value;
                result[i] = system;
            }

            if (!convOnly)
            {
                // Indices continue after the conventional block; i - convSystems.TotalNum converts
                // the array slot back to a position in trunkSystems.
                for (int i = convSystems.TotalNum; i < convSystems.TotalNum + trunkSystems.TotalNum; i++)
                {
                    IRecord trunkSystem = trunkSystems[i - convSystems.TotalNum];
                    APXRadioSystem system = new APXRadioSystem();
                    system.SystemType = AstroSystemType.Trunking;
                    system.SystemSubType = AstroSystemSubType.ASTRO25;
                    // Trunking systems have no conventional group number field, so -1 is stored in
                    // its place.
                    system.CnvGroupNumber = -1;
                    // System ID, home WACN ID and coverage type come from the fixed network
                    // equipment record that this system references through SelRecord. The name and
                    // unit ID come from the trunking system record itself.
                    IRefField networkRef = trunkSystem.GetField("TrkSysFixedNetworkEquipment_42165") as IRefField;
                    system.SystemName = (trunkSystem.GetField("TrkSysGeneralKeyofTrunkingSystem_A12658") as IStrField).Value;
                    system.SystemId = (networkRef.SelRecord.GetField("TrkSysGeneralSystemID_A9239") as IIntegerField).Value;
                    system.RadioId = (trunkSystem.GetField("TrkSysGeneralUnitID_A12651") as IIntegerField).Value;
                    system.WacnId = (networkRef.SelRecord.GetField("TrkSysGeneralHomeWACNID_A8205") as IIntegerField).Value;
                    system.CoverageType = (networkRef.SelRecord.GetField("TrkSysGeneralCoverageType_A7782") as IIntegerField).Value;
                    system.ShuffeledBandPlan = false;
                    result[i] = system;
                }

                // Type II entries follow both earlier blocks; subtracting both counts gives the
                // index into cplTrunkSystems.
                for (int i = convSystems.TotalNum + trunkSystems.TotalNum; i < convSystems.TotalNum + trunkSystems.TotalNum + cplTrunkSystems.TotalNum; i++)
                {
                    IRecord cplTrunkSystem = cplTrunkSystems[i - convSystems.TotalNum - trunkSystems.TotalNum];
                    APXRadioSystem system = new APXRadioSystem();
                    system.SystemType = AstroSystemType.Trunking;
                    system.SystemSubType = AstroSystemSubType.TypeII;
                    system.CnvGroupNumber = -1;
                    IRefField networkRef = cplTrunkSystem.GetField("TrkSysFixedNetworkEquipment_42165") as IRefField;
                    system.SystemName = (cplTrunkSystem.GetField("TrkSysGeneralKeyofTrunkingSystem_A12658") as IStrField).Value;
                    system.SystemId = (networkRef.SelRecord.GetField("TrkSysGeneralSystemID_A9239") as IIntegerField).Value;
                    system.RadioId = (cplTrunkSystem.GetField("TrkSysGeneralUnitID_A12651") as IIntegerField).Value;
                    // WACN ID is not read for Type II systems; the value 1 is stored for each of
                    // them.
                    system.WacnId = 1;
                    system.CoverageType = (networkRef.SelRecord.GetField("TrkSysGeneralCoverageType_A7782") as IIntegerField).Value;
                    // Type II systems read the shuffled band plan flag, whereas ASTRO 25 entries
                    // above always store false.
                    system.ShuffeledBandPlan = (cplTrunkSystem.GetField("TrkSysTypeIIChannelSetupShuffledBandPlan_A9128") as IBoolField).Value;
                    result[i] = system;
                }
            }

            return result;
        }

        /// <summary>
        /// Serializes the profiles with EntityCollectionsToXML and stores the XML in the template's
        /// DataProfiles property. The target must be an APXTemplate: for any other Template subtype
        /// the as-cast yields null and the assignment throws NullReferenceException.
        /// </summary>
        public static void PopulateDataProfilesFromCodeplug(APXDataProfile[] profiles, Template target)
        {
            if (target == null)
            {
                target = new APXTemplate();
            }
            (target as APXTemplate).DataProfiles = profiles.EntityCollectionsToXML<APXDataProfile>();
        }

        /// <summary>
        /// Same pattern as PopulateDataProfilesFromCodeplug, writing the serialized systems array
        /// to RadioSystems, with the same APXTemplate requirement.
        /// </summary>
        public static void PopulateRadioSystemsFromCodeplug(APXRadioSystem[] systems, Template target)
        {
            if (target == null)
            {
                target = new APXTemplate();
            }
            (target as APXTemplate).RadioSystems = systems.EntityCollectionsToXML<APXRadioSystem>();
        }

        /// <summary>
        /// Copies radio-wide, secure, data and language settings from the document onto the
        /// template's columns, then attaches record set counts and owner values. A null template or
        /// null document returns silently and leaves the template unchanged.
        /// </summary>
        public static void PopulateTemplateColumnsHelper(APXTemplate template, IBLDocument doc)
        {
            if (template == null || doc == null)
            {
                return;
            }

            // Each top-level set is taken at index 0 as its single record, so the document must
            // contain at least one record in each.
            IRecord secureWideRecord = doc.Root.GetRecSetOfTopLevel("SecureWide")[0];
            IRecord radioWideRecord = doc.Root.GetRecSetOfTopLevel("RadioWide")[0];
            IRecord dataWideRecord = doc.Root.GetRecSetOfTopLevel("DataWide")[0];
            IRecord virtualRadioOptions = doc.Root.GetRecSetOfTopLevel("VirtualRadioOptions")[0];
            IRecord virtualRadioModel = doc.Root.GetRecSetOfTopLevel("VirtualRadioModel")[0];
            IRecord radioRecord = doc.Root.GetRecSetOfTopLevel("Radios")[0];

            // The product family is fixed to APX_MIDDLE rather than read from the document.
            template.ProductFamily = (int)ProductFamily.APX_MIDDLE;
            template.ModelNumber = (virtualRadioModel.GetField("RadInfoGeneralModelNumber_A8539") as IStrField).Value;
            template.RadioAliasEnable = (radioWideRecord.GetField("RadWideUserInformationandPasswordsRadioAliasEnable_A8830") as IBoolField).Value;
            template.OtarEnable = (secureWideRecord.GetField("SecWideGeneralOTAREnable_A7966") as IBoolField).Value;
            template.AstroOtarEnable = (secureWideRecord.GetField("SecWideASTROOTARASTROOTAREnable_A7496") as IBoolField).Value;

            // Secure operation keys for disabled, hardware and software map to their Lov values;
            // any other key leaves SecureOperation unchanged.
            string secureOperation = (secureWideRecord.GetField("SecWideGeneralSecureOperation_A9067") as IListField).Value;
            if (secureOperation == SecWideGeneralSecureOperation_A9067_Lov.ID_DISABLED.Key)
            {
                template.SecureOperation = SecWideGeneralSecureOperation_A9067_Lov.ID_DISABLED.Value;
            }
            else if (secureOperation == SecWideGeneralSecureOperation_A9067_Lov.ID_HARDWARE.Key)
            {
                template.SecureOperation = SecWideGeneralSecureOperation_A9067_Lov.ID_HARDWARE.Value;
            } else if (secureOperation == SecWideGeneralSecureOperation_A9067_Lov.ID_SOFTWARE.Key)
            {
                template.SecureOperation = SecWideGeneralSecureOperation_A9067_Lov.ID_SOFTWARE.Value;
            }

            // Here the key is mapped to the ASTROBluetoothDunPeerIpAssignmentType enum cast to
            // int, not to a Lov value as in the data profile reader; an unknown key leaves the
            // property unchanged.
            string dataWideGeneralBTDUNPeerIPAssignmentTypeValue = (dataWideRecord.GetField("DataWideGeneralBTDUNPeerIPAddressAssignmentType_A41124") as IListField).Value;
            if (dataWideGeneralBTDUNPeerIPAssignmentTypeValue == DataWideGeneralBTDUNPeerIPAddressAssignmentType_A41124_Lov.ID_DYNAMIC.Key)
            {
                template.BluetoothDunPeerIpAssignmentType = (int)ASTROBluetoothDunPeerIpAssignmentType.Dynamic;
            }
            else if (dataWideGeneralBTDUNPeerIPAssignmentTypeValue == DataWideGeneralBTDUNPeerIPAddressAssignmentType_A41124_Lov.ID_STATIC.Key)
            {
                template.BluetoothDunPeerIpAssignmentType = (int)ASTROBluetoothDunPeerIpAssignmentType.Static;
            }

            template.BluetoothEnable = (radioWideRecord.GetField("RadWideBluetoothBluetoothEnable_A37028") as IBoolField).Value;
            template.UserNameDisplayTextSize = (radioWideRecord.GetField("RadWideUserInformationandPasswordsSoftIDUsernameDisplayTextSize_A23453") as IIntegerField).Value;
            template.UserLoginUnitIDTextSize = (radioWideRecord.GetField("RadWideUserInformationandUserLoginUnitIDTextSize_41309") as IIntegerField).Value;
            template.UserLoginUnitIDEnable = (radioWideRecord.GetField("RadWideUserInformationandPasswordsRadioAliasEnable_A8830") as IBoolField).Value;

            // Codeplug and firmware versions come from the first Radios record, not from the
            // radio-wide record.
            template.CodeplugVersion = (radioRecord.GetField("RadInfoGeneralCodeplugVersion_A7683") as IStrField).Value;
            template.FirmwareVersion = (radioRecord.GetField("RadInfoGeneralFirmwareVersion_A8124") as IStrField).Value;

            template.AllowInvalidFrequency = (radioWideRecord.GetField("RadInfoFrequencyRangesAllowInvalidFrequencies_A12493") as IBoolField).Value;
            // Walks Language[0], its LanguageList child set and that set's first record to reach
            // the language selection list field. The child must be an IRecSet holding at least one
            // record, or the cast or index fails.
            IListField selectedLang = ((((doc.Root.GetRecSetOfTopLevel("Language"))[0]).GetChild("LanguageList")) as IRecSet)[0].GetField("DispMenuAdvancedLanguageSelection_A8386") as IListField;
            // The field holds the selected value as a string; FindCPValueByStringValue looks that
            // string up in the field's value-choice map, and the matching codeplug value is stored
            // as LanguageIndex.
            template.LanguageIndex = selectedLang.ValueChoiceMap.FindCPValueByStringValue(selectedLang.Value);

            #region Record Set Counts - Used by the Sync Algorithm
            // Counts are computed over the whole document by AstroRecSetCounts, separately from
            // the per-field copying above.
            template.RecSetCounts = AstroRecSetCounts.PopulateAstroRecSetCounts(doc);
            #endregion

            #region Owner values
            // Owner system ID, advanced key type and WACN ID are all read from the first Radios
            // record.
            template.HomeSystemId = (radioRecord.GetField("RadWideGeneralOwnerSystemID_A37153") as IIntegerField).Value;
            template.OwnerAdvKeyType = (radioRecord.GetField("RadWideGeneralOwnerAdvancedKeyType_A38663") as IIntegerField).Value;
            template.OwnerWacnId = (radioRecord.GetField("RadWideGeneralOwnerWACNID_A38656") as IIntegerField).Value;
            #endregion
        }

        /// <summary>
        /// True if codeplug is ConventionalOnly, false if TrunkingCodeplug
        /// </summary>
        /// <param name="doc">IBLDocument doc</param>
        public static bool IsConvOnly(IBLDocument doc)
        {
            // Starts as false and is overwritten on both branches below, so the initial value
            // never reaches the return.
            bool isConvOnly = false;

            bool smartnetOption;
            bool smartzoneOption;
            IRecord virtualRadioOptions = doc.Root.GetRecSetOfTopLevel("VirtualRadioOptions")[0];
            smartnetOption =  (virtualRadioOptions.GetField("RadInfoLabtoolH37G50Smartnet_A8184") as IBoolField).Value;
            smartzoneOption =  (virtualRadioOptions.GetField("RadInfoLabtoolH38G51Smartzone_A8185") as IBoolField).Value;
            
            // The radio counts as conventional-only only when neither the Smartnet nor the
            // Smartzone option is set in the first VirtualRadioOptions record; either option alone
            // makes it a trunking codeplug.
            if(smartnetOption || smartzoneOption)
            {
                isConvOnly = false;
            }
            else
            {
                isConvOnly = true;
            }

            return isConvOnly;
        }
    }
}
