// Stand-in for the other ASTRO libraries (ASTRO.Utility.*, ASTRO.RadioFeatures.*, ASTRO.ConfigurationEditor.SpecialOperations, RFResourceRepository).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using BL.Core.Interface;
using Pritatro.CommonCPS.Common.CommonUtility;
using Pritatro.CommonCPS.Server.EntityModel;

namespace ASTRO.Utility
{
    public static class PasswordCryptor
    {
        public static string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return string.Empty;
            }
            using (Aes aes = Aes.Create())
            {
                aes.Key = AESCryptoUtil.CIPHER_DEF_KEY;
                return Convert.ToBase64String(aes.EncryptEcb(Encoding.UTF8.GetBytes(plainText), PaddingMode.PKCS7));
            }
        }
    }

    public static class DateTimeConvert
    {
        public static long Parse_DateTime2Long(DateTime dateTime)
        {
            return long.Parse(dateTime.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }
    }

    public static class LPVAUtitity
    {
        public static string LPValueConvertFromCPValue(Type lovType, string cpValue)
        {
            return lovType.GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(f => f.GetValue(null)).OfType<KeyValuePair<string, int?>>()
                .Where(m => Convert.ToString(m.Value, CultureInfo.InvariantCulture) == cpValue)
                .Select(m => m.Key).FirstOrDefault();
        }
    }
}

namespace ASTRO.Utility.Flashport
{
    public static class FlashcodeDecoder
    {
        public static void Decode(string flashcode, ref byte[] purchasedFlashCode)
        {
            string hex = (flashcode ?? string.Empty).Replace("-", string.Empty).Replace(" ", string.Empty);
            bool isHex = hex.Length % 2 == 0 && hex.All(Uri.IsHexDigit);
            purchasedFlashCode = isHex ? Convert.FromHexString(hex) : new byte[0];
        }
    }
}

namespace ASTRO.Utility.RadioFeatures
{
    public static class VAUtilities
    {
        private static readonly byte[] AmrHeader = Encoding.ASCII.GetBytes("#!AMR\n");

        public static byte[] GetVoiceData(string filePath)
        {
            byte[] content = File.ReadAllBytes(filePath);
            bool hasHeader = content.Take(AmrHeader.Length).SequenceEqual(AmrHeader);
            return hasHeader ? content.Skip(AmrHeader.Length).ToArray() : content;
        }

        public static ASTROVoiceAnnouncement CreateVAPackages(string fileName, byte[] fileData)
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, AmrHeader.Concat(fileData ?? new byte[0]).ToArray());
            return new ASTROVoiceAnnouncement { PackageName = fileName, RMFile = new RMFile { Url = path } };
        }
    }
}

namespace ASTRO.RadioFeatures.Utility
{
    public static class PCIMack
    {
        public static bool IsUsed(string pciField, IBLDocument doc, IRecord virtualRadioOptionRecord)
        {
            IBoolField field = virtualRadioOptionRecord.GetField(pciField) as IBoolField;
            return field != null && field.Value;
        }

        public static bool IsAvailable(string pciField, IBLDocument doc, IRecord virtualRadioOptionRecord)
        {
            IField field = virtualRadioOptionRecord.GetField(pciField);
            return field != null && !field.TieredOut;
        }
    }
}

namespace ASTRO.ConfigurationEditor.SpecialOperations
{
    using ASTRO.Utility.Flashport;

    public static class ASTROOperationsFactory
    {
        private static readonly IASTROOperations _instance = new ASTROOperations();

        public static IASTROOperations GetASTROOperationsInstance()
        {
            return _instance;
        }
    }

    public interface IASTROOperations
    {
        bool IsConventionalOnly(string modelNumber, string flashCode);
    }

    public class ASTROOperations : IASTROOperations
    {
        private const byte H37G50_SMARTNET = 0x01;
        private const byte H38G51_SMARTZONE = 0x02;

        public bool IsConventionalOnly(string modelNumber, string flashCode)
        {
            byte[] purchased = new byte[0];
            FlashcodeDecoder.Decode(flashCode, ref purchased);
            return purchased.Length == 0 || (purchased[0] & (H37G50_SMARTNET | H38G51_SMARTZONE)) == 0;
        }
    }
}

namespace ASTRO.RadioFeatures.Consts
{
    public static class DataProfGeneralDataProfileType_A21320_Lov
    {
        public static readonly KeyValuePair<string, int?> ID_CONVENTIONAL = new KeyValuePair<string, int?>("Conventional", 0);
        public static readonly KeyValuePair<string, int?> ID_TRUNKING = new KeyValuePair<string, int?>("Trunking", 1);
        public static readonly KeyValuePair<string, int?> ID_CONVENTIONALBROADBAND = new KeyValuePair<string, int?>("ConventionalBroadband", 2);
        public static readonly KeyValuePair<string, int?> ID_TRUNKINGBROADBAND = new KeyValuePair<string, int?>("TrunkingBroadband", 3);
        public static readonly KeyValuePair<string, int?> ID_BROADBANDONLY = new KeyValuePair<string, int?>("BroadbandOnly", 4);
    }

