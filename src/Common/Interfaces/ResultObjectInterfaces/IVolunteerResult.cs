/*
 * Adds the volunteer involved to the base status and error result.
 */
using WelnoVo.Common.Enums;
using WelnoVo.Model;

namespace WelnoVo.Common.Interfaces.ResultObjectInterfaces
{
    public interface IVolunteerResult : IBaseResultObject
    {
        #region Volunteer

        VolunteerModel Volunteer { get; set; }

        #endregion
    }
}
