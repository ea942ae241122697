// Stand-in for the host's common libraries (Pritatro.Common.*, CommonError): errors, device info and the radio image (PBA).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using CommonError;

namespace Pritatro.Common.CustomException
{
    public class CommonException : Exception
    {
        public CommonException(CommonErrorCode errorCode)
            : base(errorCode.ToString())
        {
            ErrorCode = errorCode;
        }

        public CommonException(CommonErrorCodeEx errorCode)
            : base(errorCode.ToString())
        {
            ErrorCode = errorCode;
        }

        public Enum ErrorCode { get; private set; }
    }

    public enum CommonErrorCode
    {
        EXTENDED_UHF_IN_PCI_NOT_MATCH_WITH_FPS,
        ULP_IN_PCI_NOT_MATCH_WITH_FPS,
        Expanded_MDCID_IN_PCI_NOT_MATCH_WITH_FPS,
        EMERGENCY_CALL_INDICATION_IN_PCI_NOT_MATCH_WITH_FPS,
        EMERGENCY_REVERT_IN_PCI_NOT_MATCH_WITH_FPS,
        MAN_DOWN_PERSONALITY_CONFIGURABLE_IN_PCI_NOT_MATCH_WITH_FPS,
        EMERGENCY_HOTMIC_IN_PCI_NOT_MATCH_WITH_FPS,
        AUDIBLE_EMERGENCY_BEACON_IN_PCI_NOT_MATCH_WITH_FPS,
        ABR_IN_PCI_NOT_MATCH_WITH_FPS,
        MARITIME_IN_PCI_NOT_MATCH_WITH_FPS,
        MULTIFUNC_KEY_EMER_CALL_IN_PCI_NOT_MATCH_WITH_FPS,
        PASS_ALARM_IN_PCI_NOT_MATCH_WITH_FPS,
        AUDIO_ENHANCEMENT_IN_PCI_NOT_MATCH_WITH_FPS,
        PERSONEL_ACCOUNTABILITY_IN_PCI_NOT_MATCH_WITH_FPS,
        CONSOLIDATED_ACTION_ENHANCEMENT_IN_PCI_NOT_MATCH_WITH_FPS,
        USER_SELECTABLE_PL_ENHANCEMENT_IN_PCI_NOT_MATCH_WITH_FPS,
        ENHANCED_ARS_IN_PCI_NOT_MATCH_WITH_FPS,
        ZONE_CLONE_CAPABLE_IN_PCI_NOT_MATCH_WITH_FPS,
        EMERGENCY_CALL_ONLY_WITH_HOTMIC_IN_PCI_NOT_MATCH_WITH_FPS,
        APX_SINGLE_TONE_CAPABLE_IN_PCI_NOT_MATCH_WITH_FPS,
        INTELLIGENT_PRIORITY_SCAN_CAPABLE_IN_PCI_NOT_MATCH_WITH_FPS,
        PCI_ACTIVE_MIC_FOR_BLUETOOTH_IN_PCI_NOT_MATCH_WITH_FPS,
        LIMITEDISSIDVRS_IN_PCI_NOT_MATCH_WITH_FPS,
        EMERGENCYCALLTERMINATION_IN_PCI_NOT_MATCH_WITH_FPS,
        DYNAMIC_ZONE_SCAN_IN_PCI_NOT_MATCH_WITH_FPS,
        MOSCADACE3000_IN_PCI_NOT_MATCH_WITH_FPS,
        DVRSTURNKINGSTATUS_IN_PCI_NOT_MATCH_WITH_FPS,
        PCI_DISABLE_WIND_NOISE_SPEAKER,
        ExtendedFrequencyRangeFlag_IN_PCI_NOT_MATCH_WITH_FPS
    }
}

namespace CommonError
{
    public enum CommonErrorCodeEx
    {
        Msg__ASTROWrongPassword,
        Msg__ASTRORadioInhibited,
        Msg__ASTRORadioKilled
    }
}

