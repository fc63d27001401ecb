using System;
using System.Security.Cryptography;
using System.Text;
using SyraRio.Helpers;

namespace Mobile.Core.Cryptography
{
    /// <summary>
    /// The token of the silent-login link that signs a retail customer in to the web shop: the
    /// customer's ID and the UTC time it was made, AES-encrypted (CBC, PKCS7) with the key the app
    /// shares with the company's servers, the random IV in front, base64 and escaped for a URL.
    /// </summary>
    public class SilentLoginToken
    {
        public string Create(int customerID)
        {
            var content = Encoding.UTF8.GetBytes(customerID + "|" + DateTime.UtcNow.ToString("o"));
            using (var aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(GlobalSettings.Sha256Key);
                aes.GenerateIV();
                using (var encryptor = aes.CreateEncryptor())
                {
                    var cipher = encryptor.TransformFinalBlock(content, 0, content.Length);
                    var token = new byte[aes.IV.Length + cipher.Length];
                    aes.IV.CopyTo(token, 0);
                    cipher.CopyTo(token, aes.IV.Length);
                    return Uri.EscapeDataString(Convert.ToBase64String(token));
                }
            }
        }
    }
}
