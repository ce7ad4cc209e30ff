/*
 * Pairs FileParams with a status and error text; unlike the other results it implements no
 * interface.
 */
using WelnoVo.Common.CustomParams;
using WelnoVo.Common.Enums;

namespace WelnoVo.Common.ResultObjects {
    public class FileParamsResult {
        public FileParams FileParams { get; set; }

        public ResultStatus ResultStatus { get; set; }

        public string Error { get; set; }
    }
}
