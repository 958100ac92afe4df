/*
 * Static helpers for random strings, Rijndael encryption and HMAC-SHA512 hashing. Encryption and
 * decryption must be paired with the same key, IV, text encoding and prefix flag. The string
 * Encrypt overloads and DecryptToString use UTF-16, while EncryptWithHash and DecryptWithHash use
 * UTF-8 text and Base64 for ciphertext, key and IV. EncryptWithHash puts a keyed HMAC of the
 * plaintext in front of it before encrypting, and DecryptWithHash recomputes that HMAC with the
 * same key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using Quasaren.Core;
using Quasaren.Core.Exceptions;

namespace Quasaren.Core.Security.Cryptography
{
    public static class CryptographyHelper
    {

        /// <summary>
        /// Non-cryptographic generator used only by GenerateUserName, which locks on it around
        /// every draw.
        /// </summary>
        private static Random _rnd = new Random();

        private static readonly RNGCryptoServiceProvider _secureRnd = new RNGCryptoServiceProvider();

        private const int KeySize = 256;

        private const int DummyPrefixSize = 4;

        /// <summary>
        /// Counted in bytes, so each salt from GenerateSalt is 512 bytes long.
        /// </summary>
        private const Int32 SaltSize = 512;

        /// <summary>
        /// Two UTF-16 characters make exactly DummyPrefixSize bytes; Decrypt only skips these bytes
        /// and never compares them.
        /// </summary>
        private static Byte[] DummyPrefix => Encoding.Unicode.GetBytes("ES");


        /// <summary>
        /// Two null arrays compare equal; arrays of one length are read to the end, so the running
        /// time doesn't tell where they differ.
        /// </summary>
        public static bool CompareByteArrays(Byte[] data1, Byte[] data2)
        {

            if (data1 == null && data2 == null)
            {
                return true;

            }

            if (data1 == null || data2 == null)
            {
                return false;
            }

            if (data1.Length != data2.Length)
            {
                return false;
            }

            int difference = 0;
            for (int i = 0; i < data1.Length; i++)
            {
                // XOR is nonzero only where two bytes differ, and OR keeps any bit that was set,
                // so a single mismatch such as 0x0F against 0x0E leaves difference at 1.
                difference |= data1[i] ^ data2[i];
            }

            return difference == 0;
        }

        /// <summary>
        /// The IV length follows the block size, which stays at its 128-bit default, so the result
        /// is 16 bytes whatever KeySize holds.
        /// </summary>
        public static Byte[] GenerateIV()
        {
            var aesProvider = new RijndaelManaged();

            aesProvider.KeySize = KeySize;
            aesProvider.GenerateIV();

            return aesProvider.IV;

        }

        public static Byte[] GenerateSalt()
        {

            byte[] saltBytes = new byte[SaltSize];

            using (var rng = new RNGCryptoServiceProvider())
                rng.GetBytes(saltBytes);

            return saltBytes;
        }

        /// <summary>
        /// Each character first picks one of three groups with equal chance and then a character
        /// within that group, so digits make up about a third of the result; length 0 gives an
        /// empty string.
        /// </summary>
        public static string GenerateUserName(int length)
        {
            string letters = "abcdefghijklmnopqrstuvwxyz";
            string numerics = "1234567890";

            string[] groups = { letters, numerics, letters.ToUpper() };
            string result = string.Empty;
            // The shared Random isn't thread-safe, so callers take it in turn.
            lock (_rnd)
            {
                for (int i = 0; i < length; i++)
                {
                    int group = _rnd.Next(3);
                    int groupLength = groups[group].Length;
                    result += groups[group][_rnd.Next(groupLength)];
                }
            }
            return result;
        }




        public static string GeneratePassword(int length)
        {

            string letters = "abcdefghijklmnopqrstuvwxyz";
            string numerics = "1234567890";
            string special = "!$?&@.:+-";

            // special is listed twice, so two of the five equally likely group picks give a
            // special character: a 2 in 5 chance at each position.
            string[] groups = { special, letters, numerics, letters.ToUpper(), special };
            string result = string.Empty;
            for (int i = 0; i < length; i++)
            {
                int group = NextSecureRandom(5);
                int groupLength = groups[group].Length;
                result += groups[group][NextSecureRandom(groupLength)];
            }
            return result;
        }


        private static int NextSecureRandom(int maxValue)
        {
            byte[] buffer = new byte[4];
            _secureRnd.GetBytes(buffer);
            // The remainder maps the random 32-bit value into 0..maxValue-1; for example,
            // 4000000003 % 5 gives 3.
            return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)maxValue);
        }


        private static byte[] ConcatenateByte(byte[] value1, byte[] value2)
        {
            List<Byte> bytes = new List<byte>(value1);

            bytes.AddRange(value2);

            return bytes.ToArray();
        }

        /// <summary>
        /// On any exception this logs it through ExceptionLogger and returns null instead of
        /// throwing. For example, a 20-byte key is rejected, because Rijndael takes 16, 24 or 32
        /// bytes.
        /// </summary>
        public static Byte[] Encrypt(Byte[] input, Byte[] key, Byte[] iv, Boolean addDummyPrefix)
        {

            try
            {

                var algorithm = Rijndael.Create();
                algorithm.KeySize = KeySize;

                using (ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv))
                using (var ms = new MemoryStream())
                using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))

                {
                    cs.Write(input, 0, input.Length);
                    // FlushFinalBlock writes the padded last block, so the output is rounded up to
                    // a multiple of 16 bytes: 20 input bytes give 32, and 32 give 48. It has to
                    // run before ms.ToArray.
                    cs.FlushFinalBlock();

                    if (addDummyPrefix)
                    {
                        return ConcatenateByte(DummyPrefix, ms.ToArray());
                    }

                    return ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.Publish(ex);
            }
            return null;


        }


        /// <summary>
        /// Text is encoded as UTF-16, which matches DecryptToString; for example, 10 characters
        /// give 20 bytes, then 32 ciphertext bytes, then 36 with the prefix.
        /// </summary>
        public static Byte[] Encrypt(string value, byte[] key, byte[] iv, Boolean addDummyPrefix)
        {
            Byte[] input = Encoding.Unicode.GetBytes(value);
            return Encrypt(input, key, iv, addDummyPrefix);
        }


        /// <summary>
        /// Calls the private three-argument Encrypt, which adds no prefix and lets exceptions
        /// through instead of returning null.
        /// </summary>
        public static Byte[] Encrypt(string value, byte[] key, byte[] iv)
        {
            Byte[] input = Encoding.Unicode.GetBytes(value);
            return Encrypt(input, key, iv);
        }


        private static Byte[] Encrypt(Byte[] value, Byte[] key, Byte[] iv)
        {

            var algorithm = new RijndaelManaged();
            algorithm.KeySize = KeySize;


            using (ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv))
            using (var ms = new MemoryStream())
            using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))

            {
                cs.Write(value, 0, value.Length);
                cs.FlushFinalBlock();
                return ms.ToArray();

            }
        }


        /// <summary>
        /// Key and IV arrive as Base64 and the result is returned as Base64; the text is encoded as
        /// UTF-8, unlike the other string overloads.
        /// </summary>
        public static String EncryptWithHash(String value, String key, String iv)
        {

            Byte[] input = EncryptWithHash(Encoding.UTF8.GetBytes(value.ToCharArray()), System.Convert.FromBase64String(key), System.Convert.FromBase64String(iv));
            return System.Convert.ToBase64String(input);
        }


        private static Byte[] EncryptWithHash(Byte[] value, Byte[] key, Byte[] iv)
        {
            Byte[] hash = Hash(value, key);

            // The plaintext layout is [hash length][hash][value]. The HMAC-SHA512, keyed with the
            // encryption key, is 64 bytes, so a 10-byte value becomes 75 bytes, which encrypt to
            // 80.
            Byte[] input = new Byte[value.Length + hash.Length + 1];
            input[0] = System.Convert.ToByte(hash.Length);

            Buffer.BlockCopy(hash, 0, input, 1, hash.Length);
            Buffer.BlockCopy(value, 0, input, 1 + hash.Length, value.Length);

            Byte[] encryptedData = Encrypt(input, key, iv);

            return encryptedData;
        }


        /// <summary>
        /// Unlike the prefixed Encrypt, this method lets failures propagate to the caller.
        /// </summary>
        public static Byte[] Decrypt(Byte[] value, Byte[] key, Byte[] iv, Boolean containsDummyPrefix)
        {

            var algorithm = new RijndaelManaged();
            algorithm.KeySize = KeySize;

            using (ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv))
            using (var ms = new MemoryStream(value))
            {

                if (containsDummyPrefix)
                {
                    // The position must be set before the CryptoStream wraps the stream, so that
                    // decryption starts right after the 4 prefix bytes.
                    ms.Position = DummyPrefixSize;
                }

                using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                {
                    // Ciphertext is never shorter than its padded plaintext, so a buffer of
                    // value.Length always holds the result, which is read to the end of the stream
                    // and then trimmed to the bytes read.
                    Byte[] unEncryptedData = new Byte[value.Length];
                    int bytesRead = 0, count;
                    while ((count = cs.Read(unEncryptedData, bytesRead, unEncryptedData.Length - bytesRead)) > 0)
                        bytesRead += count;

                    Array.Resize(ref unEncryptedData, bytesRead);
                    return unEncryptedData;
                }
            }


        }


        public static String DecryptToString(Byte[] value, Byte[] key, Byte[] iv, Boolean containsDummyPrefix)
        {
            return Encoding.Unicode.GetString(Decrypt(value, key, iv, containsDummyPrefix));
        }


        private static Byte[] Decrypt(Byte[] value, Byte[] key, Byte[] iv)
        {

            var algorithm = new RijndaelManaged();
            algorithm.KeySize = KeySize;

            using (ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv))
            using (var ms = new MemoryStream(value))
            using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
            {
                Byte[] unEncryptedData = new Byte[value.Length];
                int bytesRead = 0, count;
                while ((count = cs.Read(unEncryptedData, bytesRead, unEncryptedData.Length - bytesRead)) > 0)
                    bytesRead += count;

                Array.Resize(ref unEncryptedData, bytesRead);
                return unEncryptedData;
            }
        }


        public static String DecryptToString(Byte[] value, Byte[] key, Byte[] iv)
        {
            return System.Text.Encoding.Unicode.GetString(Decrypt(value, key, iv));
        }


        private static Byte[] DecryptWithHash(Byte[] value, Byte[] key, Byte[] iv)
        {
            Byte[] decryptedData = Decrypt(value, key, iv);

            // The first byte gives the number of hash bytes that follow; EncryptWithHash writes 64
            // there.
            Int32 hashSize = System.Convert.ToInt32(decryptedData[0]);

            Byte[] hash = new Byte[hashSize];

            Buffer.BlockCopy(decryptedData, 1, hash, 0, hashSize);


            // The data is what remains after the length byte and the hash; for example, 75
            // decrypted bytes minus 65 leave 10. A declared length larger than the decrypted bytes
            // makes one of the copies throw.
            Byte[] data = new Byte[decryptedData.Length - (hashSize + 1)];
            Buffer.BlockCopy(decryptedData, hashSize + 1, data, 0, data.Length);

            Byte[] newHash = Hash(data, key);

            if (!CompareByteArrays(hash, newHash))
            {
                data = null;
            }

            return data;
        }


        public static String DecryptWithHash(String value, String key, string iv)
        {

            Byte[] input = DecryptWithHash(System.Convert.FromBase64String(value), System.Convert.FromBase64String(key), System.Convert.FromBase64String(iv));

            // A failed hash check yields null here, and GetString rejects null with an
            // ArgumentNullException instead of returning a string.
            return System.Text.Encoding.UTF8.GetString(input);
        }


        /// <summary>
        /// The HMAC is keyed with the salt and computed over the UTF-16 bytes of value, giving 64
        /// bytes; the same value and salt always give the same result.
        /// </summary>
        public static Byte[] HashValue(String value, Byte[] salt)
        {
            var data = Encoding.Unicode.GetBytes(value);
            using (var hmac = new HMACSHA512(salt))
                return hmac.ComputeHash(data);

        }


        private static Byte[] Hash(Byte[] value, Byte[] key)
        {
            using (var hmac = new HMACSHA512(key))
                return hmac.ComputeHash(value);
        }


        public static Byte[] Hash(Byte[] value, Byte[] salt, Byte[] key)
        {
            Byte[] concatenation = ConcatenateByte(value, salt);
            return Hash(concatenation, key);
        }


        public static Byte[] Hash(System.Char[] value, Byte[] salt, Byte[] key)
        {
            Byte[] input = CharArrayToByteArray(value);
            return Hash(input, salt, key);
        }


        /// <summary>
        /// Uses UTF-8, so the char[] Hash path encodes text differently from the UTF-16 used by
        /// HashValue.
        /// </summary>
        public static Byte[] CharArrayToByteArray(System.Char[] value)
        {
            return System.Text.Encoding.UTF8.GetBytes(value);
        }






    }
}
