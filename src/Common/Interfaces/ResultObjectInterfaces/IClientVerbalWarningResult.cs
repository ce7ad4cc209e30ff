/*
 * Adds the verbal warning record involved to the base status and error result.
 */
using WelnoVo.Model;

namespace WelnoVo.Common.Interfaces.ResultObjectInterfaces
{
    public interface IClientVerbalWarningResult : IBaseResultObject
    {
        #region ClientVerbalWarning

        ClientVerbalWarningRelModel ClientVerbalWarning { get; set; }
        #endregion
    }
}
