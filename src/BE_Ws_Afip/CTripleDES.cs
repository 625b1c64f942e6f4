/*
 * Encrypts and decrypts with Triple DES using the key and IV fixed at construction. The byte
 * overloads return raw bytes. The string overloads encrypt UTF-8 text to a Base64 string, and
 * decrypt by reversing that: Base64, then cipher, then UTF-8. All four build a fresh encryptor or
 * decryptor from the shared provider and hand it to Transform.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BE_Ws_Afip
{
    internal class CTripleDES
    {
        private readonly byte[] _key;
        private readonly byte[] _iv;
        private readonly TripleDESCryptoServiceProvider _tDes = new TripleDESCryptoServiceProvider();
        private readonly UTF8Encoding _utf8Encoding = new UTF8Encoding();

        public CTripleDES(byte[] key, byte[] iv)
        {
            this._key = key;
            this._iv = iv;
        }

        public byte[] Encrypt(byte[] input)
        {
            return Transform(input, _tDes.CreateEncryptor(_key, _iv));
        }

        public byte[] Decrypt(byte[] input)
        {
            return Transform(input, _tDes.CreateDecryptor(_key, _iv));
        }

        public string Encrypt(string text)
        {
            var input = _utf8Encoding.GetBytes(text);
            var output = Transform(input, _tDes.CreateEncryptor(_key, _iv));
            return Convert.ToBase64String(output);
        }

        public string Decrypt(string text)
        {
            var input = Convert.FromBase64String(text);
            var output = Transform(input, _tDes.CreateDecryptor(_key, _iv));
            return _utf8Encoding.GetString(output);
        }


        /// <summary>
        /// Pushes all of the input through a write-mode CryptoStream into memory, then reads the
        /// whole buffer back as the result.
        /// </summary>
        private byte[] Transform(byte[] input, ICryptoTransform cryptoTransform)
        {
            var memStrm = new MemoryStream();
            var cryptoStrm = new CryptoStream(memStrm, cryptoTransform, CryptoStreamMode.Write);
            cryptoStrm.Write(input, 0, input.Length);
            // Writes the final padded block; without it the last block would be missing from the
            // buffer.
            cryptoStrm.FlushFinalBlock();

            // Writing left the position at the end, so it is rewound before reading.
            memStrm.Position = 0;
            var result = new byte[memStrm.Length];
            memStrm.Read(result, 0, result.Length);
            memStrm.Close();
            cryptoStrm.Close();
            return result;
        }
    }
}
