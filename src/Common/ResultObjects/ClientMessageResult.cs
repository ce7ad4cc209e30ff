/*
 * Data holder for IClientMessageResult: a ClientMessageModel with a ResultStatus and error text,
 * with no logic of its own.
 */
using WelnoVo.Common.Enums;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;

namespace WelnoVo.Common.ResultObjects
{
    public class ClientMessageResult : IClientMessageResult
    {
        public ClientMessageModel ClientMessage { get; set; }

        public ResultStatus Status { get; set; }
        public string Error { get; set; }
    }
}
