/*
 * An attribute holding a HeaderName string that is supplied once through its constructor.
 */
using System;

namespace WelnoVo.Common.CustomAttributes {
    public class ColumnHeaderName : Attribute {
        public string HeaderName { get; private set; }

        public ColumnHeaderName(string headerName) {
            HeaderName = headerName;
        }
    }
}
