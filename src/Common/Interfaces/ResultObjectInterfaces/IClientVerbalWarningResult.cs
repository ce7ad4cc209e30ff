using WelnoVo.Common.Enums;
using WelnoVo.Model;

namespace WelnoVo.Common.Interfaces.ResultObjectInterfaces
{
    public interface IClientVerbalWarningResult 
    {
        #region ClientVerbalWarning

        ClientVerbalWarningRelModel ClientVerbalWarning { get; set; }
        #endregion

        #region Status

        ResultStatus Status { get; set; }

        #endregion

        #region Error

        string Error { get; set; }

        #endregion
    }
}
