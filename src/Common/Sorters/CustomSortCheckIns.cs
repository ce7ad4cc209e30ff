/*
 * Orders PropertyInfo items by the Value of their CheckInSortOrder attribute, ascending. Items
 * that are not properties sort first, and properties without the attribute come before attributed
 * ones.
 */
namespace WelnoVo.Common.Sorters
{
    using WelnoVo.Common.CustomAttributes;
    using System.Collections.Generic;
    using System.Reflection;

    public class CustomSortCheckIns<T> : IComparer<T>
    {
        public int Compare(T x, T y)
        {
            if (!(x is PropertyInfo pInfoX))
            {
                return -1;
            }

            if (!(y is PropertyInfo pInfoY))
            {
                return 1;
            }

            if (!(pInfoX.GetCustomAttribute(typeof(CheckInSortOrder)) is CheckInSortOrder attributeX))
            {
                return pInfoY.GetCustomAttribute(typeof(CheckInSortOrder)) == null ? 0 : -1;
            }

            if (!(pInfoY.GetCustomAttribute(typeof(CheckInSortOrder)) is CheckInSortOrder attributeY))
            {
                return 1;
            }

            // For example, values 2 and 5 give -1, which places the property marked 2 first.
            if (attributeX.Value > attributeY.Value)
            {
                return 1;
            }

            if (attributeX.Value < attributeY.Value)
            {
                return -1;
            }

            return 0;
        }
    }
}
