using System;
using KMeter;
using Xunit;

namespace KMeter.Tests
{
    /// <summary>
    /// ライセンスキーの確認と保存（ClassEncrypt）
    /// </summary>
    public class ClassEncryptTests
    {
        // SettingWindow と同じく、アセンブリ名を製品キーとする
        private static readonly string publicKey = typeof(ClassEncrypt).Assembly.GetName().Name;

        [Fact]
        public void licenseCheckRefusesWrongKeys()
        {
            // Renaming the assembly changes this password, and keys encrypted with it stop
            // decrypting.
            Assert.Equal("KMeter", publicKey);

            // 他のパスワードで暗号化されたキー
            string otherKey = ClassEncrypt.EncryptString("ABCD-EFGH-IJKL", "OtherProduct");
            // A wrong password must throw, not return other text.
            Assert.ThrowsAny<Exception>(() => ClassEncrypt.DecryptString(otherKey, publicKey));

            // Base64でないキー
            Assert.ThrowsAny<Exception>(() => ClassEncrypt.DecryptString("not a key!", publicKey));

            // 空のキー（PasswordBox は null を返さない）
            Assert.ThrowsAny<Exception>(() => ClassEncrypt.DecryptString("", publicKey));
        }

        [Fact]
        public void storedKeyComesBackOnlyOnSameComputer()
        {
            string licenseKey = "ABCD-EFGH-IJKL";
            string cipherKey = ClassEncrypt.EncryptString(licenseKey, "PC-ONE");

            Assert.Equal(licenseKey, ClassEncrypt.DecryptString(cipherKey, "PC-ONE"));
            Assert.ThrowsAny<Exception>(() => ClassEncrypt.DecryptString(cipherKey, "PC-TWO"));

            // 同じキーでも保存するたびに違う暗号文になる
            string cipherKey2 = ClassEncrypt.EncryptString(licenseKey, "PC-ONE");
            // Each save gives a different ciphertext, so stored keys cannot be compared as
            // strings, only after decrypting.
            Assert.NotEqual(cipherKey, cipherKey2);
            Assert.Equal(licenseKey, ClassEncrypt.DecryptString(cipherKey2, "PC-ONE"));

            // 固定のソルトの旧形式で保存されたキーも読める
            string oldCipherKey = "bGzj761wpKxHxjpZQYLmzp0+9x8emRtRNFGaLaFU6Esj0sS2sJHwP9jC+1g+3u82";
            // Keys saved in the fixed-salt format must still decrypt with the right password and
            // fail with another, so DecryptString has to keep accepting them.
            Assert.Equal(licenseKey, ClassEncrypt.DecryptString(oldCipherKey, "PC-ONE"));
            Assert.ThrowsAny<Exception>(() => ClassEncrypt.DecryptString(oldCipherKey, "PC-TWO"));
        }
    }
}
