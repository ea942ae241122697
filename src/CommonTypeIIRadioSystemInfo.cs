/*
 * Data holder for one Type II trunking system: its ID, its shuffled band plan value and whether
 * that value is tiered out.
 */
namespace ASTRO.CMDBLL.SpecialLogic
{
    public class CommonTypeIIRadioSystemInfo
    {
        public int TrkSysID
        {
            get;
            set;
        }

        public bool ShuffledBandPlan
        {
            get;
            set;
        }

        public bool ShuffledBandPlan_Tierout
        {
            get;
            set;
        }
    }
}
