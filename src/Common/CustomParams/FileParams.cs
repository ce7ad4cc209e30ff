/*
 * Carries a file's URI, path and name together as settable properties.
 */
using System;

namespace WelnoVo.Common.CustomParams {
    public class FileParams {
        public Uri Uri { get; set; }

        public string FilePath { get; set; }

        public string FileName { get; set; }
    }
}
