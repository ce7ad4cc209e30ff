/*
 * Event data pairing a free-form Type string with a single boolean value.
 */
using System;

namespace WelnoVo.Common.CustomEventArgs {
    public class BoolChangedEventArgs : EventArgs {
        public string Type { get; set; }

        public bool BoolValue { get; set; }
    }
}
