/*
 * Declares an empty internal result type, usable only within its own assembly.
 */
namespace WelnoVo.Common.ResultObjects
{
    internal class UpdatePasswordResult
    {
    }
}