namespace Pritatro.Common.RadioSyncAlgorithm
{
    public enum AstroSystemType
    {
        Conventional,
        Trunking
    }

    public enum AstroSystemSubType
    {
        ASTRO = 0,
        MDC = 1,
        MDC_ASTRO = 2,
        QCII = 3,
        ASTRO25 = 4,
        TypeII = 5,
        DVRS = 6
    }
}

namespace Pritatro.Common.Communication.CommonUtil
{
    public enum ProductFamily
    {
        APX_MIDDLE
    }

    public enum OperationType
    {
        CodeplugRead,
        ArchiveRead
    }

    [Serializable]
    public class DeviceInfo
    {
        public string CodeplugVersion { get; set; }
    }

    [Serializable]
    public class AstroDeviceInfo : DeviceInfo
    {
        public ProductFamily Family { get; set; }
        public string ModelNumber { get; set; }
        public string SerialNumber { get; set; }
        public ConnectionInfo ConnectionInfo { get; set; }
        public string SoftwareVersion { get; set; }
        public byte[] ESN { get; set; }
        public string RadioBBFSuiteVersion { get; set; }
        public string DspVersion { get; set; }
        public string MaceFlashVersion { get; set; }
        public string PsdtVersion { get; set; }
        public string OptionBoardHardwareHostVersion { get; set; }
        public string ConsoletteBoardHardwareHostVersion { get; set; }
        public string OptionBoardHardwareType { get; set; }
        public string ConsoletteBoardHardwareType { get; set; }
        public bool OptionBoardHardwareNotPresentFlag { get; set; }
        public string MaceSecureHardwareVersion { get; set; }
        public string MaceSecureHardwareType { get; set; }
        public string BootloaderVersion { get; set; }
        public string TuneVersion { get; set; }
        public string OptionBoardName { get; set; }
    }

    [Serializable]
    public class ConnectionInfo
    {
        public string UniqueAddress { get; set; }
    }

    public class RadioUpgradeResult
    {
        public UpdateDeviceData UpdateData { get; set; }
    }

    public class UpdateDeviceData
    {
        public List<AstroMemoryImage> MemoryImages { get; } = new List<AstroMemoryImage>();
    }

    public class RadioImage
    {
        public enum UpdateFileType
        {
            RadioBBFSuite,
            HostFirmware,
            DSPFirmware,
            PSDTFile,
            MACEFirmware,
            OptionBoard,
            ConsoletteBoard
        }
    }

    public class AstroMemoryImage : RadioImage
    {
        public AstroMemoryImage(UpdateFileType fileType, string fileUuid, string fileTypeId = null)
        {
            FileType = fileType;
            FileUuid = fileUuid;
            FileTypeId = fileTypeId;
        }

        public UpdateFileType FileType { get; private set; }
        public string FileUuid { get; private set; }
        public string FileTypeId { get; private set; }
    }
}

namespace Pritatro.Common.Communication.Pba
{
    /// <summary>
    /// The radio image: partitions of blocks, each with raw Data bytes, CP fields and list entries.
    /// </summary>
    public class PbaObject
    {
        public CodeplugData CodeplugData { get; set; } = new CodeplugData();
        public LanguagePackData LanguagePackData { get; set; }
        public List<ValidationField> ValidationFields { get; set; } = new List<ValidationField>();
        public List<ValidationInfo> ValidationInfos { get; set; } = new List<ValidationInfo>();

        public IshItemCollection GetCodeplugInIshItemCollection()
        {
            IshItemCollection items = new IshItemCollection();
            foreach (DataPartition partition in CodeplugData.DataPartitions)
            {
                foreach (DataBlock block in partition.DataBlocks.Where(b => b.Data != null))
                {
                    items[new IshHeader(partition.PartitionID, block.BlockType, block.Id)] = new IshItem { Data = block.Data };
                }
            }
            return items;
        }

