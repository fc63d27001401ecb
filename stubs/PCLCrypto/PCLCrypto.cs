// Stand-in for the PCLCrypto package, which the registry does not serve. It holds only the
// members SyraRio calls (PaymentService, TransactionService) and hands the work on to
// System.Security.Cryptography.Aes in CBC mode with PKCS7 padding.
using System;
using System.Security.Cryptography;

namespace PCLCrypto
{
    public enum SymmetricAlgorithm
    {
        AesCbcPkcs7
    }

    /// <summary>
    /// Entry point: the algorithm providers, random bytes and the encryption engine.
    /// </summary>
    public static class WinRTCrypto
    {
        public static SymmetricKeyAlgorithmProviderFactory SymmetricKeyAlgorithmProvider { get; } = new SymmetricKeyAlgorithmProviderFactory();
        public static CryptographicBuffer CryptographicBuffer { get; } = new CryptographicBuffer();
        public static CryptographicEngine CryptographicEngine { get; } = new CryptographicEngine();
    }

    public class SymmetricKeyAlgorithmProviderFactory
    {
        public SymmetricKeyAlgorithmProvider OpenAlgorithm(SymmetricAlgorithm algorithm)
        {
            if (algorithm != SymmetricAlgorithm.AesCbcPkcs7)
                throw new NotSupportedException(algorithm.ToString());
            return new SymmetricKeyAlgorithmProvider();
        }
    }

    public class SymmetricKeyAlgorithmProvider
    {
        /// <summary>
        /// The AES block size in bytes, which is also the length of a CBC IV.
        /// </summary>
        public int BlockLength => 16;

        /// <summary>
        /// The key material is used as is, so it must be 16, 24 or 32 bytes; Encrypt throws on
        /// other lengths.
        /// </summary>
        public CryptographicKey CreateSymmetricKey(byte[] keyMaterial)
        {
            return new CryptographicKey((byte[])keyMaterial.Clone());
        }
    }

    public class CryptographicKey
    {
        internal CryptographicKey(byte[] keyMaterial)
        {
            KeyMaterial = keyMaterial;
        }

        internal byte[] KeyMaterial { get; }
    }

    public class CryptographicBuffer
    {
        public byte[] GenerateRandom(int length)
        {
            var bytes = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return bytes;
        }
    }

    public class CryptographicEngine
    {
        /// <summary>
        /// AES-CBC with PKCS7 padding of data under key, starting from iv.
        /// </summary>
        public byte[] Encrypt(CryptographicKey key, byte[] data, byte[] iv)
        {
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = key.KeyMaterial;
                aes.IV = iv;
                using (var encryptor = aes.CreateEncryptor())
                    return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
