/*
 * Event data carrying a single integer, Value1, which the constructor sets and which stays
 * settable later.
 */
using System;

namespace WelnoVo.Common.CustomEventArgs {
    public class CustomEventArgs : EventArgs {
        public int Value1 { get; set; }

        public CustomEventArgs(int value) {
            Value1 = value;
        }
    }
}
