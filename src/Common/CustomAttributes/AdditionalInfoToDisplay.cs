/*
 * An attribute that carries one read-only AdditionalInfo string, fixed when the attribute is
 * applied.
 */
using System;

namespace WelnoVo.Common.CustomAttributes {
    public class AdditionalInfoToDisplay : Attribute {
        public string AdditionalInfo { get; }

        public AdditionalInfoToDisplay(string additionalInfoToDisplay) {
            AdditionalInfo = additionalInfoToDisplay;
        }
    }
}
