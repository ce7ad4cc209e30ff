/*
 * Generic data holder for IResult<T>: any object with a ResultStatus and error text.
 */
using WelnoVo.Common.Enums;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;

namespace WelnoVo.Common.ResultObjects
{
    public class Result<T> : IResult<T>
    {
        public T Object { get; set; }

        public ResultStatus Status { get; set; }
        public string Error { get; set; }
    }
}
