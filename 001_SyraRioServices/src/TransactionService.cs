/*
 * Sends a transaction request in encrypted form to the "ProcessTransaction" endpoint and returns
 * the parsed reply. The request is serialized with full type names, AES-CBC encrypted with a
 * random IV, and wrapped in an EncryptedRequest. The reply arrives as a JsonReply whose content
 * string holds a second, typed JSON document.
 */
using SyraRio.Interfaces;
using ObbeTo.RequestModels;
using ObbeTo.ResponseModels;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;
using ObbeTo.Shared;
using System;
using System.Text;
using PCLCrypto;
using SyraRio.Helpers;

namespace SyraRio.Services
{
    class TransactionService : ITransactionService
    {

        private readonly HttpClient _client;

        public TransactionService(HttpClient client)
        {
            _client = client;
        }

        public async Task<ProcessTransactionReply> ProcessTransaction(TransactionalMobileRequest input)
        {
            // TypeNameHandling.All writes $type entries so the concrete subclass of
            // TransactionalMobileRequest survives serialization; the same settings are reused when
            // reading the reply so that its $type entries are honoured.
            var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };
            var ser = JsonConvert.SerializeObject(input, settings);

            var provider = WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(SymmetricAlgorithm.AesCbcPkcs7);
            var key = provider.CreateSymmetricKey(System.Text.Encoding.UTF8.GetBytes(GlobalSettings.Sha256Key));
            // A new random IV for each call, one AES block long, travels with the ciphertext so
            // the server can decrypt it.
            byte[] iv = WinRTCrypto.CryptographicBuffer.GenerateRandom(provider.BlockLength);

            byte[] cypherText = WinRTCrypto.CryptographicEngine.Encrypt(key, System.Text.Encoding.UTF8.GetBytes(ser), iv);

            var encryptedReq = new EncryptedRequest
            {
                Content = cypherText,
                IV = iv
            };

            using HttpResponseMessage response = await _client.PostAsync("ProcessTransaction", new StringContent(JsonConvert.SerializeObject(encryptedReq, settings), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var responseContent = await response.Content.ReadAsStringAsync();
                // Parsing takes two stages: the outer body is a JsonReply, and its content string
                // is itself JSON, deserialized into ProcessTransactionReply; a non-success status
                // returns null rather than an empty reply.
                JsonReply jsonResult = JsonConvert.DeserializeObject<JsonReply>(responseContent);
                return JsonConvert.DeserializeObject<ProcessTransactionReply>(jsonResult.content, settings);
            }
            return null;
        }
    }
}
