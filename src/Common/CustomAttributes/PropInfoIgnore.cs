/*
 * A marker attribute with no data, whose ToString returns the fixed text "PropInfoIgnore".
 */
using System;

namespace WelnoVo.Common.CustomAttributes {
    public class PropInfoIgnore : Attribute {
        public override string ToString() {
            return "PropInfoIgnore";
        }
    }
}
