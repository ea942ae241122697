// Stand-in for the CPS common utility library (CommonUtility, CommonUtility.Utilities): language packs, temporary files, entity XML.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using BL.Core.Interface;

namespace CommonUtility
{
    public enum ASTROLanguageSelection
    {
        None,
        English,
        French,
        Spanish
    }

    /// <summary>
    /// Language packs run on host firmware later than R07.12.
    /// </summary>
    public class ASTROLanguageUtility
    {
        private static readonly ASTROLanguageUtility _instance = new ASTROLanguageUtility();

        public static ASTROLanguageUtility Instance
        {
            get { return _instance; }
        }

        private static bool IsLaterThan_7_12(string firmwareVersion)
        {
            return new BLVersion(firmwareVersion) >= new BLVersion("R07.13");
        }

        public bool IsSupportedLanguagePack(string firmwareVersion, string languageId)
        {
            return IsLaterThan_7_12(firmwareVersion);
        }

        public bool IsRadioUpgradeHostGreaterThan_7_12(string currentFirmwareVersion, string targetFirmwareVersion)
        {
            return IsLaterThan_7_12(targetFirmwareVersion);
        }

        public bool IsFirmwareLPCompatible(string languageId, string firmwareVersion, bool isPortable)
        {
            return IsLaterThan_7_12(firmwareVersion);
        }

        public bool ParseLanguageIDAndVersion(string radioFilePath, out string languageId, out string version)
        {
            Match match = Regex.Match(radioFilePath ?? string.Empty, @"(?:^|[\\/])([A-Za-z]{2}-[A-Za-z]{2})_(R\d+\.\d+\.\d+)\.lp$");
            languageId = match.Success ? match.Groups[1].Value : null;
            version = match.Success ? match.Groups[2].Value : null;
            return match.Success;
        }
    }

    public static class FileIO
    {
        public static string GerenateTemperaryFile(byte[] content)
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, content);
            return path;
        }
    }
}

namespace CommonUtility.Utilities
{
    public static class EntityXmlExtensions
    {
        public static string EntityCollectionsToXML<T>(this IEnumerable<T> entities)
        {
            StringBuilder text = new StringBuilder();
            using (StringWriter writer = new StringWriter(text))
            {
                new XmlSerializer(typeof(T[])).Serialize(writer, entities.ToArray());
            }
            return text.ToString();
        }
    }
}
