/*
 * Object-keyed store with sync and async Get, Put and Delete, plus string Serialize and
 * Deserialize; the class constraint lets Get return null.
 */
using System.Threading.Tasks;

namespace Mobile.Core.Repositories
{
    public interface IRepository
    {
        T Get<T>(object key) where T : class;
        Task<T> GetAsync<T>(object key) where T : class;

        bool Put(object key, object data);
        Task<bool> PutAsync(object key, object data);

        bool Delete(object key);
        Task<bool> DeleteAsync(object key);

        string Serialize(object data);
        T Deserialize<T>(string data) where T : class;
    }
}
