/*
 * Event data carrying ColumnHeaders, a dictionary that maps string keys to Type values.
 */
using System;
using System.Collections.Generic;

namespace WelnoVo.Common.CustomEventArgs {
    public class DataGridCreateColumnHeadersEventArgs : EventArgs {
        public Dictionary<string, Type> ColumnHeaders { get; set; }
    }
}