        public static PbaObject Load(XElement pbaElement)
        {
            PbaObject pba = new PbaObject();
            foreach (XElement partitionElement in pbaElement.Elements("Partition"))
            {
                DataPartition partition = new DataPartition { PartitionID = ParseNumber((string)partitionElement.Attribute("Id")) };
                foreach (XElement blockElement in partitionElement.Elements("Block"))
                {
                    string data = (string)blockElement.Attribute("Data");
                    DataBlock block = new DataBlock
                    {
                        BlockType = ParseNumber((string)blockElement.Attribute("Type")),
                        Id = ParseNumber((string)blockElement.Attribute("Id") ?? "0"),
                        Name = (string)blockElement.Attribute("Name"),
                        Data = data == null ? null : Convert.FromHexString(data),
                        Fields = blockElement.Elements("Field").Select(f => new PbaField(f)).ToList(),
                        Entries = blockElement.Elements("Entry").Select(e => e.Elements("Field").Select(f => new PbaField(f)).ToList()).ToList()
                    };
                    partition.DataBlocks.Add(block);
                }
                pba.CodeplugData.DataPartitions.Add(partition);
            }
            List<XElement> languagePacks = pbaElement.Elements("LanguagePack").ToList();
            if (languagePacks.Count > 0)
            {
                pba.LanguagePackData = new LanguagePackData(ModelType.Radio);
                foreach (XElement languagePack in languagePacks)
                {
                    pba.LanguagePackData.LanguagePacks.Add(new AstroFilePackInfo { radioFilePath = (string)languagePack.Attribute("RadioFile") });
                }
            }
            return pba;
        }

        public XElement ToXml()
        {
            XElement pbaElement = new XElement("Pba");
            foreach (DataPartition partition in CodeplugData.DataPartitions)
            {
                XElement partitionElement = new XElement("Partition", new XAttribute("Id", "0x" + partition.PartitionID.ToString("X")));
                foreach (DataBlock block in partition.DataBlocks)
                {
                    partitionElement.Add(new XElement("Block",
                        new XAttribute("Type", "0x" + block.BlockType.ToString("X")),
                        new XAttribute("Id", block.Id),
                        block.Name == null ? null : new XAttribute("Name", block.Name),
                        block.Data == null ? null : new XAttribute("Data", Convert.ToHexString(block.Data)),
                        block.Fields.Select(f => f.ToXml()),
                        block.Entries.Select(e => new XElement("Entry", e.Select(f => f.ToXml())))));
                }
                pbaElement.Add(partitionElement);
            }
            if (LanguagePackData != null)
            {
                foreach (AstroFilePackInfo languagePack in LanguagePackData.LanguagePacks.OfType<AstroFilePackInfo>().Where(p => p.radioFilePath != null))
                {
                    pbaElement.Add(new XElement("LanguagePack", new XAttribute("RadioFile", languagePack.radioFilePath)));
                }
            }
            return pbaElement;
        }

