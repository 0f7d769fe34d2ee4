/*
 * Encrypts and decrypts strings with TripleDES in ECB mode with PKCS7 padding, under a fixed key
 * made from the UTF-8 bytes of a literal. Ciphertext travels as Base64, and Decrypt exactly
 * reverses Encrypt. Both methods log any exception and return an empty string, so an empty result
 * from Decrypt may mean failure or empty plaintext.
 */
using System;
using System.Security.Cryptography;
using System.Text;


namespace DalneDor.Helpers
{
    public class CryptoEngine
    {
        public static string Encrypt(string input)
        {
            try
            {
                // A null input throws here; the catch then returns an empty string.
                var inputByteArray = Encoding.UTF8.GetBytes(input);

                // TripleDES accepts only 16- or 24-byte keys; any other length throws, and the
                // call returns empty.
                var tripleDES = new TripleDESCryptoServiceProvider
                {
                    Key = Encoding.UTF8.GetBytes("PLACEHOLDER_KEY!"),
                    Mode = CipherMode.ECB,
                    Padding = PaddingMode.PKCS7
                };

                var transform = tripleDES.CreateEncryptor();
                var outPut = transform.TransformFinalBlock(inputByteArray, 0, inputByteArray.Length);

                // Clears key material held by the provider before returning.
                tripleDES.Clear();
                return Convert.ToBase64String(outPut, 0, outPut.Length);

            }
            catch (Exception ex)
            {
                Common.LogManager.Savelog(ex.StackTrace, ex.Message);
                return "";
            }
        }

        public static string Decrypt(string input)
        {
            try
            {
                // Input that is not valid Base64 throws a FormatException, which ends as an empty
                // result.
                var inputByteArray = Convert.FromBase64String(input);

                var tripleDES = new TripleDESCryptoServiceProvider
                {
                    Key = Encoding.UTF8.GetBytes("PLACEHOLDER_KEY!"),
                    Mode = CipherMode.ECB,
                    Padding = PaddingMode.PKCS7
                };

                var transform = tripleDES.CreateDecryptor();
                // Data from another key or corrupted bytes fails the padding check and throws,
                // giving an empty result.
                var outPut = transform.TransformFinalBlock(inputByteArray, 0, inputByteArray.Length);

                tripleDES.Clear();
                return Encoding.UTF8.GetString(outPut);

            }
            catch (Exception ex)
            {
                Common.LogManager.Savelog(ex.StackTrace, ex.Message);
                return "";
            }
        }
    }

}
