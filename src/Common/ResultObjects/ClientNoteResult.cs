/*
 * Data holder for IClientNoteResult, carrying an ActivityLogModel, a ResultStatus and error text;
 * no logic.
 */
using WelnoVo.Common.Enums;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;

namespace WelnoVo.Common.ResultObjects
{
    public class ClientNoteResult : IClientNoteResult
    {
        public ActivityLogModel ActivityLog { get; set; }

        public ResultStatus Status { get; set; }
        public string Error { get; set; }
    }
}
