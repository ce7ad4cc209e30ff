/*
 * Bundles a volunteer model with a result status and error text, implementing the volunteer result
 * interface.
 */
using WelnoVo.Common.Enums;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;

namespace WelnoVo.Common.ResultObjects
{
    public class VolunteerResult : IVolunteerResult
    {
        public VolunteerModel Volunteer { get; set; }

        public ResultStatus Status { get; set; }
        public string Error { get; set; }
    }
}
