// Stand-in for the host's codeplug compiler and model/option engine (BL.Operations.*), driven by Definitions.xml.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using BL.Compile.Interface;
using BL.Core.Interface;
using BL.Operations.ConfigEngine;
using BL.Operations.Method.DataStructure;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.EntityModel;
using DeviceInfo = Pritatro.Common.Communication.CommonUtil.DeviceInfo;
using DbProductFamily = Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily;

namespace BL.Operations
{
    internal static class Definitions
    {
        public static readonly XElement Root = XElement.Load(typeof(Definitions).Assembly.GetManifestResourceStream("Definitions.xml"));

        public static List<string> Versions(DbProductFamily productFamily)
        {
            return Root.Elements("Family").Single(f => (string)f.Attribute("Name") == productFamily.ToString()).Elements("Version").Select(v => v.Value).ToList();
        }
    }

    public class CompileIntegration
    {
        private static readonly CompileIntegration _singleInstance = new CompileIntegration();

        public static CompileIntegration SingleInstance
        {
            get { return _singleInstance; }
        }

        public List<ICPFieldData> ExtractFieldValueFromPBA(DbProductFamily productFamily, PbaObject pba, string fieldName, DeviceInfo devInfo = null)
        {
            return Blocks(pba).SelectMany(b => b.Fields).Where(f => f.Name == fieldName).Select(f => (ICPFieldData)new CPFieldData(f)).ToList();
        }

        public List<ValidationFieldsItem> PopulateValidationFields(List<ValidationInformation> validationInformations, DbProductFamily productFamily, PbaObject pba, DeviceInfo devInfo)
        {
            List<ValidationFieldsItem> items = new List<ValidationFieldsItem>();
            foreach (ValidationInformation information in validationInformations)
            {
                List<ValidationField> fields = new List<ValidationField>();
                foreach (DataBlock block in Blocks(pba))
                {
                    byte[] content = information.isField ? FieldContent(block, information.Name) : BlockContent(block, information);
                    if (content != null)
                    {
                        fields.Add(new ValidationField { BlockType = block.BlockType, BlockID = (ushort)block.Id, BypassMissing = information.BypassMissing, Content = content });
                    }
                }
                items.Add(new ValidationFieldsItem { Name = information.Name, validationFieldList = fields });
            }
            return items;
        }

        public bool IsSupportedCPVersion(DbProductFamily productFamily, string codeplugVersion)
        {
            return Definitions.Versions(productFamily).Contains(codeplugVersion);
        }

        public string GetBaselineCPVersion(DbProductFamily productFamily)
        {
            return Definitions.Versions(productFamily).Last();
        }

        public ICPDocument Decompile(DbProductFamily productFamily, PbaObject pba, DeviceInfo devInfo)
        {
            return new CPDocument(PbaObject.Load(pba.ToXml()));
        }

        public PbaObject Compile(ICPDocument cpDocument, PbaObject pba, DeviceInfo devInfo)
        {
            return ((CPDocument)cpDocument).Image;
        }

        internal static IEnumerable<DataBlock> Blocks(PbaObject pba)
        {
            return pba.CodeplugData.DataPartitions.SelectMany(p => p.DataBlocks);
        }

        private static byte[] FieldContent(DataBlock block, string fieldName)
        {
            PbaField field = block.Fields.FirstOrDefault(f => f.Name == fieldName);
            if (field == null)
            {
                return null;
            }
            if (field.Type == "bool")
            {
                return new byte[] { (byte)(true.Equals(field.Value) ? 1 << field.Bit : 0) };
            }
            if (field.Type == "uint")
            {
                ulong value = field.Value == null ? 0 : (ulong)field.Value;
                byte[] bytes = new byte[field.Bytes];
                for (int i = 0; i < bytes.Length; i++)
                {
                    bytes[bytes.Length - 1 - i] = (byte)(value >> (8 * i));
                }
                return bytes;
            }
            return Encoding.ASCII.GetBytes((string)field.Value ?? string.Empty);
        }

        private static byte[] BlockContent(DataBlock block, ValidationInformation information)
        {
            bool matches = information.BlockType != 0 ? block.BlockType == information.BlockType : block.Name == information.Name;
            if (!matches || block.Data == null)
            {
                return null;
            }
            int offset = Math.Min(information.OffsetInBits / 8, block.Data.Length);
            int length = information.LengthInBits == 0 ? block.Data.Length - offset : Math.Min((information.LengthInBits + 7) / 8, block.Data.Length - offset);
            return block.Data.Skip(offset).Take(length).ToArray();
        }
    }

    #region CP document of a decompiled image

    internal class CPFieldData : ICPFieldData
    {
        private readonly PbaField _field;

        public CPFieldData(PbaField field)
        {
            _field = field;
        }

        public bool IsNull
        {
            get { return _field.Value == null; }
        }

