/*
 * A SortOrderAdvanced subtype that adds nothing and passes its type and integer straight through.
 */
using System;

namespace WelnoVo.Common.CustomAttributes {
    public class DonorDonationSortOrder : SortOrderAdvanced {
        public DonorDonationSortOrder(Type theType, int theValue) : base(theType, theValue) { }
    }
}
