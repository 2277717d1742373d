/*
 * Encrypts and decrypts strings as Base64 text with TripleDES or AES in ECB mode, or passes them
 * through in Clear mode. The mode is fixed at construction. Both directions take their key from
 * Key, which reseeds Random with the same constant on each call, so an instance can decrypt what
 * another instance with the same mode encrypted.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Zalvario.Meep.Connector
{
    public class Cryptographer
    {
        public enum Code { Clear, TripleDes128, Aes256 }
        /// <summary>
        /// Set only in the constructor.
        /// </summary>
        public Code Cypher { get; }


        public Cryptographer(Code cypher = Code.TripleDes128)
        {
            Cypher = cypher;
        }

        /// <summary>
        /// Encrypt the given string using the cypher.
        /// </summary>
        /// <param name="source">The string to encrypt.</param>
        public string Encrypt(string source)
        {
            switch (Cypher)
            {
                case Code.Clear:
                    return source;
                case Code.TripleDes128:
                    // Key(16) gives a 16-byte key for TripleDES, and Key(32) a 32-byte key for
                    // AES-256.
                    return EncryptTripleDes(source, Key(16));
                case Code.Aes256:
                    return EncryptAES256(source, Key(32));

                default:
                    throw new Exception($"Encryption mode {Cypher} is not implemented");
            }
        }

        /// <summary>
        /// Decrypt the given string using the cypher.
        /// </summary>
        /// <param name="data">Encrypted string to decrypt.</param>
        public string Decrypt(string data)
        {
            switch (Cypher)
            {
                // Clear mode returns the input unchanged on encryption but trimmed on decryption,
                // so surrounding spaces do not survive a round trip.
                case Code.Clear:
                    return data.Trim();
                case Code.TripleDes128:
                    return DecryptTripleDes(data, Key(16));
                case Code.Aes256:
                    return DecryptAES256(data, Key(32));

                default:
                    throw new Exception($"Encryption mode {Cypher} is not implemented");
            }
        }

        private string EncryptAES256(string input, byte[] key)
        {
            var data = Encoding.UTF8.GetBytes(input);
            var aes = new AesCryptoServiceProvider
            {
                KeySize = 256,
                Key = key,
                Mode = CipherMode.ECB
            };

            // AES pads to 16-byte blocks with the default PKCS7 padding: a 5-byte input yields 16
            // encrypted bytes, or 24 Base64 characters.
            var result = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
            aes.Clear();

            return Convert.ToBase64String(result, 0, result.Length);
        }

        private string DecryptAES256(string input, byte[] key)
        {
            // Input that is not valid Base64 throws FormatException, and a wrong key or mode
            // usually fails with CryptographicException while the padding is removed.
            var data = Convert.FromBase64String(input);
            var aes = new AesCryptoServiceProvider
            {
                KeySize = 256,
                Key = key,
                Mode = CipherMode.ECB
            };
            var result = aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
            aes.Clear();

            return System.Text.Encoding.UTF8.GetString(result);
        }

        private string EncryptTripleDes(string input, byte[] key)
        {
            var data = Encoding.UTF8.GetBytes(input);
            var tdes = new TripleDESCryptoServiceProvider
            {
                Key = key,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };

            // TripleDES blocks are 8 bytes, so 5 input bytes become 8 encrypted bytes and 12
            // Base64 characters, while an 8-byte input gains a full padding block and becomes 16.
            var result = tdes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
            tdes.Clear();

            return Convert.ToBase64String(result, 0, result.Length);
        }

        private string DecryptTripleDes(string input, byte[] key)
        {
            var data = Convert.FromBase64String(input);
            var tdes = new TripleDESCryptoServiceProvider
            {
                Key = key,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };

            var result = tdes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
            tdes.Clear();

            return Encoding.UTF8.GetString(result);
        }

        byte[] Key(int length)
        {
            // A fixed seed makes the sequence repeatable, so every call with the same length
            // returns the same bytes.
            var rnd = new Random(491008);
            var keyBytes = new byte[length];  
            rnd.NextBytes(keyBytes);
            return keyBytes;
        }
    }
}
