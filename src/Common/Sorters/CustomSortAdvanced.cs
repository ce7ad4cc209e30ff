/*
 * Orders reflected properties by the Value of their SortOrderAdvanced attribute, counting only an
 * attribute whose Type is TModel, so one property can carry a separate position for each model
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace WelnoVo.Common.Sorters
{
    public class CustomSortAdvanced<TPropInfo, TModel> : System.Collections.Generic.IComparer<TPropInfo>
    {
        public int Compare(TPropInfo x, TPropInfo y)
        {
            var pX = x as System.Reflection.PropertyInfo;
            var pY = y as System.Reflection.PropertyInfo;

            // An x that is not a PropertyInfo ranks first, tested before y is looked at.
            if (pX == null) return -1;
            if (pY == null) return 1;

            var sortOrderX = (WelnoVo.Common.CustomAttributes.SortOrderAdvanced)
                pX.GetCustomAttributes()
                  .FirstOrDefault(z => z.GetType().Equals(typeof(CustomAttributes.SortOrderAdvanced)) && (((CustomAttributes.SortOrderAdvanced)z).Type).Equals(typeof(TModel)));
            var sortOrderY = (WelnoVo.Common.CustomAttributes.SortOrderAdvanced)
                pY.GetCustomAttributes()
                  .FirstOrDefault(z => z.GetType().Equals(typeof(CustomAttributes.SortOrderAdvanced)) && (((CustomAttributes.SortOrderAdvanced)z).Type).Equals(typeof(TModel)));

            // Properties with no matching attribute sort ahead of those with one and tie with each
            // other.
            if (sortOrderX == null) return sortOrderY == null ? 0 : -1;
            if (sortOrderY == null) return 1;

            // If return value 0, sort does not need to be performed
            if (sortOrderX.Value > sortOrderY.Value) return 1;
            // Example: Values 2 and 5 give -1, so the property with 2 comes first.
            if (sortOrderX.Value < sortOrderY.Value) return -1;
            return 0;
        }
    }
}