        public T GetFieldValue<T>()
        {
            return (T)Convert.ChangeType(_field.Value, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    internal class CPDocument : ICPDocument
    {
        public CPDocument(PbaObject image)
        {
            Image = image;
        }

        public PbaObject Image { get; private set; }

        public ICPBlockType this[string blockName]
        {
            get
            {
                return new CPBlockType(CompileIntegration.Blocks(Image)
                    .Where(b => b.Name == blockName).Select(b => (ICPRecord)new CPRecord(b.Fields, b.Entries)).ToList());
            }
        }
    }

    internal class CPBlockType : ICPBlockType
    {
        private readonly List<ICPRecord> _records;

        public CPBlockType(List<ICPRecord> records)
        {
            _records = records;
        }

        public ICPRecord this[int index]
        {
            get { return _records[index]; }
        }

        public IEnumerator<ICPRecord> GetEnumerator()
        {
            return _records.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    internal class CPRecord : ICPRecord
    {
        private readonly List<PbaField> _fields;

        public CPRecord(List<PbaField> fields, List<List<PbaField>> entries)
        {
            _fields = fields;
            CPListEntries = entries.Select(e => (ICPRecord)new CPRecord(e, new List<List<PbaField>>())).ToList();
        }

        public ICPField this[string fieldName]
        {
            get
            {
                PbaField field = _fields.FirstOrDefault(f => f.Name == fieldName);
                if (field == null)
                {
                    throw new KeyNotFoundException("CP field " + fieldName + " not in the image");
                }
                return new CPField(field);
            }
        }

        public IList<ICPRecord> CPListEntries { get; private set; }
    }

    internal class CPField : ICPField
    {
        private readonly PbaField _field;

        public CPField(PbaField field)
        {
            _field = field;
        }

        public object CPValue
        {
            get { return _field.Value; }
            set { _field.Value = value; }
        }
    }

    #endregion

    public class RadioData_Operations
    {
        private static readonly RadioData_Operations _singleInstance = new RadioData_Operations();

        public static RadioData_Operations SingleInstance
        {
            get { return _singleInstance; }
        }

        public bool FindAndcheckPCIFieldValue(Radio radio, Codeplug codeplug, IBLDocument doc)
        {
            IRecSet options = doc.Root.GetRecSetOfTopLevel("VirtualRadioOptions");
            IBoolField field = options == null || options.TotalNum == 0 ? null : options[0].GetField("CnvWideLabtoolExpandedMDCID_A41790") as IBoolField;
            return field != null && field.Value;
        }
    }

    public class OperationFactory
    {
        private static readonly object _instance = new Operations();

        public static object Instance
        {
            get { return _instance; }
        }
    }

    public class Operations
    {
        public MVOEntry GenerateMVOEntryFromPBA(PbaObject pba, DbProductFamily productFamily)
        {
            return new MVOEntry
            {
                Productfamily = productFamily,
                ModelNumber = CompileIntegration.SingleInstance.ExtractFieldValueFromPBA(productFamily, pba, "RadInfoGeneralModelNumber_A8539")[0].GetFieldValue<string>(),
                FlashCode = CompileIntegration.SingleInstance.ExtractFieldValueFromPBA(productFamily, pba, "RadInfoFLASHportFLASHcode_A8132")[0].GetFieldValue<string>()
            };
        }

        public IBLDocument CreateDefaultConfigurationStructure(DbProductFamily productFamily, MVOEntry mvoEntry)
        {
            return new BLDocument(Definitions.Root.Element("Document"));
        }
    }

    public class MVOProvider
    {
        private static readonly MVOProvider _singleInstance = new MVOProvider();

        public static MVOProvider SingleInstance
        {
            get { return _singleInstance; }
        }

        public IBLDocument ApplyMVO(IBLDocument doc, MVOArgs mvoArgs, BL.Constructor.Interface.ActionTypes actionType)
        {
            IRecord options = doc.Root.GetRecSetOfTopLevel("VirtualRadioOptions")[0];
            doc.Root.GetRecSetOfTopLevel("VirtualRadioModel")[0].GetField("RadInfoGeneralModelNumber_A8539").SetFieldValue(mvoArgs.MvoEntry.ModelNumber);
            options.GetField("RadInfoFLASHportFLASHcode_A8132").SetFieldValue(mvoArgs.MvoEntry.FlashCode);
            foreach (KeyValuePair<string, string> option in mvoArgs.Fields_OfOptions)
            {
                options.GetField(option.Key).SetFieldValue(option.Value);
            }
            return doc;
        }

        public List<string> GetFPSFieldsName(PACType pacType, string partNumber, BLVersion version)
        {
            return Definitions.Root.Elements("FPS").Where(s => new BLVersion((string)s.Attribute("Version")) <= version)
                .SelectMany(s => s.Elements("Field")).Select(f => f.Value).Distinct().ToList();
        }

        public List<BLVersion> GetSupportedVersions(DbProductFamily productFamily)
        {
            return Definitions.Versions(productFamily).Select(v => new BLVersion(v)).ToList();
        }
    }

    public enum PACType
    {
        PCIv3
    }
}

namespace BL.Operations.ConfigEngine
{
    public class MVOArgs
    {
        public MVOEntry MvoEntry { get; set; }
        public Dictionary<string, string> Fields_OfOptions { get; set; }
    }
}

namespace BL.Operations.Method.DataStructure
{
    public class MVOEntry
    {
        public DbProductFamily Productfamily { get; set; }
        public string ModelNumber { get; set; }
        public string FlashCode { get; set; }
    }
}

namespace BL.RadioDataHandler.Interface.DataContract
{
    // the helper imports this namespace and uses nothing from it; a namespace reaches other assemblies only with a type in it
    internal static class NamespaceMarker
    {
    }
}

namespace BL.Constructor.Interface
{
    public enum ActionTypes
    {
        EncodeIndividualRadio
    }
}
