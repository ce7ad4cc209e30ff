/*
 * Adds a VolunteerModel to the base result, the same shape as IVolunteerResult.
 */
using WelnoVo.Common.Enums;
using WelnoVo.Model;

namespace WelnoVo.Common.Interfaces.ResultObjectInterfaces
{
    public interface IUpdateVolunteerPasswordResult : IBaseResultObject
    {
        #region Volunteer

        VolunteerModel Volunteer { get; set; }

        #endregion
    }
}
