/*
 * Adds the trespassed-client record involved to the base status and error result.
 */
using WelnoVo.Common.Enums;
using WelnoVo.Model;

namespace WelnoVo.Common.Interfaces.ResultObjectInterfaces
{
    public interface ITrespassedClientResult : IBaseResultObject
    {
        #region TrespassedClientRel

        TrespassedClientRelModel TrespassedClientRel { get; set; }
        #endregion
    }
}
