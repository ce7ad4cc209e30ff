/*
 * Generic result carrying a status, an error string and one object of type T.
 */
using WelnoVo.Common.Enums;
using System;

namespace WelnoVo.Common.Interfaces.ResultObjectInterfaces
{
    public interface IResult<T> : IBaseResultObject
    {
        #region Object

        T Object { get; set; }

        #endregion
    }
}
