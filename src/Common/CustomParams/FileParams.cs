using System;

namespace WelnoVo.Common.CustomParams {
    public class FileParams {
        public Uri Uri { get; set; }

        public string FilePaths { get; set; }

        public string FileName { get; set; }
    }
}
