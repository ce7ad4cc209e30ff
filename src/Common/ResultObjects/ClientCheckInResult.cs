/*
 * Data holder for IClientCheckInResult: an ActivityLogModel with a ResultStatus and error text,
 * with no logic of its own.
 */
using WelnoVo.Common.Enums;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;

namespace WelnoVo.Common.ResultObjects
{
    public class ClientCheckInResult : IClientCheckInResult
    {
        public ActivityLogModel ActivityLog { get; set; }

        public ResultStatus Status { get; set; }
        public string Error { get; set; }
    }
}
