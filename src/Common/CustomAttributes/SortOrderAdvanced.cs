/*
 * An attribute pairing a Type with an integer Value, both set only by its constructor, and
 * DonorDonationSortOrder derives from it.
 */
using System;

namespace WelnoVo.Common.CustomAttributes {
    public class SortOrderAdvanced : Attribute {
        public Type Type { get; private set; }

        public int Value { get; private set; }

        public SortOrderAdvanced(Type theType, int theValue) {
            Type = theType;
            Value = theValue;
        }
    }
}
