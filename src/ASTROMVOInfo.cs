/*
 * Derives two flags from a BL document. The conventional-only flag comes from the first model and
 * options records, and the shuffled band plan tiered-out state comes from the first Type II
 * trunking system.
 */
namespace ASTRO.CMDBLL.SpecialLogic
{
    using BL.Core.Interface;
    using ASTRO.ConfigurationEditor.SpecialOperations;

    public class ASTROMVOInfo
    {
        /// <summary>
        /// Conventional-only stays false unless both VirtualRadioOptions and VirtualRadioModel
        /// exist and hold at least one record. In that case the first record's model number and
        /// FLASH code are passed to the operations instance.
        /// </summary>
        public ASTROMVOInfo(IBLDocument doc)
        {
            bool isConventionalOnly = false;
            var radioOptions = doc.Root.GetRecSetOfTopLevel("VirtualRadioOptions");
            var radioModel = doc.Root.GetRecSetOfTopLevel("VirtualRadioModel");
            if (radioOptions != null && radioModel != null &&
                radioOptions.Children.Length > 0 && radioModel.Children.Length > 0)
            {
                var modelNumber = ((IStrField)radioModel[0].GetChild("RadInfoGeneralModelNumber_A8539")).Value;
                var flashCodeString = ((IStrField)radioOptions[0].GetChild("RadInfoFLASHportFLASHcode_A8132")).Value;
                isConventionalOnly = ASTROOperationsFactory.GetASTROOperationsInstance().IsConventionalOnly(modelNumber, flashCodeString);
            }
            this.IsConventionalOnly = isConventionalOnly;

            // With no Type II systems the flag defaults to true; otherwise only the first system's
            // field is consulted.
            var typeIISystems = doc.Root.GetRecSetOfTopLevel("CommonTypeIITrunkingSystem");
            if (typeIISystems != null && typeIISystems.TotalNum > 0)
            {
                var shuffledBandPlanField = typeIISystems[0].GetField("TrkSysTypeIIChannelSetupShuffledBandPlan_A9128");
                this.IsShuffleBand_TieroutOut = shuffledBandPlanField.TieredOut;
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
