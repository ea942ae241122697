/*
 * A command-line host that loads one radio file and runs a read, write, upgrade, restore or
 * template job, then prints the results to the console. Main picks the job from the first
 * argument. Each job except the template job creates its own SpecialLogicManager. Each also gets
 * device info from the file or builds it from the document, and then calls the manager's methods
 * in a fixed order. The printing comes last, so it shows the objects after the whole call sequence
 * has run. Describe formats the values it knows by type and XML-serializes the rest. The exit code
 * is 0 on success, 1 on any exception and 2 on a usage error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using BL.Compile.Interface.Parameters;
using BL.Core.Interface;
using BL.RFHooks;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.EntityModel;
using ProductFamily = Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily;

namespace ASTRO.CMDBLL.SpecialLogic.Host
{
    /// <summary>
    /// The host's part: loads a radio file, calls SpecialLogicManager as the radio programming application does for a job, prints what came back.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The command and the file path are required, and the password is optional. For
            // example, "read radio.xml" has two arguments and passes this check, while "read"
            // alone prints the usage text and returns 2.
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: read|write|upgrade|restore|template RADIOFILE [PASSWORD]");
                return 2;
            }
            // Load failures, unknown commands and exceptions from any job all end in the catch
            // below and give exit code 1.
            try
            {
                RadioFile radio = RadioFile.Load(args[1]);
                switch (args[0])
                {
                    case "read":
                        // A missing password is passed on as an empty string, not as null.
                        Read(radio, args.Length > 2 ? args[2] : string.Empty);
                        break;
                    case "write":
                        Write(radio);
                        break;
                    case "upgrade":
                        Upgrade(radio);
                        break;
                    case "restore":
                        Restore(radio);
                        break;
                    case "template":
                        Template(radio);
                        break;
                    default:
                        // This is thrown inside the try block, so "erase f.xml" prints
                        // "ArgumentException: unknown command erase" and exits with 1, not 2.
                        throw new ArgumentException("unknown command " + args[0]);
                }
                return 0;
            }
            catch (Exception ex)
            {
                // Newlines in the message are replaced with spaces, so each failure takes a single
                // stderr line.
                Console.Error.WriteLine(ex.GetType().Name + ": " + ex.Message.Replace(Environment.NewLine, " "));
                return 1;
            }
        }

        #region Jobs

        private static void Read(RadioFile radio, string password)
        {
            SpecialLogicManager manager = new SpecialLogicManager();
            IBLDocument doc = radio.Document;
            DeviceInfo devInfo = DeviceInfoOf(manager, radio);
            manager.ValidateRadioAfterRead(doc);
            // A file without an AstroDeviceInfo element counts as an archive read. The device info
            // used here is then the one generated from the document.
            OperationType readKind = radio.DeviceInfo == null ? OperationType.ArchiveRead : OperationType.CodeplugRead;
            // The job goes on whatever the password check returns; the result is only printed.
            Print("password valid", manager.ValidatePassword(devInfo, readKind, password, doc));

            // Cast<Package> throws if any voice announcement is not a Package, and that ends the
            // job with exit code 1.
            CruncherData cruncherData = new CruncherData
            {
                Codeplug = radio.Codeplug,
                Radio = radio.Radio,
                VAPackages = radio.Codeplug.ASTROVoiceAnnouncements.Cast<Package>().ToList()
            };
            // These populate calls share the same cruncherData, image and device info. The values
            // printed below are read only after all of them have run.
            manager.PopulateDBColumnsAfterRead(cruncherData, radio.Pba, devInfo);
            manager.PopulateDBColumnsFromDocAfterRead(cruncherData, radio.Pba, doc);
            manager.PopulateDBColumnsFromDeviceInfo(cruncherData, devInfo);
            manager.PopulatePassword2CodeplugColumn(doc, readKind, new KeyValuePair<Radio, Codeplug>(radio.Radio, radio.Codeplug), devInfo);
            manager.PopulateLanguagePackageAfterRead(radio.Codeplug, radio.Pba, doc);
            manager.PopulateVoiceAnnouncementAfterRead(cruncherData, radio.Pba, doc);
            // The device info goes to the document before PopulateColumns runs, which is the last
            // call of the read.
            manager.UpdateField_DeviceInfoToDoc(devInfo, doc);
            manager.PopulateColumns(cruncherData, doc);

            Print("language pack data", radio.Pba.LanguagePackData);
            Print("voice announcement content", cruncherData.VAPackagesContent);
            Print("write job update data", cruncherData.WriteJobUpdateData);
            Print("radio", radio.Radio);
            Print("codeplug", radio.Codeplug);
            Print("document Radios", doc.Root.GetRecSetOfTopLevel("Radios"));
            Print("device info", devInfo);
        }

        private static void Write(RadioFile radio)
        {
            SpecialLogicManager manager = new SpecialLogicManager();
            IBLDocument doc = radio.Document;
            DeviceInfo devInfo = DeviceInfoOf(manager, radio);
            ProductFamily family = (ProductFamily)radio.Radio.ProductFamily.Value;

            // The document is validated and given the password before the pre-pack update. That
            // update needs the announcement files beside the radio file, and any missing file
            // makes File.ReadAllBytes throw.
            manager.PCIValidate(doc, radio.Pba);
            manager.ApplyPasswordToBLDoc(doc, radio.Codeplug, family);
            manager.UpdateDocumentBeforePacking(doc, new PrepackData { VAContent = radio.ServerVAContent(), lastPba = radio.Pba });
            // ClonePba receives both the image as loaded and a freshly parsed copy. Everything
            // after this line works on the image it returns.
            PbaObject writePba = manager.ClonePba(family, radio.Pba, radio.CopyPba(), radio.Codeplug.ChangeIndicator, devInfo);
            ContextForWriteTarget context = ContextOf(radio, doc, writePba, WriteJobKind.NormalWrite);
            manager.ProcessLanguageBeforeWrite(context, writePba, radio.Codeplug);
            List<ValidationField> validationFields = manager.PopulateValidationFields(writePba, context, family, devInfo);
            // This is the reverse direction of the read job's update: the document feeds the
            // device info that is printed last.
            manager.UpdateField_DocToDeviceInfo(devInfo, doc);

            Print("document RadioWide", doc.Root.GetRecSetOfTopLevel("RadioWide"));
            Print("document VoiceAnnouncementWide", doc.Root.GetRecSetOfTopLevel("VoiceAnnouncementWide"));
            Print("image validation fields", writePba.ValidationFields);
            Print("image validation infos", writePba.ValidationInfos);
            Print("language pack data", writePba.LanguagePackData);
            Print("validation fields", validationFields);
            Print("device info", devInfo);
        }

        private static void Upgrade(RadioFile radio)
        {
            SpecialLogicManager manager = new SpecialLogicManager();
            IBLDocument doc = radio.Document;
            DeviceInfo devInfo = DeviceInfoOf(manager, radio);
            ProductFamily family = (ProductFamily)radio.Radio.ProductFamily.Value;
            // Upgrade needs a Target element in the file. Without one, target is null and the next
            // use of target.ChangeIndicator throws, which gives exit code 1.
            APXCodeplug target = radio.Target;
            // A fresh copy becomes the target image, while radio.Pba stays as loaded and is passed
            // as lastPba below.
            PbaObject targetPba = radio.CopyPba();
            ContextForWriteTarget context = ContextOf(radio, doc, targetPba, WriteJobKind.NormalWrite);

            bool isUpgrade = manager.IsUpgrade(target.ChangeIndicator);
            List<ValidationField> validationFields = manager.PopulateUpgradeValidationFields(targetPba, context, target.ChangeIndicator, family, devInfo);
            List<ValidationInfo> validationInfos = manager.PopulateUpgradeValidationInfosFromPBA(radio.Codeplug, target, context);
            manager.ProcessLanguageBeforeUpgrade(context, targetPba, radio.Codeplug);
            manager.UpdateDocumentBeforePacking(doc, new PrepackData
            {
                IsUpgrade = isUpgrade,
                lastPba = radio.Pba,
                EMRadioOnServer = new KeyValuePair<Radio, Codeplug>(radio.Radio, radio.Codeplug)
            });
            // UpgradeRadio gets the target codeplug, not the server codeplug, together with the
            // server's radio record.
            RadioUpgradeResult result = manager.UpgradeRadio(devInfo, targetPba, new CruncherData { Codeplug = target, Radio = radio.Radio });

            Print("is upgrade", isUpgrade);
            Print("validation fields", validationFields);
            Print("validation infos", validationInfos);
            Print("image validation infos", targetPba.ValidationInfos);
            Print("language pack data", targetPba.LanguagePackData);
            Print("document RadioWide", doc.Root.GetRecSetOfTopLevel("RadioWide"));
            Print("document Radios", doc.Root.GetRecSetOfTopLevel("Radios"));
            Print("document Language", doc.Root.GetRecSetOfTopLevel("Language"));
            // UpdateData may be null, and in that case "(none)" is printed.
            Print("memory images", result.UpdateData == null ? null : result.UpdateData.MemoryImages);
            Print("target extended fields", target.ExtendedFields);
            Print("device info", devInfo);
        }

        private static void Restore(RadioFile radio)
        {
            SpecialLogicManager manager = new SpecialLogicManager();
            DeviceInfo devInfo = DeviceInfoOf(manager, radio);
            ProductFamily family = (ProductFamily)radio.Radio.ProductFamily.Value;
            // Without a Target element, the restore runs against the server codeplug.
            APXCodeplug target = radio.Target ?? radio.Codeplug;

            bool notSupported = manager.DoesntSupportDirectlyModifyPba(family, target.CodeplugVersion);
            Print("doesn't support directly modify pba", notSupported);
            // When direct image modification is not supported, only the flag is printed and no
            // image is built.
            if (notSupported)
            {
                return;
            }
            // The restore context has no document, a fresh image copy and the Restore job kind.
            ContextForWriteTarget context = ContextOf(radio, null, radio.CopyPba(), WriteJobKind.Restore);
            List<ValidationInfo> validationInfos = manager.PopulateValidationInfosFromPBA(target, context);
            PbaObject restoredPba = manager.ModifyTargetPbaObject_forRestoreJob(family, context.TargetPba,
                new InputParamForModifyPba_ForRestoreJob { TargetCodeplug = target }, devInfo);
            // The context is pointed at the restored image, so the language and validation calls
            // see the same image through both the context and their own argument.
            context.TargetPba = restoredPba;
            manager.ProcessLanguageBeforeWrite(context, restoredPba, radio.Codeplug);
            List<ValidationField> validationFields = manager.PopulateValidationFields(restoredPba, context, family, devInfo);

            Print("validation infos", validationInfos);
            Print("restored image", restoredPba.ToXml());
            Print("image validation fields", restoredPba.ValidationFields);
            Print("image validation infos", restoredPba.ValidationInfos);
            Print("language pack data", restoredPba.LanguagePackData);
            Print("validation fields", validationFields);
        }

        private static void Template(RadioFile radio)
        {
            IBLDocument doc = radio.Document;
            // If the codeplug's template is not an APXTemplate, an empty one is filled instead.
            APXTemplate template = radio.Codeplug.Template as APXTemplate ?? new APXTemplate();
            // The profile and system arrays come from the document and are then filled from the
            // template. After that, the template columns are filled from the document.
            APXDataProfile[] dataProfiles = Utility.PopulateDataProfiles(doc);
            APXRadioSystem[] radioSystems = Utility.PopulateSystems(doc);
            Utility.PopulateDataProfilesFromCodeplug(dataProfiles, template);
            Utility.PopulateRadioSystemsFromCodeplug(radioSystems, template);
            Utility.PopulateTemplateColumnsHelper(template, doc);
            Print("template", template);
        }

        #endregion

        #region Host data

        private static DeviceInfo DeviceInfoOf(SpecialLogicManager manager, RadioFile radio)
        {
            // Casting a null AstroDeviceInfo gives null, so a file without device info falls back
            // to device info generated from its document.
            return (DeviceInfo)radio.DeviceInfo ?? manager.GenerateDeviceInfofromBLDocument(radio.Document);
        }

        /// <summary>
        /// The write context as the host builds it: the target codeplug is the file's Target where it has one.
        /// </summary>
        public static ContextForWriteTarget ContextOf(RadioFile radio, IBLDocument doc, PbaObject targetPba, WriteJobKind jobKind)
        {
            // When there is no Target, the uuid is compared with itself, so LanguagePackNotChanged
            // comes out true.
            APXCodeplug target = radio.Target ?? radio.Codeplug;
            return new ContextForWriteTarget
            {
                Document = doc,
                TargetPba = targetPba,
                ProductFamily = (ProductFamily)radio.Radio.ProductFamily.Value,
                JobKind = jobKind,
                LanguagePackNotChanged = target.LanguagePackUuid == radio.Codeplug.LanguagePackUuid,
                TargetCodeplug = target,
                CurrentRadio = radio.Radio,
                CurrentPba = radio.Pba
            };
        }

        #endregion

        #region Printing

        private static void Print(string title, object value)
        {
            Console.WriteLine("== " + title);
            Console.WriteLine(Describe(value));
        }

        private static string Describe(object value)
        {
            // Every later branch dereferences value, so null is handled first.
            if (value == null)
            {
                return "(none)";
            }
            // The checks go from specific types to general ones. Anything they do not match falls
            // through to XML serialization at the end.
            if (value is string || value is bool || value is System.Xml.Linq.XElement)
            {
                return value.ToString();
            }
            if (value is BLRecSet)
            {
                return ((BLRecSet)value).ToXml().ToString();
            }
            if (value is Dictionary<Package, byte[]>)
            {
                // Each package becomes one line. For example, package "va1" with bytes 0x0A, 0xFF
                // prints "va1: 0AFF", since Convert.ToHexString gives uppercase hex with no
                // separators.
                return string.Join(Environment.NewLine, ((Dictionary<Package, byte[]>)value).Select(c => c.Key.PackageName + ": " + Convert.ToHexString(c.Value)));
            }
            if (value is IEnumerable<ValidationField>)
            {
                // For example, BlockType 26, BlockID 3 and content 0x01, 0x02 with BypassMissing
                // set print "block 0x1A id 3: 0102 bypass-missing". The wired-job flag appears
                // whenever the value is present, even when that value is false.
                return string.Join(Environment.NewLine, ((IEnumerable<ValidationField>)value).Select(f => string.Format(
                    "block 0x{0:X} id {1}: {2}{3}{4}{5}", f.BlockType, f.BlockID, Convert.ToHexString(f.Content),
                    f.BypassMissing ? " bypass-missing" : string.Empty, f.BypassValidateWiredJob.HasValue ? " bypass-wired-job" : string.Empty,
                    f.ErrorToThrow == null ? string.Empty : " error " + f.ErrorToThrow)));
            }
            if (value is IEnumerable<ValidationInfo>)
            {
                // Each info prints as "Name = Value (Method)", one per line.
                return string.Join(Environment.NewLine, ((IEnumerable<ValidationInfo>)value).Select(i => i.Name + " = " + i.Value + " (" + i.Method + ")"));
            }
            if (value is IEnumerable<AstroMemoryImage>)
            {
                return string.Join(Environment.NewLine, ((IEnumerable<AstroMemoryImage>)value).Select(i => i.FileType + " " + i.FileTypeId + " " + i.FileUuid));
            }
            if (value is LanguagePackData)
            {
                LanguagePackData data = (LanguagePackData)value;
                // The model type comes first, then one line per pack. Entries that are not
                // AstroFilePackInfo are skipped by OfType.
                return data.ModelType + Environment.NewLine + string.Join(Environment.NewLine, data.LanguagePacks.OfType<AstroFilePackInfo>()
                    .Select(p => "source '" + p.sourceFilePath + "' radio file '" + p.radioFilePath + "' flash port " + p.isFlashPortUpgradeLP));
            }
            StringBuilder text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            {
                // An empty prefix mapped to an empty namespace keeps the serializer from adding
                // its default xsi and xsd attributes.
                XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                namespaces.Add(string.Empty, string.Empty);
                // A type that XmlSerializer cannot handle throws here, and Main reports that as
                // exit code 1.
                new XmlSerializer(value.GetType()).Serialize(writer, value, namespaces);
            }
            return text.ToString();
        }

        #endregion
    }
}
