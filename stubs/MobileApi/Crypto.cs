// Replacement API server (stubs/MobileApi): the encryption of the two encrypted calls
// (payment/GenerateCreditCardToken and ProcessTransaction), the card tokens and the sign-in tokens.
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ObbeTo.RequestModels;
using ObbeTo.Shared;

namespace MobileApi
{
    public static class Crypto
    {
        /// <summary>
        /// Reverses what 001 does: AES-CBC with PKCS#7, the raw UTF-8 bytes of the shared key and
        /// the IV sent beside the content. Either wire form of EncryptedRequest reads here.
        /// </summary>
        public static string Decrypt(string body, string key)
        {
            var request = JsonConvert.DeserializeObject<EncryptedRequest>(body);
            using var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(key);
            return Encoding.UTF8.GetString(aes.DecryptCbc(request.Content, request.IV, PaddingMode.PKCS7));
        }

        /// <summary>
        /// Reads the inner ProcessTransaction request, whose $type names carry the client's own
        /// assembly names: types are bound by name, and only the transaction types are allowed.
        /// </summary>
        public static TransactionalMobileRequest ReadTransaction(string json) =>
            JsonConvert.DeserializeObject<TransactionalMobileRequest>(json, new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto,
                SerializationBinder = new TransactionBinder()
            });

        class TransactionBinder : ISerializationBinder
        {
            public Type BindToType(string assemblyName, string typeName)
            {
                if (typeName.StartsWith("System.Collections.Generic.List`1[[ObbeTo.RequestModels.ApiRequest,"))
                    return typeof(List<ApiRequest>);
                var type = typeof(ApiRequest).Assembly.GetType(typeName);
                if (type != null && (typeof(ApiRequest).IsAssignableFrom(type) || type == typeof(TransactionalMobileRequest)))
                    return type;
                throw new JsonSerializationException("Type not allowed in a transaction: " + typeName);
            }

            public void BindToName(Type serializedType, out string assemblyName, out string typeName) =>
                throw new NotSupportedException();
        }

        /// <summary>A card token derived from the card itself: the same card gives the same token.</summary>
        public static string CardToken(string key, string number, int month, int year)
        {
            var mac = HMACSHA256.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes($"{number}|{month}|{year}"));
            return "tok" + Convert.ToHexString(mac, 0, 12).ToLowerInvariant() + number[^4..];
        }

        /// <summary>The Luhn check that a card number passes.</summary>
        public static bool IsCardNumber(string number)
        {
            if (string.IsNullOrEmpty(number) || number.Length < 12 || !number.All(char.IsDigit))
                return false;
            int sum = 0;
            for (int i = 0; i < number.Length; i++)
            {
                int d = number[number.Length - 1 - i] - '0';
                if (i % 2 == 1 && (d *= 2) > 9)
                    d -= 9;
                sum += d;
            }
            return sum % 10 == 0;
        }

        /// <summary>An opaque sign-in token, safe to put in a query string as it is.</summary>
        public static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();
    }
}
