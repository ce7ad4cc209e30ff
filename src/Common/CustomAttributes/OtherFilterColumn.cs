/*
 * An attribute holding a DisplayName set by its constructor, whose ToString returns the fixed text
 * "OtherFilterColumn" rather than that name.
 */
using System;

namespace WelnoVo.Common.CustomAttributes {
    public class OtherFilterColumn : Attribute {
        public string DisplayName { get; private set; }

        public OtherFilterColumn(string theDisplayName) {
            DisplayName = theDisplayName;
        }

        public override string ToString() {
            return "OtherFilterColumn";
        }
    }
}
