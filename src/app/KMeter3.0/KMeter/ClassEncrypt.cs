using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace KMeter
{
    /// <summary>
    /// 文字列の暗号化・復号（AES、鍵はパスワードから生成）
    /// </summary>
    public static class ClassEncrypt
    {
        // 鍵生成用のソルト
        private static readonly byte[] salt = Encoding.UTF8.GetBytes("KMeter.ClassEncrypt");


        /// <summary>
        /// 文字列を暗号化する
        /// </summary>
        /// <param name="sourceString">暗号化する文字列</param>
        /// <param name="password">パスワード</param>
        /// <returns>暗号化された文字列（Base64）</returns>
        public static string EncryptString(string sourceString, string password)
        {
            byte[] macKey;
            using (Aes aes = createAes(password, out macKey))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            using (HMACSHA256 hmac = new HMACSHA256(macKey))
            {
                byte[] source = Encoding.UTF8.GetBytes(sourceString);
                byte[] cipher = encryptor.TransformFinalBlock(source, 0, source.Length);
                return Convert.ToBase64String(cipher.Concat(hmac.ComputeHash(cipher)).ToArray());
            }
        }


        /// <summary>
        /// 暗号化された文字列を復号する
        /// </summary>
        /// <param name="cipherString">暗号化された文字列（Base64）</param>
        /// <param name="password">パスワード</param>
        /// <returns>復号された文字列</returns>
        /// <exception cref="FormatException">Base64でない時</exception>
        /// <exception cref="CryptographicException">空の時、そのパスワードで暗号化されていない時</exception>
        public static string DecryptString(string cipherString, string password)
        {
            byte[] data = Convert.FromBase64String(cipherString);
            byte[] macKey;
            using (Aes aes = createAes(password, out macKey))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            using (HMACSHA256 hmac = new HMACSHA256(macKey))
            {
                int macSize = hmac.HashSize / 8;
                if (data.Length <= macSize)
                {
                    throw new CryptographicException("暗号化された文字列ではありません。");
                }

                // 改ざん・パスワード違いの確認
                byte[] cipher = data.Take(data.Length - macSize).ToArray();
                if (!hmac.ComputeHash(cipher).SequenceEqual(data.Skip(cipher.Length)))
                {
                    throw new CryptographicException("パスワードが一致しません。");
                }

                byte[] source = decryptor.TransformFinalBlock(cipher, 0, cipher.Length);
                return Encoding.UTF8.GetString(source);
            }
        }


        /// <summary>
        /// パスワードから鍵・IV・認証鍵を生成する
        /// </summary>
        /// <param name="password">パスワード</param>
        /// <param name="macKey">認証鍵</param>
        /// <returns>AES</returns>
        private static Aes createAes(string password, out byte[] macKey)
        {
            using (Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, salt, 1000))
            {
                Aes aes = Aes.Create();
                aes.Key = deriveBytes.GetBytes(32);
                aes.IV = deriveBytes.GetBytes(16);
                macKey = deriveBytes.GetBytes(32);
                return aes;
            }
        }
    }
}
