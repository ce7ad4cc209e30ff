/*
 * Adds the banned-client record involved to the base status and error result.
 */
using WelnoVo.Common.Enums;
using WelnoVo.Model;

namespace WelnoVo.Common.Interfaces.ResultObjectInterfaces
{
    public interface IBannedClientResult : IBaseResultObject
    {
        #region BannedClientRel

        BannedClientRelModel BannedClientRel { get; set; }
        #endregion
    }
}
