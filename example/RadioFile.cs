using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using BL.Core.Interface;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.EntityModel;

namespace ASTRO.CMDBLL.SpecialLogic.Host
{
    /// <summary>
    /// One radio as the host has it: the codeplug document, the radio image, the device and the server's records.
    /// </summary>
    public class RadioFile
    {
        private XElement _pbaElement;

        public string Folder { get; private set; }
        public BLDocument Document { get; private set; }
        public PbaObject Pba { get; private set; }
        public AstroDeviceInfo DeviceInfo { get; set; }
        public APXRadio Radio { get; private set; }
        public APXCodeplug Codeplug { get; private set; }
        public APXCodeplug Target { get; private set; }

        public static RadioFile Load(string path)
        {
            XElement root = XElement.Load(path);
            RadioFile radioFile = new RadioFile();
            radioFile.Folder = Path.GetDirectoryName(Path.GetFullPath(path));
            radioFile.Document = new BLDocument(root.Element("Document"));
            radioFile._pbaElement = root.Element("Pba");
            radioFile.Pba = PbaObject.Load(radioFile._pbaElement);
            radioFile.DeviceInfo = Deserialize<AstroDeviceInfo>(root.Element("AstroDeviceInfo"));
            radioFile.Radio = Deserialize<APXRadio>(root.Element("APXRadio"));
            radioFile.Codeplug = Deserialize<APXCodeplug>(root.Element("APXCodeplug"));
            XElement target = root.Element("Target");
            radioFile.Target = target == null ? null : Deserialize<APXCodeplug>(target.Element("APXCodeplug"));
            return radioFile;
        }

        /// <summary>
        /// A fresh copy of the radio's image, as the host compiles it for a write.
        /// </summary>
        public PbaObject CopyPba()
        {
            return PbaObject.Load(_pbaElement);
        }

        /// <summary>
        /// The content of the server codeplug's voice announcements: each package's file beside the radio file.
        /// </summary>
        public Dictionary<Package, byte[]> ServerVAContent()
        {
            return Codeplug.ASTROVoiceAnnouncements.Where(va => va.RMFile != null)
                .ToDictionary(va => (Package)va, va => File.ReadAllBytes(Path.Combine(Folder, va.RMFile.Url)));
        }

        private static T Deserialize<T>(XElement element) where T : class
        {
            return element == null ? null : (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(element.ToString()));
        }
    }
}
