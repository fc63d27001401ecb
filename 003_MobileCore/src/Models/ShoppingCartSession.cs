/*
 * Persists a shopping session to SQLite as one row whose Data column holds the whole session as
 * JSON. Serialize fills Data from the object's current state, Parse rebuilds a session of the
 * requested subtype from that text, and SaveChanges hands the row to the repository.
 */
using System;
using System.Threading.Tasks;
using Mobile.Core.Repositories;
using Mobile.Core.Services;
using Newtonsoft.Json;
using SQLite;

namespace Mobile.Core.Models
{
    /// <summary>
    /// A stored shopping session; the whole session, subclass members included, is kept as JSON in
    /// Data.
    /// </summary>
    public class ShoppingCartSession : ISqliteModel
    {
        /// <summary>
        /// Writes each object's type name into the JSON, so members of nested derived types come
        /// back as the same types.
        /// </summary>
        private static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Objects
        };

        [PrimaryKey]
        public Guid ShoppingCartSessionID { get; set; }
        public int IdentityCustomerID { get; set; }
        public int CustomerID { get; set; }
        public ShoppingCartItemType Type { get; set; }

        /// <summary>
        /// Left out of its own JSON; otherwise each Serialize would nest the previous JSON inside
        /// the new one.
        /// </summary>
        [JsonIgnore]
        public string Data { get; set; }

        /// <summary>
        /// Hook for subclasses; the base has nothing to load and returns a finished task.
        /// </summary>
        public virtual Task InitializeAsync()
        {
            return Task.FromResult(0);
        }

        public void Serialize()
        {
            Data = JsonConvert.SerializeObject(this, SerializerSettings);
        }

        public static T Parse<T>(string data)
            where T : ShoppingCartSession, new()
        {
            var session = JsonConvert.DeserializeObject<T>(data, SerializerSettings);
            // Reset to the input text, because JsonIgnore leaves Data unset after deserializing.
            session.Data = data;
            return session;
        }

        public void SaveChanges()
        {
            new ShoppingCartSessionRepository().SaveSession(this);
        }
    }
}
