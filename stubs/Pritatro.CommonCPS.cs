// Stand-in for the server's entity model and constants (Pritatro.CommonCPS.*): DB enums, entities, XML/JSON and AES helpers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Xml;
using System.Xml.Serialization;

namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    public enum ProductFamily
    {
        APX_MIDDLE = 1,
        XTSPlatform = 2
    }

    [Flags]
    public enum WriteChangeIndicator
    {
        UPGRADE = 0x02,
        SWITCH = 0x10
    }

    [Flags]
    public enum ASTROExtendedFlagsBit
    {
        UpgradeWithPivot = 0x1,
        HasVariousId = 0x2
    }

    public enum ASTROBluetoothDunPeerIpAssignmentType
    {
        Dynamic = 0,
        Static = 1
    }

    [Flags]
    public enum ASTROPasswordPolicy
    {
        None = 0,
        Read = 0x1,
        Write = 0x2,
        ArchiveRead = 0x4
    }

    public enum APXRadioType
    {
        AstroControlStationCMDPKT
    }
}

namespace Pritatro.CommonCPS.Server.EntityModel
{
    using Pritatro.CommonCPS.Server.CommonDBConstants;
    using Pritatro.Common.RadioSyncAlgorithm;

    [XmlInclude(typeof(ASTROVoiceAnnouncement))]
    public class Package
    {
        public string PackageName { get; set; }
        public Guid Uuid { get; set; } = Guid.NewGuid();
        public Guid? FileUuid { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public RMFile RMFile { get; set; }
    }

    public class RMFile
    {
        public string Url { get; set; }
    }

    public class ASTROVoiceAnnouncement : Package
    {
        public int? Duration { get; set; }
    }

    public class ASTROLanguagePack : Package
    {
        public string LpID { get; set; }
        public string PackageLanguage { get; set; }
        public string PackageVersion { get; set; }
        public string CompatibleVersion { get; set; }
    }

    public class ASTROFirmware : Package
    {
        public string SoftwareVersion { get; set; }
        public string DspVersion { get; set; }
        public string MaceFlashVersion { get; set; }
        public string PsdtVersion { get; set; }
        public string OptBrdHwHostVersion { get; set; }
        public string LTEOptBrdHwHostVersion { get; set; }
        public string ConBrdHwHostVersion { get; set; }
        public int HfwsFlag { get; set; }
    }

    public class Radio
    {
        public int? ProductFamily { get; set; }
        public string ModelNumber { get; set; }
        public string SerialNumber { get; set; }
    }

    public class APXRadio : Radio
    {
        public string ReadPassword { get; set; }
        public APXRadioType? APXRadioType { get; set; }
    }

    public class Codeplug
    {
        public string FirmwareVersion { get; set; }
        public int? ChangeIndicator { get; set; }
        public string CodeplugVersion { get; set; }
        public bool UpgradeAbility { get; set; }
        public bool PasswordPerDevice { get; set; }
        public string CodeplugPassword { get; set; }
        public string BBFBundleVersion { get; set; }
    }

    public class APXCodeplug : Codeplug
    {
        public string ExtendedFields { get; set; }
        public ASTROFirmware ASTROFirmware { get; set; }
        public int ExtendedFlags { get; set; }
        public int OtarID { get; set; }
        public string PeerIP { get; set; }
        public string SubscriberIP { get; set; }
        public string BluetoothFriendlyName { get; set; }
        public string BluetoothDUNPeerIP { get; set; }
        public string BluetoothDUNSubscriberIP { get; set; }
        public int BluetoothDunPeerIpAssignmentType { get; set; }
        public byte[] AstroPurchasedFlashCode { get; set; }
        public string UserName { get; set; }
        public string RadioAlias { get; set; }
        public Template Template { get; set; }
        public int HomeSystemId { get; set; }
        public bool RadioInhibitedTrunking { get; set; }
        public int OwnerAdvKeyType { get; set; }
        public int OwnerWacnId { get; set; }
        public bool AskRequired { get; set; }
        public bool AllowInvalidFrequency { get; set; }
        public string RecSetCounts { get; set; }
        public string AstroSysKeyLog { get; set; }
        public bool BluetoothEnable { get; set; }
        public bool OtarEnable { get; set; }
        public bool AstroOtarEnable { get; set; }
        public bool RadioAliasEnable { get; set; }
        public int? SecureOperation { get; set; }
        public string UserLoginUnitID { get; set; }
        public bool UserLoginUnitIDEnable { get; set; }
        public int UserLoginUnitIDTextSize { get; set; }
        public int UserNameDisplayTextSize { get; set; }
        public Guid? LanguagePackUuid { get; set; }
        public ASTROLanguagePack ASTROLanguagePack { get; set; }
        public List<ASTROVoiceAnnouncement> ASTROVoiceAnnouncements { get; set; } = new List<ASTROVoiceAnnouncement>();
        public ASTROPasswordPolicy PasswordPolicy { get; set; }
        public string LanguageSetting { get; set; }
        public List<APXRadioSystem> APXRadioSystems { get; set; } = new List<APXRadioSystem>();
        public bool DisableWriteProtect { get; set; }
        public DateTime? LastProgrammedDate { get; set; }
    }