        private static int ParseNumber(string text)
        {
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? int.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)
                : int.Parse(text, CultureInfo.InvariantCulture);
        }
    }

    public class CodeplugData
    {
        public List<DataPartition> DataPartitions { get; set; } = new List<DataPartition>();
    }

    public class DataPartition
    {
        public int PartitionID { get; set; }
        public List<DataBlock> DataBlocks { get; set; } = new List<DataBlock>();
    }

    public class DataBlock
    {
        public int BlockType { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public byte[] Data { get; set; }
        public List<PbaField> Fields { get; set; } = new List<PbaField>();
        public List<List<PbaField>> Entries { get; set; } = new List<List<PbaField>>();

        public int LegthInBits
        {
            get { return Data == null ? 0 : Data.Length * 8; }
        }
    }

    /// <summary>
    /// A CP field of a block: its value is a bool, a ulong or a string (null when it has none).
    /// </summary>
    public class PbaField
    {
        private object _value;

        public PbaField(XElement element)
        {
            Name = (string)element.Attribute("Name");
            Type = (string)element.Attribute("Type") ?? "string";
            Bit = (int?)element.Attribute("Bit") ?? 0;
            Bytes = (int?)element.Attribute("Bytes") ?? 1;
            Value = (string)element.Attribute("Value");
        }

        public string Name { get; private set; }
        public string Type { get; private set; }
        public int Bit { get; private set; }
        public int Bytes { get; private set; }

        public object Value
        {
            get { return _value; }
            set
            {
                if (value == null)
                {
                    _value = null;
                }
                else if (Type == "bool")
                {
                    _value = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                }
                else if (Type == "uint")
                {
                    _value = Convert.ToUInt64(value, CultureInfo.InvariantCulture);
                }
                else
                {
                    _value = Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            }
        }

        public XElement ToXml()
        {
            return new XElement("Field", new XAttribute("Name", Name), new XAttribute("Type", Type),
                _value == null ? null : new XAttribute("Value", Convert.ToString(_value, CultureInfo.InvariantCulture)),
                new XAttribute("Bit", Bit), new XAttribute("Bytes", Bytes));
        }
    }

    public class IshItemCollection : Dictionary<IshHeader, IshItem>
    {
        public bool ContainsHeader(IshHeader header)
        {
            return ContainsKey(header);
        }
    }

    public class IshHeader
    {
        public IshHeader(int partitionId, int ishType, int index)
        {
            PartitionId = partitionId;
            IshType = ishType;
            Index = index;
        }

        public int PartitionId { get; private set; }
        public int IshType { get; private set; }
        public int Index { get; private set; }

        public override bool Equals(object obj)
        {
            IshHeader other = obj as IshHeader;
            return other != null && other.PartitionId == PartitionId && other.IshType == IshType && other.Index == Index;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(PartitionId, IshType, Index);
        }
    }

    public class IshItem
    {
        public byte[] Data { get; set; }
    }

    public class ValidationField
    {
        public ValidationField()
        {
        }

        public ValidationField(ValidationField source)
        {
            BlockType = source.BlockType;
            BlockID = source.BlockID;
            Content = source.Content == null ? null : (byte[])source.Content.Clone();
            BypassMissing = source.BypassMissing;
            ErrorToThrow = source.ErrorToThrow;
            BypassValidateWiredJob = source.BypassValidateWiredJob;
        }

        public int BlockType { get; set; }
        public ushort BlockID { get; set; }
        public byte[] Content { get; set; }
        public bool BypassMissing { get; set; }
        public CommonErrorCodeEx? ErrorToThrow { get; set; }
        public ValidateCode? BypassValidateWiredJob { get; set; }
    }

    public enum ValidateCode
    {
        NotValidate
    }

    public class ValidationInfo
    {
        public ValidationInfo(string name, string value, ValidationMethod method)
        {
            Name = name;
            Value = value;
            Method = method;
        }

        public string Name { get; private set; }
        public string Value { get; private set; }
        public ValidationMethod Method { get; private set; }
    }

    public enum ValidationMethod
    {
        PbaVersion,
        RuleEngine,
        FirmwareUpgrade,
        LanguagePackInfo
    }

    public enum ModelType
    {
        Radio,
        ControlStation
    }

    public class LanguagePackData
    {
        public LanguagePackData(ModelType modelType)
        {
            ModelType = modelType;
        }

        public ModelType ModelType { get; private set; }
        public List<LanguagePackBase> LanguagePacks { get; } = new List<LanguagePackBase>();
    }

    public class LanguagePackBase
    {
    }

    public class AstroFilePackInfo : LanguagePackBase
    {
        public string sourceFilePath { get; set; }
        public bool isFlashPortUpgradeLP { get; set; }
        public string radioFilePath { get; set; }
    }
}
