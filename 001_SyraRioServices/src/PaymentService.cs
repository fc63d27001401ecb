/*
 * Wraps the payment endpoints of a remote API behind IPaymentService, with each method making one
 * HTTP call through the injected HttpClient and turning the JSON body into a typed result. The
 * charge and debit methods post their request model as UTF-8 JSON and return the parsed reply, or
 * a freshly constructed empty reply when the status code is not a success. Card token generation
 * works differently: the card data is serialized, AES-CBC encrypted with a random IV, and posted
 * inside an EncryptedRequest wrapper. Relative paths such as "payment/chargeCreditToken" only
 * resolve if the client was given a BaseAddress by whoever built it.
 */
using SyraRio.Interfaces;
using ObbeTo.RequestModels;
using ObbeTo.ResponseModels;
using ObbeTo.Shared;
using PCLCrypto;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using SyraRio.Helpers;
using Newtonsoft.Json;

namespace SyraRio.Services
{
    public class PaymentService : IPaymentService
    {
        /// <summary>
        /// The client is supplied from outside and no method here disposes it, so its lifetime
        /// belongs to the caller.
        /// </summary>
        private readonly HttpClient _client;

        public PaymentService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Parses the balance straight from the JSON body, so a body of 12.5 yields 12.5m; any
        /// non-success status yields 0, the same value as a real zero balance.
        /// </summary>
        public async Task<decimal> GetPointAccount(int pointAccountID)
        {
            decimal ret = default(decimal);
            HttpResponseMessage response = await _client.GetAsync($"payment/pointaccount?pointaccountID={pointAccountID}");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<decimal>(content);
            }
            return ret;
        }

        /// <summary>
        /// Posts the token charge as JSON; on a non-success status the caller gets a
        /// default-constructed ChargeCreditCardReply rather than null or an exception, so a failed
        /// call shows only through the state a new reply carries.
        /// </summary>
        public async Task<ChargeCreditCardReply> ChargeCreditCardToken(ChargeCreditCardTokenMobileRequest input)
        {
            ChargeCreditCardReply ret = new ChargeCreditCardReply();
            HttpResponseMessage response = await _client.PostAsync($"payment/chargeCreditToken", new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<ChargeCreditCardReply>(content);
            }
            return ret;
        }

        /// <summary>
        /// Same shape as ChargeCreditCardToken but targets the on-file endpoint with its own
        /// request model; the reply type and failure behaviour are identical.
        /// </summary>
        public async Task<ChargeCreditCardReply> ChargeCreditCardTokenOnFile(ChargeCreditCardTokenOnFileMobileRequest input)
        {
            ChargeCreditCardReply ret = new ChargeCreditCardReply();
            HttpResponseMessage response = await _client.PostAsync($"payment/chargeCreditTokenOnFile", new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<ChargeCreditCardReply>(content);
            }
            return ret;
        }

        /// <summary>
        /// Posts the bank debit as JSON and parses the reply; a non-success status returns an empty
        /// DebitBankAccountReply.
        /// </summary>
        public async Task<DebitBankAccountReply> DebitBankAccount(DebitBankAccountMobileRequest input)
        {
            DebitBankAccountReply ret = new DebitBankAccountReply();
            HttpResponseMessage response = await _client.PostAsync($"payment/debitBankAccount", new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<DebitBankAccountReply>(content);
            }
            return ret;
        }

        /// <summary>
        /// On-file counterpart of DebitBankAccount, with the same reply type and the same
        /// empty-reply fallback.
        /// </summary>
        public async Task<DebitBankAccountReply> DebitBankAccountOnFile(DebitBankAccountOnFileMobileRequest input)
        {
            DebitBankAccountReply ret = new DebitBankAccountReply();
            HttpResponseMessage response = await _client.PostAsync($"payment/debitBankAccountOnFile", new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<DebitBankAccountReply>(content);
            }
            return ret;
        }

        /// <summary>
        /// Posts the wallet charge as JSON; a non-success status returns an empty
        /// ChargeWalletAccountReply.
        /// </summary>
        public async Task<ChargeWalletAccountReply> ChargeWalletAccount(ChargeWalletAccountMobileRequest input)
        {
            ChargeWalletAccountReply ret = new ChargeWalletAccountReply();
            HttpResponseMessage response = await _client.PostAsync($"payment/chargeWalletAccount", new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<ChargeWalletAccountReply>(content);
            }
            return ret;
        }

        /// <summary>
        /// On-file counterpart of ChargeWalletAccount, with the same fallback to an empty reply.
        /// </summary>
        public async Task<ChargeWalletAccountReply> ChargeWalletAccountOnFile(ChargeWalletAccountOnFileMobileRequest input)
        {
            ChargeWalletAccountReply ret = new ChargeWalletAccountReply();
            HttpResponseMessage response = await _client.PostAsync($"payment/chargeWalletAccountOnFile", new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<ChargeWalletAccountReply>(content);
            }
            return ret;
        }

        /// <summary>
        /// Json.NET reads each property name of the returned JSON object as an AutoOrderPaymentType
        /// key, with an int array per key; a non-success status yields an empty dictionary rather
        /// than null.
        /// </summary>
        public async Task<Dictionary<AutoOrderPaymentType, int[]>> GetPaymentMethodsUsedInCustomerAutoOrdersAsync()
        {
            Dictionary<AutoOrderPaymentType, int[]> ret = new Dictionary<AutoOrderPaymentType, int[]>();
            HttpResponseMessage response = await _client.GetAsync("payment/usepaymentmethods");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<Dictionary<AutoOrderPaymentType, int[]>>(content);
            }
            return ret;
        }

        /// <summary>
        /// Returns the token string parsed from the JSON body, or null on a non-success status; in
        /// this method the card number is sent only inside the encrypted payload.
        /// </summary>
        public async Task<string> GenerateCreditCardTokenAsync(string creditCardNumber, int expirationMonth, int expirationYear)
        {


            var request = new GenerateCreditCardTokenMobileRequest
            {
                CreditCardNumber = creditCardNumber,
                ExpirationYear = expirationYear,
                ExpirationMonth = expirationMonth,
            };

            // This plain JSON of the card data is the text that gets encrypted, so it is the shape
            // the server sees after decrypting.
            var ser = JsonConvert.SerializeObject(request);


            // AES in CBC mode with PKCS7 padding pads plaintext of any length up to whole 16-byte
            // blocks, so 40 bytes of JSON become 48 bytes of ciphertext.
            var provider = WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(SymmetricAlgorithm.AesCbcPkcs7);
            var key = provider.CreateSymmetricKey(System.Text.Encoding.UTF8.GetBytes(GlobalSettings.Sha256Key));
            // A fresh random IV, one block long, is drawn on every call so identical card requests
            // encrypt differently; it is sent beside the ciphertext because decryption needs it.
            byte[] iv = WinRTCrypto.CryptographicBuffer.GenerateRandom(provider.BlockLength);

            byte[] cypherText = WinRTCrypto.CryptographicEngine.Encrypt(key, System.Text.Encoding.UTF8.GetBytes(ser), iv);

            // Json.NET writes the byte arrays Content and IV as base64 strings in the posted JSON.
            HttpResponseMessage response = await _client.PostAsync("payment/GenerateCreditCardToken", new StringContent(JsonConvert.SerializeObject(new EncryptedRequest { Content = cypherText, IV = iv }), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<string>(content);
            }
            return null;
        }
    }
}
