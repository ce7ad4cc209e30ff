/*
 * Adds the activity log record involved to the base status and error result.
 */
using WelnoVo.Common.Enums;
using WelnoVo.Model;

namespace WelnoVo.Common.Interfaces.ResultObjectInterfaces
{
    public interface IClientCheckInResult : IBaseResultObject
    {
        #region ActivityLog

        ActivityLogModel ActivityLog { get; set; }
        #endregion
    }
}
