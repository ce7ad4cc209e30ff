/*
 * A marker attribute with no data, whose ToString returns the fixed text "ColumnHeaderIgnore".
 */
using System;

namespace WelnoVo.Common.CustomAttributes {
    public class ColumnHeaderIgnore : Attribute {
        public override string ToString() {
            return "ColumnHeaderIgnore";
        }
    }
}
