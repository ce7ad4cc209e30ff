/*
 * An attribute holding a read-only DisplayName that is fixed when the attribute is applied.
 */
using System;

namespace WelnoVo.Common.CustomAttributes {
    public class PropertyDisplayName : Attribute {
        public string DisplayName { get; }

        public PropertyDisplayName(string theDisplayValue) {
            DisplayName = theDisplayValue;
        }
    }
}
