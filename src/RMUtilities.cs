/*
 * Turns parts of a codeplug document into delimited strings. PopulateTrunkingGroupIDs reads one
 * record's TrunkingGroupIDs child set, and PopulateAstroSysKeyLog walks the top-level
 * ASTRO25TrunkingSystem set and follows each system's network reference. Both return an empty
 * string when their set is absent.
 */
using System.Collections.Generic;
using System.Linq;
using BL.Core.Interface;

namespace ASTRO.CMDBLL.SpecialLogic
{
    public static class RMUtilities
    {
        /// <summary>
        /// The TrkGroupID values of the data profile's TrunkingGroupIDs, comma separated.
        /// </summary>
        public static string PopulateTrunkingGroupIDs(IRecord dataProfile)
        {
            IRecSet trunkingGroupIDs = dataProfile.GetChild("TrunkingGroupIDs") as IRecSet;
            if (trunkingGroupIDs == null)
            {
                return string.Empty;
            }
            // Values are joined in set order, so IDs 12 and 40 give "12,40". Each record is
            // expected to hold a string TrkGroupID field.
            return string.Join(",", trunkingGroupIDs.Select(r => (r.GetField("TrkGroupID") as IStrField).Value));
        }

        /// <summary>
        /// "SystemID/WACN" of each ASTRO 25 trunking system's network, semicolon separated.
        /// </summary>
        public static string PopulateAstroSysKeyLog(IBLDocument doc)
        {
            IRecSet trunkSystems = doc.Root.GetRecSetOfTopLevel("ASTRO25TrunkingSystem");
            if (trunkSystems == null)
            {
                return string.Empty;
            }
            List<string> keys = new List<string>();
            foreach (IRecord trunkSystem in trunkSystems)
            {
                // The key does not come from the system record's own fields. It comes from the
                // network record that its reference field selects, so ID 1 with WACN 2 gives
                // "1/2".
                IRecord network = (trunkSystem.GetField("TrkSysFixedNetworkEquipment_42165") as IRefField).SelRecord;
                keys.Add((network.GetField("TrkSysGeneralSystemID_A9239") as IStrField).Value + "/" + (network.GetField("TrkSysGeneralHomeWACNID_A8205") as IStrField).Value);
            }
            return string.Join(";", keys);
        }
    }
}
