/*
 * Base of the result interfaces here: a ResultStatus value plus an error string.
 */
using WelnoVo.Common.Enums;

namespace WelnoVo.Common.Interfaces.ResultObjectInterfaces
{
    public interface IBaseResultObject
    {
        #region Status

        ResultStatus Status { get; set; }

        #endregion

        #region Error

        string Error { get; set; }

        #endregion
    }
}
