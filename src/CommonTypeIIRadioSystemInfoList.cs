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

        public CommonTypeIIRadioSystemInfoList(IBLDocument doc)
            : base()
        {
            foreach (IRecord record in ((INodePath)doc.Root).GetRecSetOfTopLevel("CommonTypeIITrunkingSystem"))
            {
                var fneRefField = ((INodePath)record).GetField("TrkSysFixedNetworkEquipment_42165") as IRefField;
                var tempSys2ID = (((INodePath)fneRefField.SelRecord).GetField("TrkSysGeneralSystemID_A9239") as IIntegerField).Value;
                var tempShuffledBandPlanBF = ((INodePath)record).GetField("TrkSysTypeIIChannelSetupShuffledBandPlan_A9128") as IBoolField;
                CommonTypeIIRadioSystemInfo info = new CommonTypeIIRadioSystemInfo
                {
                    TrkSysID = tempSys2ID,
                    ShuffledBandPlan = tempShuffledBandPlanBF.Value,
                    ShuffledBandPlan_Tierout = ((INode)tempShuffledBandPlanBF).TieredOut,
                };
                this.Add(info);
            }
        }
    }
}
