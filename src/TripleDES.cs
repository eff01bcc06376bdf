/*
 * Converts strings to and from TripleDES ciphertext, using one fixed key and IV shared by Encrypt
 * and Decrypt. StrToPassword separately parses a whitespace-separated list of decimal numbers into
 * a byte array.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

// ReSharper disable once CheckNamespace
namespace DownloadRates
{
    public static class TripleDES
    {
        static readonly byte[] Key = {0x01,0x02,0x03,0x04,0x05,0x06,0x07,0x08,0x09,0x0A,0x0B,0x0C,0x0D,0x0E,0x0F,0x10,0x11,0x12,0x13,0x14,0x15,0x16,0x17,0x18};
        static readonly byte[] Iv = {0x01,0x02,0x03,0x04,0x05,0x06,0x07,0x08};

        /// <summary>
        /// Encodes the text as UTF-8 and writes it through an encrypting CryptoStream into memory.
        /// With the provider's default CBC mode and PKCS7 padding the result is always a multiple
        /// of 8 bytes: 5 input bytes give 8, and 8 give 16.
        /// </summary>
        public static byte[] Encrypt(string plainText) 
        { 
            var inputInBytes = (new UTF8Encoding()).GetBytes(plainText); 
            var des = new TripleDESCryptoServiceProvider().CreateEncryptor(Key,Iv); 
            var ms = new MemoryStream(); 
            var encStream = new CryptoStream(ms,des,CryptoStreamMode.Write); 
            encStream.Write(inputInBytes,0,inputInBytes.Length); 
            // FlushFinalBlock writes the padded last block; reading the buffer before it would
            // miss that block.
            encStream.FlushFinalBlock(); 
            ms.Position = 0; 
            var encryptedBytes = new byte[ms.Length]; 
            ms.Read(encryptedBytes,0,(int)ms.Length); 
            // Closing the CryptoStream also closes the MemoryStream, so it must come after the
            // bytes are copied out.
            encStream.Close(); 
            return encryptedBytes; 
        } 

        /// <summary>
        /// Reverses Encrypt. Any failure, such as a length that is not a multiple of 8 or bad
        /// padding, returns an empty string, which callers cannot tell apart from decrypting an
        /// empty string.
        /// </summary>
        public static string Decrypt(byte[] inputInBytes) 
        {
            try {
                var des = new TripleDESCryptoServiceProvider().CreateDecryptor(Key,Iv);
                var ms = new MemoryStream(); 
                var encStream = new CryptoStream(ms,des,CryptoStreamMode.Write); 
                encStream.Write(inputInBytes,0,inputInBytes.Length); 
                encStream.FlushFinalBlock(); 
                ms.Position = 0; 
                var decryptedBytes = new byte[ms.Length]; 
                ms.Read(decryptedBytes,0,(int)ms.Length); 
                encStream.Close(); 
                return (new UTF8Encoding()).GetString(decryptedBytes); 
            } catch {
                return string.Empty;
            }
        }

        /// <summary>
        /// Splits on whitespace and skips the empty tokens that repeated spaces produce, then reads
        /// each token as a decimal number and converts it to a byte, so "12  200 7" gives {12, 200,
        /// 7}. A token that is not a number, or lies outside 0 to 255, throws.
        /// </summary>
        public static byte[] StrToPassword(string str)
        {
            var values = str.Split();
            var result = new List<byte>();
            foreach (var s in values)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    result.Add(System.Convert.ToByte(System.Convert.ToInt64(s)));
                }
            }
            return result.ToArray();
        }
    }
}
