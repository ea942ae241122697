using System.Linq;
using BL.Core.Interface;

namespace ASTRO.CMDBLL.SpecialLogic
{
    public static class AstroRecSetCounts
    {
        /// <summary>
        /// The record sets the sync algorithm compares
        /// </summary>
        private static readonly string[] SyncedRecSets = { "ConventionalSystem", "ASTRO25TrunkingSystem", "CommonTypeIITrunkingSystem", "DataProfiles" };

        /// <summary>
        /// "Name=count" of each synced record set, semicolon separated.
        /// </summary>
        public static string PopulateAstroRecSetCounts(IBLDocument doc)
        {
            // A missing record set counts as 0, so all four names always appear, in array order.
            // Example:
            // "ConventionalSystem=2;ASTRO25TrunkingSystem=0;CommonTypeIITrunkingSystem=1;DataProfiles=0".
            return string.Join(";", SyncedRecSets.Select(name => name + "=" + (doc.Root.GetRecSetOfTopLevel(name) == null ? 0 : doc.Root.GetRecSetOfTopLevel(name).TotalNum)));
        }
    }
}
