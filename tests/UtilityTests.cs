/*
 * Checks the Utility helpers that turn the sample document into server entities. PopulateSystems
 * builds APX systems from the conventional and trunking record sets, PopulateDataProfiles builds
 * data profiles, and PopulateTemplateColumnsHelper fills a template's columns. Cases edit single
 * document fields through Sample.Field, which reads the first record of a top-level record set, to
 * reach the conventional-only and failure branches.
 */
using System;
using System.Linq;
using Pritatro.Common.RadioSyncAlgorithm;
using Pritatro.CommonCPS.Server.EntityModel;
using Xunit;

namespace ASTRO.CMDBLL.SpecialLogic.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void PopulateSystems_ListsConventionalThenTrunkingSystems()
        {
            Host.RadioFile radio = Sample.Load();

            APXRadioSystem[] systems = Utility.PopulateSystems(radio.Document);

            // The four sample systems come out as the two conventional ones first, then ASTRO 25,
            // then Type II. The conventional entries carry group numbers 1 and 2 and WACN id 0,
            // while the trunking entries get group number -1 and their own WACN ids.
            Assert.Equal(new[] { "CNV ASTRO", "CNV MDC", "P25 County", "SmartZone City" }, systems.Select(s => s.SystemName));
            Assert.Equal(new[] { AstroSystemSubType.ASTRO, AstroSystemSubType.MDC, AstroSystemSubType.ASTRO25, AstroSystemSubType.TypeII }, systems.Select(s => s.SystemSubType));
            Assert.Equal(new int?[] { 11, 12, 801, 3000 }, systems.Select(s => s.SystemId));
            Assert.Equal(new[] { 1001, 2002, 700123, 5150 }, systems.Select(s => s.RadioId));
            Assert.Equal(new[] { 1, 2, -1, -1 }, systems.Select(s => s.CnvGroupNumber));
            Assert.Equal(new[] { 0, 0, 48879, 1 }, systems.Select(s => s.WacnId));
            Assert.True(systems[1].ExpandedMDCIDRange);
            Assert.Equal(AstroSystemType.Trunking, systems[3].SystemType);
        }

        [Fact]
        public void PopulateSystems_ConventionalOnlyRadio_ListsNoTrunkingSystem()
        {
            Host.RadioFile radio = Sample.Load();
            // Turning off both trunking options makes the radio count as conventional only. The
            // trunking record sets are then left out of the system list even though they are still
            // in the document.
            Sample.Field(radio.Document, "VirtualRadioOptions", "RadInfoLabtoolH37G50Smartnet_A8184").SetFieldValue(false);
            Sample.Field(radio.Document, "VirtualRadioOptions", "RadInfoLabtoolH38G51Smartzone_A8185").SetFieldValue(false);

            Assert.True(Utility.IsConvOnly(radio.Document));
            Assert.Equal(new[] { "CNV ASTRO", "CNV MDC" }, Utility.PopulateSystems(radio.Document).Select(s => s.SystemName));
        }

        [Fact]
        public void PopulateSystems_UnknownConventionalType_Fails()
        {
            Host.RadioFile radio = Sample.Load();
            // A conventional system type outside the handled ones throws a plain Exception with
            // this message instead of being skipped.
            Sample.Field(radio.Document, "ConventionalSystem", "CnvSysGeneralSystemType_A13262").SetFieldValue("LTR");

            Exception error = Assert.Throws<Exception>(() => Utility.PopulateSystems(radio.Document));
            Assert.Equal("Unrecognizable Conventional subsystem", error.Message);
        }

        [Fact]
        public void PopulateDataProfiles_MapsEachProfile()
        {
            Host.RadioFile radio = Sample.Load();
            // Setting the first profile's ARS mode to EnhancedServer yields ArsMode 3, while the
            // second profile keeps 0.
            Sample.Field(radio.Document, "DataProfiles", "DataProfFeaturesARSMode_A7465").SetFieldValue("EnhancedServer");

            APXDataProfile[] profiles = Utility.PopulateDataProfiles(radio.Document);

            Assert.Equal(new[] { "Trunked Data", "Conventional Data" }, profiles.Select(p => p.Name));
            // Trunking group ids are joined with commas, and a profile with none gets an empty
            // string rather than null.
            Assert.Equal(new[] { "17,23", string.Empty }, profiles.Select(p => p.TrunkingGroupIds));
            Assert.Equal(new int?[] { 1, 0 }, profiles.Select(p => p.SystemType));
            Assert.Equal(new int?[] { 1, 0 }, profiles.Select(p => p.PacketDataMode));
            Assert.Equal(new int?[] { 0, 1 }, profiles.Select(p => p.AstroBluetoothDunPeerIpAssignmentType));
            Assert.Equal(new int?[] { 3, 0 }, profiles.Select(p => p.ArsMode));
            Assert.Equal(new[] { true, false }, profiles.Select(p => p.NatEnable));
            Assert.Equal("198.51.100.31", profiles[0].AirInterfaceAddress);
        }

        [Fact]
        public void PopulateTemplateColumnsHelper_FillsEveryTemplateColumn()
        {
            Host.RadioFile radio = Sample.Load();
            APXTemplate template = new APXTemplate();

            Utility.PopulateTemplateColumnsHelper(template, radio.Document);

            Assert.Equal(1, template.ProductFamily);
            Assert.Equal("H98UCF9PW6AN", template.ModelNumber);
            Assert.Equal(2, template.SecureOperation);
            Assert.Equal(1, template.BluetoothDunPeerIpAssignmentType);
            Assert.Equal(1, template.UserNameDisplayTextSize);
            Assert.Equal(12, template.UserLoginUnitIDTextSize);
            Assert.Equal("R08.00.00", template.FirmwareVersion);
            Assert.Equal(2, template.LanguageIndex);
            // RecSetCounts lists each counted record set as Name=count, with entries separated by
            // semicolons, in this order.
            Assert.Equal("ConventionalSystem=2;ASTRO25TrunkingSystem=1;CommonTypeIITrunkingSystem=1;DataProfiles=2", template.RecSetCounts);
            Assert.Equal(801, template.HomeSystemId);
            Assert.Equal(1, template.OwnerAdvKeyType);
            // The home system id and owner WACN id match the ASTRO 25 system's SystemId 801 and
            // WacnId 48879 listed by PopulateSystems.
            Assert.Equal(48879, template.OwnerWacnId);
        }
    }
}