    public static class DataProfGeneralPacketDataMode_A8689_Lov
    {
        public static readonly KeyValuePair<string, int?> ID_DIRECT = new KeyValuePair<string, int?>("Direct", 0);
        public static readonly KeyValuePair<string, int?> ID_FNE = new KeyValuePair<string, int?>("FNE", 1);
        public static readonly KeyValuePair<string, int?> ID_REPEATED = new KeyValuePair<string, int?>("Repeated", 2);
    }

    public static class DataProfilesGeneralBTDUNPeerIPAddressAssignmentType_A41128_Lov
    {
        public static readonly KeyValuePair<string, int?> ID_DYNAMIC = new KeyValuePair<string, int?>("Dynamic", 0);
        public static readonly KeyValuePair<string, int?> ID_STATIC = new KeyValuePair<string, int?>("Static", 1);
    }

    public static class DataProfFeaturesARSMode_A7465_Lov
    {
        public static readonly KeyValuePair<string, int?> ID_DISABLED = new KeyValuePair<string, int?>("Disabled", 0);
        public static readonly KeyValuePair<string, int?> ID_SERVER = new KeyValuePair<string, int?>("Server", 1);
        public static readonly KeyValuePair<string, int?> ID_NONSERVER = new KeyValuePair<string, int?>("NonServer", 2);
        public static readonly KeyValuePair<string, int?> ID_ENHANCEDSERVER = new KeyValuePair<string, int?>("EnhancedServer", 3);
    }

    // values are the AstroSystemSubType values they are cast to; DVRS has no named sub-type
    public static class CnvSysGeneralSystemType_A13262_Lov
    {
        public static readonly KeyValuePair<string, int?> ID_ASTRO = new KeyValuePair<string, int?>("ASTRO", 0);
        public static readonly KeyValuePair<string, int?> ID_MDC = new KeyValuePair<string, int?>("MDC", 1);
        public static readonly KeyValuePair<string, int?> ID_QCII = new KeyValuePair<string, int?>("QCII", 3);
        public static readonly KeyValuePair<string, int?> ID_DVRS = new KeyValuePair<string, int?>("DVRS", 6);
    }

    public static class SecWideGeneralSecureOperation_A9067_Lov
    {
        public static readonly KeyValuePair<string, int?> ID_DISABLED = new KeyValuePair<string, int?>("Disabled", 0);
        public static readonly KeyValuePair<string, int?> ID_HARDWARE = new KeyValuePair<string, int?>("Hardware", 1);
        public static readonly KeyValuePair<string, int?> ID_SOFTWARE = new KeyValuePair<string, int?>("Software", 2);
    }

    public static class DataWideGeneralBTDUNPeerIPAddressAssignmentType_A41124_Lov
    {
        public static readonly KeyValuePair<string, int?> ID_DYNAMIC = new KeyValuePair<string, int?>("Dynamic", 0);
        public static readonly KeyValuePair<string, int?> ID_STATIC = new KeyValuePair<string, int?>("Static", 1);
    }

    public static class VoiceAnnouncementEncodeType_Lov
    {
        public static readonly KeyValuePair<string, int?> ID_AMR = new KeyValuePair<string, int?>("AMR", 1);
    }

    // keys are the CommonUtility.ASTROLanguageSelection names
    public static class DispMenuAdvancedLanguageSelection_A8386_Lov
    {
        public static readonly KeyValuePair<string, int?> ID_NONE = new KeyValuePair<string, int?>("None", 0);
        public static readonly KeyValuePair<string, int?> ID_ENGLISH = new KeyValuePair<string, int?>("English", 1);
        public static readonly KeyValuePair<string, int?> ID_FRENCH = new KeyValuePair<string, int?>("French", 2);
        public static readonly KeyValuePair<string, int?> ID_SPANISH = new KeyValuePair<string, int?>("Spanish", 3);
    }

    public static class RadWideGeneralOwnerAdvancedKeyType_A38663_Lov
    {
        public static readonly KeyValuePair<string, int?> ID_ADVANCEDSYSTEMKEY = new KeyValuePair<string, int?>("AdvancedSystemKey", 1);
        public static readonly KeyValuePair<string, int?> ID_ADVANCEDWACNKEY = new KeyValuePair<string, int?>("AdvancedWACNKey", 2);
    }

    public static class TrkSysGeneralSystemType_A9252_Lov
    {
        public static readonly KeyValuePair<string, int?> ID_II = new KeyValuePair<string, int?>("TypeII", 0);
        public static readonly KeyValuePair<string, int?> ID_ASTRO25 = new KeyValuePair<string, int?>("ASTRO25", 1);
    }

    public static class RadInfoTrackingSource1_A9171_Lov
    {
        public static readonly KeyValuePair<string, int?> ID_CPS = new KeyValuePair<string, int?>("CPS", 1);
    }
}

namespace RFResourceRepository
{
    public class ASTROResourceHelper
    {
        private static readonly ASTROResourceHelper _instance = new ASTROResourceHelper();

        public static ASTROResourceHelper Instance()
        {
            return _instance;
        }

        public string GetRFResourceValueByResourceID(string resourceId, CultureInfo culture)
        {
            return CultureInfo.GetCultureInfo(resourceId.Replace('_', '-')).EnglishName;
        }
    }
}
