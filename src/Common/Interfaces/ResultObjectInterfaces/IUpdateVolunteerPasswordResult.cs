using WelnoVo.Common.Enums;
using WelnoVo.Model;

namespace WelnoVo.Common.Interfaces.ResultObjectInterfaces
{
    public interface IUpdateVolunteerPasswordResult : IBaseResultObject
    {
        #region Volunteer

        VolunteerTimeClockModel Volunteer { get; set; }

        #endregion
    }
}
