// Stand-in for the host's BL document engine (BL.Core.Interface, BL.Core.Service): an XML-loaded codeplug document.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace BL.Core.Interface
{
    public interface IBLDocument
    {
        IRecord Root { get; }
        IRecord CurRadio { get; }
        string CodeplugVersion { get; }
    }

    public interface INode
    {
        bool TieredOut { get; }
    }

    public interface INodePath
    {
        IRecSet GetRecSetOfTopLevel(string recSetName);
        IField GetField(string fieldName);
    }

    public interface IRecord : INode, INodePath
    {
        INode GetChild(string name);
        IRecSet GetRecSetByAbsOrRelPath(string path);
        IRecSet GetRecSetFromSelf(string path);
        IRecord GetRadioIdentityModelOptionRecord(string recSetName);
    }

    public interface IRecSetOperation
    {
        IRecord AppendRecordWoChildSet();
        IRecord AppendRecordWiChildSet();
    }

    public interface IRecSet : INode, IRecSetOperation, IEnumerable<IRecord>
    {
        int TotalNum { get; }
        IRecord this[int index] { get; }
        INode[] Children { get; }
    }

    public interface IField : INode
    {
        string StrValueCultureInsensitive { get; }
        void SetFieldValue(object value);
    }

    public interface IStrField : IField
    {
        string Value { get; set; }
        bool Valid { get; }
    }

    public interface IListField : IField
    {
        string Value { get; set; }
        IValueChoiceMap ValueChoiceMap { get; }
    }

    public interface IValueChoiceMap
    {
        int FindCPValueByStringValue(string stringValue);
    }

    public interface IBoolField : IField
    {
        bool Value { get; set; }
    }

    public interface IIntegerField : IField
    {
        int Value { get; set; }
    }

    public interface IRefField : IField
    {
        IRecord SelRecord { get; }
    }

    public interface IBinaryField : IField
    {
        byte[] BinValue { get; set; }
    }

    public enum DocumentMode
    {
        Edit,
        Construct
    }

    /// <summary>
    /// The codeplug document: top-level RecSets under Root, loaded from a Document element.
    /// </summary>
    public class BLDocument : IBLDocument
    {
        private readonly BLRecord _root;

        public BLDocument(XElement documentElement)
        {
            CodeplugVersion = (string)documentElement.Attribute("CodeplugVersion");
            _root = new BLRecord(this, documentElement, true);
        }

        public IRecord Root
        {
            get { return _root; }
        }

        public IRecord CurRadio
        {
            get
            {
                IRecSet radios = _root.GetRecSetOfTopLevel("Radios");
                return radios == null ? null : radios[0];
            }
        }

        public string CodeplugVersion { get; private set; }

        public DocumentMode Mode { get; set; }
    }

    public class BLRecord : IRecord
    {
        private readonly BLDocument _document;
        private readonly List<BLField> _fields = new List<BLField>();
        private readonly List<BLRecSet> _recSets = new List<BLRecSet>();

        public BLRecord(BLDocument document, XElement element, bool withChildSets)
        {
            _document = document;
            TieredOut = (bool?)element.Attribute("TieredOut") ?? false;
            foreach (XElement fieldElement in element.Elements("Field"))
            {
                _fields.Add(new BLField(document, fieldElement));
            }
            if (withChildSets)
            {
                foreach (XElement recSetElement in element.Elements("RecSet"))
                {
                    _recSets.Add(new BLRecSet(document, recSetElement));
                }
            }
        }

        public bool TieredOut { get; private set; }

        public INode GetChild(string name)
        {
            return (INode)GetField(name) ?? GetRecSetFromSelf(name);
        }

        public IField GetField(string fieldName)
        {
            return _fields.FirstOrDefault(f => f.Name == fieldName);
        }

        public IRecSet GetRecSetFromSelf(string path)
        {
            return _recSets.FirstOrDefault(r => r.Name == path);
        }

        public IRecSet GetRecSetByAbsOrRelPath(string path)
        {
            return path.StartsWith("/") ? GetRecSetOfTopLevel(path.Substring(1)) : GetRecSetFromSelf(path);
        }

        public IRecSet GetRecSetOfTopLevel(string recSetName)
        {
            return ((BLRecord)_document.Root).GetRecSetFromSelf(recSetName);
        }

        public IRecord GetRadioIdentityModelOptionRecord(string recSetName)
        {
            IRecSet recSet = GetRecSetOfTopLevel(recSetName);
            return recSet == null ? null : recSet[0];
        }

        public XElement ToXml()
        {
            return new XElement("Record", _fields.Select(f => f.ToXml()), _recSets.Select(r => r.ToXml()));
        }
    }

    public class BLRecSet : IRecSet
    {
        private readonly BLDocument _document;
        private readonly XElement _newRecord;
        private readonly List<IRecord> _records = new List<IRecord>();

        public BLRecSet(BLDocument document, XElement element)
        {
            _document = document;
            Name = (string)element.Attribute("Name");
            TieredOut = (bool?)element.Attribute("TieredOut") ?? false;
            _newRecord = element.Element("New");
            foreach (XElement recordElement in element.Elements("Record"))
            {
                _records.Add(new BLRecord(document, recordElement, true));
            }
        }

        public string Name { get; private set; }

        public bool TieredOut { get; private set; }

        public int TotalNum
        {
            get { return _records.Count; }
        }

        public IRecord this[int index]
        {
            get { return index < _records.Count ? _records[index] : null; }
        }

        public INode[] Children
        {
            get { return _records.ToArray(); }
        }

        public IRecord AppendRecordWoChildSet()
        {
            return Append(false);
        }

        public IRecord AppendRecordWiChildSet()
        {
            return Append(true);
        }

        private IRecord Append(bool withChildSets)
        {
            if (_newRecord == null)
            {
                throw new InvalidOperationException("RecSet " + Name + " has no record template");
            }
            BLRecord record = new BLRecord(_document, _newRecord, withChildSets);
            _records.Add(record);
            return record;
        }

        public XElement ToXml()
        {
            return new XElement("RecSet", new XAttribute("Name", Name), _records.Select(r => ((BLRecord)r).ToXml()));
        }

        public IEnumerator<IRecord> GetEnumerator()
        {
            return _records.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// One field class for every field interface; the value is kept as a string.
    /// </summary>
    public class BLField : IStrField, IListField, IBoolField, IIntegerField, IRefField, IBinaryField, IValueChoiceMap
    {
        private readonly BLDocument _document;
        private readonly string _reference;
        private readonly Dictionary<string, int> _choices = new Dictionary<string, int>();

        public BLField(BLDocument document, XElement element)
        {
            _document = document;
            Name = (string)element.Attribute("Name");
            Text = (string)element.Attribute("Value") ?? string.Empty;
            _reference = (string)element.Attribute("Ref");
            TieredOut = (bool?)element.Attribute("TieredOut") ?? false;
            string choices = (string)element.Attribute("Choices");
            if (!string.IsNullOrEmpty(choices))
            {
                foreach (string choice in choices.Split(','))
                {
                    string[] pair = choice.Split('=');
                    _choices[pair[0]] = int.Parse(pair[1], CultureInfo.InvariantCulture);
                }
            }
        }

        public string Name { get; private set; }

        public string Text { get; set; }

        public bool TieredOut { get; private set; }

        public bool Valid
        {
            get { return !string.IsNullOrEmpty(Text); }
        }

        public string StrValueCultureInsensitive
        {
            get { return Text; }
        }

        public void SetFieldValue(object value)
        {
            byte[] bytes = value as byte[];
            Text = bytes != null ? Convert.ToHexString(bytes) : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        string IStrField.Value
        {
            get { return Text; }
            set { Text = value ?? string.Empty; }
        }

        string IListField.Value
        {
            get { return Text; }
            set { Text = value ?? string.Empty; }
        }

        public IValueChoiceMap ValueChoiceMap
        {
            get { return this; }
        }

        public int FindCPValueByStringValue(string stringValue)
        {
            int cpValue;
            if (stringValue == null || !_choices.TryGetValue(stringValue, out cpValue))
            {
                throw new KeyNotFoundException("Field " + Name + " has no choice " + stringValue);
            }
            return cpValue;
        }

        bool IBoolField.Value
        {
            get { return Valid && bool.Parse(Text); }
            set { Text = value.ToString(); }
        }

        int IIntegerField.Value
        {
            get
            {
                if (_choices.Count > 0)
                {
                    return FindCPValueByStringValue(Text);
                }
                return Valid ? int.Parse(Text, CultureInfo.InvariantCulture) : 0;
            }
            set { Text = value.ToString(CultureInfo.InvariantCulture); }
        }

        public IRecord SelRecord
        {
            get
            {
                string[] parts = _reference.Split('/');
                return _document.Root.GetRecSetOfTopLevel(parts[0])[int.Parse(parts[1], CultureInfo.InvariantCulture)];
            }
        }

        public XElement ToXml()
        {
            return new XElement("Field", new XAttribute("Name", Name), new XAttribute("Value", Text));
        }

        public byte[] BinValue
        {
            get { return Convert.FromHexString(Text); }
            set { Text = Convert.ToHexString(value); }
        }
    }

    public class BLVersion
    {
        private readonly int[] _numbers;

        public BLVersion(string version)
        {
            _numbers = Regex.Matches(version ?? string.Empty, @"\d+").Select(m => int.Parse(m.Value, CultureInfo.InvariantCulture)).ToArray();
        }

        private static int Compare(BLVersion left, BLVersion right)
        {
            for (int i = 0; i < Math.Min(left._numbers.Length, right._numbers.Length); i++)
            {
                if (left._numbers[i] != right._numbers[i])
                {
                    return left._numbers[i].CompareTo(right._numbers[i]);
                }
            }
            return left._numbers.Length.CompareTo(right._numbers.Length);
        }

        public static bool operator >=(BLVersion left, BLVersion right)
        {
            return Compare(left, right) >= 0;
        }

        public static bool operator <=(BLVersion left, BLVersion right)
        {
            return Compare(left, right) <= 0;
        }
    }
}

namespace BL.Core.Service
{
    using BL.Core.Interface;

    public class DocumentFactorySingleTon
    {
        private static readonly IDocumentFactory _factory = new DocumentFactory();

        public static IDocumentFactory Factory
        {
            get { return _factory; }
        }
    }

    public interface IDocumentFactory
    {
        void BeginConstructDocument(IBLDocument doc);
        void BeginEditDocument(IBLDocument doc);
    }

    public class DocumentFactory : IDocumentFactory
    {
        public void BeginConstructDocument(IBLDocument doc)
        {
            ((BLDocument)doc).Mode = DocumentMode.Construct;
        }

        public void BeginEditDocument(IBLDocument doc)
        {
            ((BLDocument)doc).Mode = DocumentMode.Edit;
        }
    }
}
