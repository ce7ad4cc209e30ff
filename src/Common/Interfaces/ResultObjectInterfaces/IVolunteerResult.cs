using WelnoVo.Common.Enums;
using WelnoVo.Model;

namespace WelnoVo.Common.Interfaces.ResultObjectInterfaces
{
    public interface IVolunteerResult : IBaseResultObject
    {
        #region Volunteer

        VolunteerTimeClockModel Volunteer { get; set; }

        #endregion
    }
}
