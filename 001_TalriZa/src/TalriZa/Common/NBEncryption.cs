/*
 * Encrypts and decrypts strings with AES, using the UTF-8 bytes of a key string directly as the
 * AES key. EncrypteString creates a fresh random IV for each call. It writes that IV in clear
 * ahead of the ciphertext and returns the whole buffer as Base64. DecryptString takes the first
 * block-sized bytes back as the IV and decrypts the remainder, so it expects exactly the layout
 * EncrypteString produces. Both methods return "" for empty input and null when any step throws,
 * after handing the exception to App.RaiseExceptionIgnoredEvent.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TalriZa.Common
{
    class NBEncryption
    {
        /// <summary>
        /// 加密字符串
        /// </summary>
        /// <param name="rawMessage">需要加密的字符串</param>
        /// <param name="publicKey">加密秘钥, 长度必须为32</param>
        /// <returns></returns>
        public static string EncrypteString(string rawMessage, string publicKey)
        {
            // Null or empty arguments short-circuit to "", so an empty result never means
            // encrypted data.
            if (string.IsNullOrEmpty(rawMessage) || string.IsNullOrEmpty(publicKey))
            {
                return "";
            }
            // Stays null if anything in the try block throws, which is how callers can tell
            // failure apart from the "" returned for empty input.
            string encryptedString = null;
            try
            {
                byte[] rawBytes = Encoding.UTF8.GetBytes(rawMessage);
                // AES takes only 16, 24 or 32 byte keys, so the key string's UTF-8 length must be
                // one of those (32 ASCII characters gives AES-256). Any other length makes the Key
                // setter throw, and the method returns null.
                byte[] keyBytes = Encoding.UTF8.GetBytes(publicKey);

                //create encrypt class && set key
                AesCryptoServiceProvider aes = new AesCryptoServiceProvider();
                aes.Key = keyBytes;
                // Each call gets a new random IV, so the same text encrypted twice gives different
                // output; the IV is stored with the ciphertext rather than kept elsewhere.
                aes.GenerateIV();///init aes.IV

                // create encrypt interface
                using (ICryptoTransform trans = aes.CreateEncryptor()) // ICryptoTransform
                {
                    //create memory stream to write encrypted file.
                    using (MemoryStream memory = new MemoryStream())
                    {
                        // The IV is written straight into memory before anything passes through
                        // cs, so it sits at offset 0 where DecryptString looks for it.
                        CryptoStream cs = new CryptoStream(memory, trans, CryptoStreamMode.Write);

                        //write iv to begin of stream.
                        memory.Write(aes.IV, 0, aes.IV.Length);
                        
                        //load the bytes that need to be encrypte
                        cs.Write(rawBytes, 0, rawBytes.Length);
                        // Close flushes the final padded block into memory; reading memory before
                        // this would lose the last block. Example: "hello" is 5 bytes, padded to
                        // one 16-byte block, so the output is 16 IV bytes + 16 = 32 bytes, or 44
                        // Base64 characters.
                        cs.Close();

                        // ToArray still returns the contents even though closing cs has also
                        // closed memory.
                        byte[] encryptedBytes = memory.ToArray();

                        //将加密好的数据转成string.
                        encryptedString = Convert.ToBase64String(encryptedBytes);
                    }
                }
                aes.Clear();
            }
            catch (Exception ex)
            {
                // The exception is reported, not rethrown, and encryptedString is still null.
                App.RaiseExceptionIgnoredEvent(ex);
            }
            return encryptedString;
        }
        /// <summary>
        /// 解密被加密的字符串
        /// </summary>
        /// <param name="encryptedString">密文</param>
        /// <param name="publicKey">解密密钥</param>
        /// <returns>解密成功返回明文</returns>
        public static string DecryptString(string encryptedString, string publicKey)
        {
            if (string.IsNullOrEmpty(encryptedString) || string.IsNullOrEmpty(publicKey))
            {
                return "";
            }
            string rawMessage = null;

            try
            {
                byte[] encryptedBytes = Convert.FromBase64String(encryptedString);
                // The key is turned into bytes the same way as in EncrypteString, so the same
                // string must be passed to both.
                byte[] keyBytes = Encoding.UTF8.GetBytes(publicKey);

                // create aes interface
                AesCryptoServiceProvider aes = new AesCryptoServiceProvider();

                // set key
                aes.Key = keyBytes;

                //init iv;
                int ivLen = aes.BlockSize >> 3; //get block size, 128 bit = 16 byte
                // AES BlockSize is 128 bits, so ivLen is 16. Input shorter than that cannot hold
                // an IV and returns "" instead of null.
                if (encryptedBytes.Length < ivLen)
                {
                    return "";
                }
                byte[] ivBytes = new byte[ivLen];
                int index = 0;
                // Copies bytes 0..15 of the decoded data, the IV that EncrypteString wrote first.
                for (; index < ivBytes.Length; index++)
                {
                    ivBytes[index] = encryptedBytes[index];
                }
                aes.IV = ivBytes;

                using (ICryptoTransform trans = aes.CreateDecryptor())
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        CryptoStream cs = new CryptoStream(ms, trans, CryptoStreamMode.Write);

                        //skip iv
                        cs.Write(encryptedBytes, ivLen, encryptedBytes.Length - ivLen);
                        // Only the bytes after the IV go through the decryptor. Close runs the
                        // last block through padding removal, and a wrong key or altered data can
                        // fail that step, throw and yield null.
                        cs.Close();

                        byte[] decryptedbytes = ms.ToArray();

                        // Decoded as UTF-8, matching how EncrypteString encoded the plain text.
                        rawMessage = Encoding.UTF8.GetString(decryptedbytes);
                    }
                }
                aes.Clear();
            }
            catch (Exception ex)
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }
            return rawMessage;
        }
    }
}
