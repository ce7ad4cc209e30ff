/*
 * Adds the client message involved to the base status and error result.
 */
using WelnoVo.Common.Enums;
using WelnoVo.Model;

namespace WelnoVo.Common.Interfaces.ResultObjectInterfaces
{
    public interface IClientMessageResult : IBaseResultObject
    {
        #region ClientMessage

        ClientMessageModel ClientMessage { get; set; }
        #endregion
    }
}
