namespace welnovo.Common.ResultObjects
{
    internal class UpdatePasswordResult
    {
    }
}
