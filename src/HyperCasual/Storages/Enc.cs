using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace HyperCasual.Storages {
    /// <summary>
    /// AES-256 text cipher. The key is the SHA-256 of both constructor arguments; the default IV is
    /// taken from the MD5 of the first. The IV used is stored in front of the cipher text, so
    /// DecryptString needs only the text.
    /// </summary>
    public class Enc {
        readonly byte[] key;
        readonly byte[] iv;

        public Enc(string iv, string password) {
            using(var sha = SHA256.Create()) {
                this.key = sha.ComputeHash(Encoding.UTF8.GetBytes(iv + "\n" + password));
            }
            using(var md5 = MD5.Create()) {
                this.iv = md5.ComputeHash(Encoding.UTF8.GetBytes(iv));
            }
        }

        /// <summary>
        /// Returns Base64 text; iv, when not null, is a 16-byte IV used instead of the default.
        /// </summary>
        public string EncryptString(string text, byte[] iv) {
            using(var aes = Aes.Create()) {
                aes.Key = key;
                aes.IV = iv ?? this.iv;
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length);
                return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
            }
        }

        /// <summary>
        /// Throws when the text was not made by an Enc with the same arguments.
        /// </summary>
        public string DecryptString(string text) {
            byte[] data = Convert.FromBase64String(text);
            using(var aes = Aes.Create()) {
                aes.Key = key;
                aes.IV = data.Take(16).ToArray();
                byte[] plain = aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16);
                return Encoding.UTF8.GetString(plain);
            }
        }
    }
}
