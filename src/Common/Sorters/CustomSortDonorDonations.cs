/*
 * Orders reflected properties ascending by the Value of their DonorDonationSortOrder attribute;
 * properties lacking the attribute come first.
 */
using System.Collections.Generic;
using System.Reflection;

namespace WelnoVo.Common.Sorters
{
    public class CustomSortDonorDonations<T> : IComparer<T>
    {
        public int Compare(T x, T y)
        {
            var pX = x as System.Reflection.PropertyInfo;
            var pY = y as System.Reflection.PropertyInfo;

            // An x that is not a PropertyInfo ranks first before y is checked; a non-PropertyInfo
            // y then ranks last.
            if (pX == null) return -1;
            if (pY == null) return 1;

            // GetCustomAttribute returns null when the attribute is absent, and those nulls are
            // ordered below.
            var sortOrderX = (CustomAttributes.DonorDonationSortOrder)
                pX.GetCustomAttribute(
                    typeof(CustomAttributes.DonorDonationSortOrder));
            var sortOrderY = (CustomAttributes.DonorDonationSortOrder)
                pY.GetCustomAttribute(
                    typeof(CustomAttributes.DonorDonationSortOrder));

            if (sortOrderX == null) return sortOrderY == null ? 0 : -1;
            if (sortOrderY == null) return 1;

            // If return value 0, sort does not need to be performed
            if (sortOrderX.Value > sortOrderY.Value) return 1;
            if (sortOrderX.Value < sortOrderY.Value) return -1;
            return 0;
        }
    }
}
