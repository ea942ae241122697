/*
 * List of Type II trunking system details. It is either created empty for the caller to fill or
 * built from every CommonTypeIITrunkingSystem record in a BL document.
 */
namespace ASTRO.CMDBLL.SpecialLogic
{
    using BL.Core.Interface;
    using System.Collections.Generic;

    public class CommonTypeIIRadioSystemInfoList : List<CommonTypeIIRadioSystemInfo> 
    {
        public CommonTypeIIRadioSystemInfoList()
            : base()
        {
        }

        /// <summary>
        /// The system ID is read from the record selected by the FNE reference field, not from the
        /// Type II record itself. Value and tiered-out state both come from the same shuffled band
        /// plan field.
        /// </summary>
        public CommonTypeIIRadioSystemInfoList(IBLDocument doc)
            : base()
        {
            foreach (IRecord record in doc.Root.GetRecSetOfTopLevel("CommonTypeIITrunkingSystem"))
            {
                var fneRefField = record.GetField("TrkSysFixedNetworkEquipment_42165") as IRefField;
                var systemID = (fneRefField.SelRecord.GetField("TrkSysGeneralSystemID_A9239") as IIntegerField).Value;
                var shuffledBandPlanField = record.GetField("TrkSysTypeIIChannelSetupShuffledBandPlan_A9128") as IBoolField;
                CommonTypeIIRadioSystemInfo info = new CommonTypeIIRadioSystemInfo
                {
                    TrkSysID = systemID,
                    ShuffledBandPlan = shuffledBandPlanField.Value,
                    ShuffledBandPlan_Tierout = shuffledBandPlanField.TieredOut,
                };
                this.Add(info);
            }
        }
    }
}
