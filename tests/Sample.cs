using System;
using System.IO;
using System.Linq;
using ASTRO.CMDBLL.SpecialLogic.Host;
using BL.Compile.Interface.Parameters;
using BL.Core.Interface;
using Pritatro.Common.Communication.Pba;

namespace ASTRO.CMDBLL.SpecialLogic.Tests
{
    /// <summary>
    /// The sample radio of the example, and the document's and image's own setters for the few values a case changes.
    /// </summary>
    public static class Sample
    {
        public static RadioFile Load()
        {
            // The example file must be copied under the test output directory.
            return RadioFile.Load(Path.Combine(AppContext.BaseDirectory, "example", "radio.xml"));
        }

        /// <summary>
        /// The host's write context; a restore has no document.
        /// </summary>
        public static ContextForWriteTarget Context(RadioFile radio, PbaObject targetPba, WriteJobKind jobKind)
        {
            // A restore passes a null document, so a restore context never carries the loaded one.
            return Program.ContextOf(radio, jobKind == WriteJobKind.Restore ? null : radio.Document, targetPba, jobKind);
        }

        public static IField Field(IBLDocument doc, string recSet, string field)
        {
            // Reads the field from the first record of the top-level record set only.
            return doc.Root.GetRecSetOfTopLevel(recSet)[0].GetField(field);
        }

        public static PbaField ImageField(PbaObject pba, string field, int index = 0)
        {
            // The index counts matches across all partitions and blocks in order. ElementAt throws
            // when the field occurs fewer times than that.
            return pba.CodeplugData.DataPartitions.SelectMany(p => p.DataBlocks).SelectMany(b => b.Fields).Where(f => f.Name == field).ElementAt(index);
        }
    }
}
