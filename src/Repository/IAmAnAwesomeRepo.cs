/*
 * Generic repository contract whose only method asynchronously returns a List of T.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelnoVo.Repository
{
    public interface IAmAnAwesomeRepo<T>
    {
        Task<List<T>> GetAllAsync();
    }
}
