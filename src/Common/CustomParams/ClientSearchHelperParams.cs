using System;
using System.Collections.Generic;
using WelnoVo.Model;

namespace WelnoVo.Common.CustomParams {
    public class ClientSearchHelperParams {
        public string SearchKey { get; set; }

        public string SearchText { get; set; }

        public List<ClientModelExtended> ClientsToSearch { get; set; }

        public List<int> EthnicityIDs { get; set; }

        public List<int> ClientTypeIDs { get; set; }

        /// <summary>
        ///     The family count to match; below 0 the filter is off
        /// </summary>
        public int FamilyCountFilter { get; set; } = -1;

        /// <summary>
        ///     Slots 1 to 4 hold the value each age range must have; below 0 that range is not considered
        /// </summary>
        public int[] AgeRanges { get; set; } = { -1, -1, -1, -1, -1 };

        public bool FilterByGenderAll { get; set; }

        public bool FilterByMale { get; set; }

        public bool FilterByFemale { get; set; }

        public string OtherFilterCategory { get; set; }

        public bool OtherFilterValue { get; set; }

        /// <summary>
        ///     Keys "All", "Standard" and "Covid"
        /// </summary>
        public Dictionary<string, bool> OrientationFilters { get; set; }

        public string DateRangFilterCategory { get; set; }

        public DateTime? FromDate { get; set; }

        public DateTime? ToDate { get; set; }
    }
}
