namespace ASTRO.CMDBLL.SpecialLogic
{
    using BL.Core.Interface;
    using ASTRO.ConfigurationEditor.SpecialOperations;

    public class ASTROMVOInfo
    {
        public ASTROMVOInfo(IBLDocument doc)
        {
            bool isConventionalOnly = false;
            var vRRootConsole = ((INodePath)doc.Root).GetRecSetOfTopLevel("VirtualRadioOptions");
            var vRModelConsole = ((INodePath)doc.Root).GetRecSetOfTopLevel("VirtualRadioModel");
            if (vRRootConsole != null && vRModelConsole != null &&
                vRRootConsole.Children.Length > 0 && vRModelConsole.Children.Length > 0)
            {
                var modelNumber = ((BL.Core.Interface.IStrField)vRModelConsole[0].GetChild("RadInfoGeneralModelNumber_A8539")).Value;
                var flashCodeString = ((BL.Core.Interface.IStrField)vRRootConsole[0].GetChild("RadInfoFLASHportFLASHcode_A8132")).Value;
                isConventionalOnly = ASTROOperationsFactory.GetASTROOperationsInstance().IsConventionalOnly(modelNumber, flashCodeString);
            }
            this.IsConventionalOnly = isConventionalOnly;

            var recSet6300168 = ((INodePath)doc.Root).GetRecSetOfTopLevel("CommonTypeIITrunkingSystem");
            if (recSet6300168 != null && recSet6300168.TotalNum > 0)
            {
                var tempShuffledBandPlanBF = recSet6300168[0].GetField("TrkSysTypeIIChannelSetupShuffledBandPlan_A9128");
                this.IsShuffleBand_TieroutOut = (tempShuffledBandPlanBF as BL.Core.Interface.INode).TieredOut;
            }
            else
            {
                this.IsShuffleBand_TieroutOut = true;
            }
        }

        public bool IsConventionalOnly { get; set; }

        public bool IsShuffleBand_TieroutOut
        {
            get;
            set;
        }
    }
}
