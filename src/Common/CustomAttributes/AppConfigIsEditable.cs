/*
 * An attribute carrying an IsEditable flag, set by its constructor and still publicly settable
 * afterward.
 */
using System;

namespace WelnoVo.Common.CustomAttributes {
    public class AppConfigIsEditable : Attribute {
        public bool IsEditable { get; set; }

        public AppConfigIsEditable(bool theIsEditable) {
            IsEditable = theIsEditable;
        }
    }
}
