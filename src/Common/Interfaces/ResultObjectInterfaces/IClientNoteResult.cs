/*
 * Adds an activity log record to the base status and error result, same shape as
 * IClientCheckInResult.
 */
using WelnoVo.Common.Enums;
using WelnoVo.Model;

namespace WelnoVo.Common.Interfaces.ResultObjectInterfaces
{
    public interface IClientNoteResult : IBaseResultObject
    {
        #region ActivityLog

        ActivityLogModel ActivityLog { get; set; }
        #endregion
    }
}
