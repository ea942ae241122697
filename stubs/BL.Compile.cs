// Stand-in for the host's codeplug compiler interfaces (BL.Compile.Interface) and its write-job context (.Parameters).
using System.Collections.Generic;
using BL.Core.Interface;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.EntityModel;
using DbProductFamily = Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily;

namespace BL.Compile.Interface
{
    public interface ICPFieldData
    {
        T GetFieldValue<T>();
        bool IsNull { get; }
    }

    public interface ICPDocument
    {
        ICPBlockType this[string blockName] { get; }
    }

    public interface ICPBlockType : IEnumerable<ICPRecord>
    {
        ICPRecord this[int index] { get; }
    }

    public interface ICPRecord
    {
        ICPField this[string fieldName] { get; }
        IList<ICPRecord> CPListEntries { get; }
    }

    public interface ICPField
    {
        object CPValue { get; set; }
    }

    public class ValidationInformation
    {
        public string Name { get; set; }
        public bool isField { get; set; }
        public bool BypassMissing { get; set; }
        public int BlockType { get; set; }
        public int LengthInBits { get; set; }
        public int OffsetInBits { get; set; }
        public int LastOffsetInBits { get; set; }
    }

    public class ValidationFieldsItem
    {
        public string Name { get; set; }
        public List<ValidationField> validationFieldList { get; set; }
    }
}

namespace BL.Compile.Interface.Parameters
{
    public enum WriteJobKind
    {
        NormalWrite,
        Restore
    }

    /// <summary>
    /// What the host knows of a write job: the document (null for a restore), the target image and codeplug, the current radio.
    /// </summary>
    public class ContextForWriteTarget
    {
        public IBLDocument Document { get; set; }
        public PbaObject TargetPba { get; set; }
        public DbProductFamily ProductFamily { get; set; }
        public WriteJobKind JobKind { get; set; }
        public bool LanguagePackNotChanged { get; set; }
        public Codeplug TargetCodeplug { get; set; }
        public Radio CurrentRadio { get; set; }
        public PbaObject CurrentPba { get; set; }
    }

    public class ContextForWriteTargetHelper
    {
        public static IBLDocument GetBLDocument(ContextForWriteTarget context)
        {
            return context.Document;
        }

        public static PbaObject GetTargetPbaObject(ContextForWriteTarget context)
        {
            return context.TargetPba;
        }

        public static DbProductFamily GetProductFamily(ContextForWriteTarget context)
        {
            return context.ProductFamily;
        }

        public static bool IsNormalWriteJob(ContextForWriteTarget context)
        {
            return context.JobKind == WriteJobKind.NormalWrite;
        }

        public static bool IsRestoreJob(ContextForWriteTarget context)
        {
            return context.JobKind == WriteJobKind.Restore;
        }

        public static Codeplug GetTargetCodeplug(ContextForWriteTarget context)
        {
            return context.TargetCodeplug;
        }

        public static bool LP_NotChanged(ContextForWriteTarget context)
        {
            return context.LanguagePackNotChanged;
        }
    }
}