    [XmlInclude(typeof(APXTemplate))]
    public class Template
    {
    }

    public class APXTemplate : Template
    {
        public string DataProfiles { get; set; }
        public string RadioSystems { get; set; }
        public int ProductFamily { get; set; }
        public string ModelNumber { get; set; }
        public bool RadioAliasEnable { get; set; }
        public bool OtarEnable { get; set; }
        public bool AstroOtarEnable { get; set; }
        public int? SecureOperation { get; set; }
        public int BluetoothDunPeerIpAssignmentType { get; set; }
        public bool BluetoothEnable { get; set; }
        public int UserNameDisplayTextSize { get; set; }
        public int UserLoginUnitIDTextSize { get; set; }
        public bool UserLoginUnitIDEnable { get; set; }
        public string CodeplugVersion { get; set; }
        public string FirmwareVersion { get; set; }
        public bool AllowInvalidFrequency { get; set; }
        public int LanguageIndex { get; set; }
        public string RecSetCounts { get; set; }
        public int HomeSystemId { get; set; }
        public int OwnerAdvKeyType { get; set; }
        public int OwnerWacnId { get; set; }
    }

    public class APXDataProfile
    {
        public string Name { get; set; }
        public string PeerIP { get; set; }
        public string SubscriberIP { get; set; }
        public string AirInterfaceAddress { get; set; }
        public int? SystemType { get; set; }
        public bool InheritFlag { get; set; }
        public string AstroBluetoothDunPeerIp { get; set; }
        public string AstroBluetoothDunSubscriberIp { get; set; }
        public string TrunkingGroupIds { get; set; }
        public int? PacketDataMode { get; set; }
        public bool NatEnable { get; set; }
        public int? AstroBluetoothDunPeerIpAssignmentType { get; set; }
        public int? ArsMode { get; set; }
        public string AutomaticRegistrationServerAddress { get; set; }
    }

    public class APXRadioSystem
    {
        public AstroSystemType SystemType { get; set; }
        public AstroSystemSubType SystemSubType { get; set; }
        public string SystemName { get; set; }
        public int? SystemId { get; set; }
        public int RadioId { get; set; }
        public bool ExpandedMDCIDRange { get; set; }
        public int CnvGroupNumber { get; set; }
        public int WacnId { get; set; }
        public int CoverageType { get; set; }
        public bool ShuffeledBandPlan { get; set; }
    }
}

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel
{
    public class MultipleFieldsXML
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(MultipleFieldsXML));

        public List<NameAndValue> NameAndValueList { get; set; } = new List<NameAndValue>();

        public static MultipleFieldsXML DeserializeFromXML(string xml)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return (MultipleFieldsXML)Serializer.Deserialize(reader);
            }
        }

        public string SerializeToXML(bool indent)
        {
            StringBuilder text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = indent, OmitXmlDeclaration = true }))
            {
                Serializer.Serialize(writer, this);
            }
            return text.ToString();
        }
    }

    public class NameAndValue
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class LanguageSettingDesc
    {
        public string LanguageID { get; set; }
    }
}

namespace Pritatro.CommonCPS.Common.CommonUtility
{
    public static class ObjectSeralizeUtility
    {
        public static T JsonToObject<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default(T) : JsonSerializer.Deserialize<T>(json);
        }
    }

    public static class AESCryptoUtil
    {
        public static readonly byte[] CIPHER_DEF_KEY = Encoding.ASCII.GetBytes("ASTRO-CPS-DefKey");

        public static string AESDecryptWithDefKey(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return string.Empty;
            }
            using (Aes aes = Aes.Create())
            {
                aes.Key = CIPHER_DEF_KEY;
                return Encoding.UTF8.GetString(aes.DecryptEcb(Convert.FromBase64String(cipherText), PaddingMode.PKCS7));
            }
        }
    }
}
