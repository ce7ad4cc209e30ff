/*
 * Event data carrying a header text together with its checked state.
 */
using System;

namespace WelnoVo.Common.CustomEventArgs {
    public class ContextMenuChangedEventArgs : EventArgs {
        public string Header { get; set; }

        public bool IsChecked { get; set; }
    }
}
