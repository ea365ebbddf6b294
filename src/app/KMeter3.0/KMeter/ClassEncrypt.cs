/*
 * Encrypts and decrypts strings with AES-CBC plus an HMAC-SHA256 tag, using keys derived from a
 * password. The output is Base64 of salt, ciphertext and tag. Decryption also reads an older
 * layout that has no salt prefix and uses a fixed salt with 1000 iterations. The two layouts are
 * told apart only by byte length. createAes derives all key material for both directions, so its
 * order of derivation must stay the same for existing data to remain readable.
 */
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
        // 旧形式（固定のソルト、繰り返し1000回）の鍵生成用のソルト
        private static readonly byte[] salt = Encoding.UTF8.GetBytes("KMeter.ClassEncrypt");

        // 暗号化ごとに作るソルトの長さ（16の倍数でないので、旧形式とは長さで見分けられる）
        private const int saltSize = 24;

        // 鍵生成の繰り返し回数
        private const int iterations = 10000;


        /// <summary>
        /// 文字列を暗号化する
        /// </summary>
        /// <param name="sourceString">暗号化する文字列</param>
        /// <param name="password">パスワード</param>
        /// <returns>暗号化された文字列（Base64）</returns>
        public static string EncryptString(string sourceString, string password)
        {
            // 同じ文字列でも毎回違う暗号文になるよう、ソルト（と、それから作るIV）を毎回作る
            byte[] messageSalt = new byte[saltSize];
            // A fresh 24-byte salt makes a new key, IV and MAC key on every call.
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(messageSalt);
            }

            byte[] macKey;
            // Encrypt-then-MAC: the tag covers the salt plus the ciphertext.
            using (Aes aes = createAes(password, messageSalt, iterations, out macKey))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            using (HMACSHA256 hmac = new HMACSHA256(macKey))
            {
                byte[] source = Encoding.UTF8.GetBytes(sourceString);
                // The stored layout is salt followed by ciphertext. Padding makes the ciphertext a
                // whole number of 16-byte blocks, so even an empty string yields 16 bytes.
                byte[] cipher = messageSalt.Concat(encryptor.TransformFinalBlock(source, 0, source.Length)).ToArray();
                // The 32-byte tag goes last. The total length is 24 + 16k + 32 = 56 + 16k, which
                // is always 8 modulo 16 and never a multiple of 16.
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
        /// <exception cref="ArgumentException">ソルトより短い時</exception>
        /// <exception cref="CryptographicException">空の時、そのパスワードで暗号化されていない時</exception>
        public static string DecryptString(string cipherString, string password)
        {
            // Throws FormatException for input that is not Base64.
            byte[] data = Convert.FromBase64String(cipherString);

            // 先頭にソルトを持つ形式か、固定のソルトの旧形式（長さが16の倍数）か
            int saltLength = (data.Length % 16 == 0) ? 0 : saltSize;
            byte[] macKey;
            // The legacy layout is ciphertext plus tag, 16k + 32 bytes, which is a multiple of 16.
            // Any other length is treated as the salted layout, and its first 24 bytes are the
            // salt.
            using (Aes aes = (saltLength == 0) ? createAes(password, salt, 1000, out macKey) : createAes(password, data.Take(saltLength).ToArray(), iterations, out macKey))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            using (HMACSHA256 hmac = new HMACSHA256(macKey))
            {
                // The HMAC-SHA256 HashSize of 256 bits gives a 32-byte tag.
                int macSize = hmac.HashSize / 8;
                // For the salted layout, 56 bytes or fewer means there is no ciphertext block at
                // all. For example, a valid empty-string result is at least 72 bytes.
                if (data.Length <= saltLength + macSize)
                {
                    throw new CryptographicException("暗号化された文字列ではありません。");
                }

                // 改ざん・パスワード違いの確認
                byte[] cipher = data.Take(data.Length - macSize).ToArray();
                // The tag is checked before decrypting. A wrong password produces a different MAC
                // key, so it fails here rather than with a padding error.
                if (!hmac.ComputeHash(cipher).SequenceEqual(data.Skip(cipher.Length)))
                {
                    throw new CryptographicException("パスワードが一致しません。");
                }

                // Decrypts only the bytes after the salt. For legacy data saltLength is 0, so the
                // whole of cipher is used.
                byte[] source = decryptor.TransformFinalBlock(cipher, saltLength, cipher.Length - saltLength);
                return Encoding.UTF8.GetString(source);
            }
        }


        /// <summary>
        /// パスワードから鍵・IV・認証鍵を生成する
        /// </summary>
        /// <param name="password">パスワード</param>
        /// <param name="keySalt">ソルト</param>
        /// <param name="keyIterations">繰り返し回数</param>
        /// <param name="macKey">認証鍵</param>
        /// <returns>AES</returns>
        private static Aes createAes(string password, byte[] keySalt, int keyIterations, out byte[] macKey)
        {
            // Successive GetBytes calls continue one derived stream. Key, IV and MAC key are
            // therefore bytes 0–31, 32–47 and 48–79, and reordering them would break existing
            // data.
            using (Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, keySalt, keyIterations))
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
