/*
 * An attribute holding a HeaderName string, which only its constructor sets and callers can read.
 */
using System;

namespace WelnoVo.Common.CustomAttributes {
    public class CheckInColumnHeader : Attribute {
        public string HeaderName { get; private set; }

        public CheckInColumnHeader(string theHeaderName) {
            HeaderName = theHeaderName;
        }
    }
}
