/*
 * Encrypts and decrypts strings with Rijndael and hashes strings with MD5. The public Encrypt
 * turns the text into UTF-16 bytes, derives a 32-byte key and then a 16-byte IV from the password
 * with PasswordDeriveBytes salted by the UTF-16 bytes of keystring, and returns the cipher bytes
 * as Base64. Decrypt undoes each step in reverse, so text round-trips only when the same password
 * and keystring are used. No state is kept between calls.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;



namespace LORRADEX.CoreShared
{
    public static class Cripto
    {

        /// <summary>
        /// Used as the salt in both Encrypt and Decrypt; changing it makes every earlier ciphertext
        /// undecryptable.
        /// </summary>
        private const string keystring = "SALT_PLACEHOLDER";

        private static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();

            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);

            cs.Write(clearData, 0, clearData.Length);
            // Closing the CryptoStream writes the final padded block, so ms must be read after
            // this; MemoryStream.ToArray still works on a closed stream.
            cs.Close();

            return ms.ToArray();
        }

        public static string Encrypt(string clearText, string Password)
        {

            byte[] passwordBytes = Encoding.Unicode.GetBytes(keystring);

            byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, passwordBytes);

            // Key and IV come from two consecutive GetBytes calls on one PasswordDeriveBytes, so
            // Decrypt must ask in the same order and sizes: 32 bytes for a 256-bit key, then 16
            // for the 128-bit block.
            byte[] encryptedData = Encrypt(clearBytes, pdb.GetBytes(32), pdb.GetBytes(16));
            return Convert.ToBase64String(encryptedData);

        }

        public static string Decrypt(string cipherText, string Password)
        {
            try
            {
                byte[] passwordBytes = System.Text.Encoding.Unicode.GetBytes(keystring);
                byte[] bytesToBeDecrypted = Convert.FromBase64String(cipherText);

                var pdb = new PasswordDeriveBytes(Password, passwordBytes);

                byte[] encryptedData = Decrypt(bytesToBeDecrypted, pdb.GetBytes(32), pdb.GetBytes(16));

                return System.Text.Encoding.Unicode.GetString(encryptedData);
            }
            catch
            {
                // Any exception above, such as bad Base64 or a padding error from a wrong
                // password, ends here, so callers get an empty string instead of an exception.
                return "";
            }
        }

        private static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();

            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);

            cs.Write(cipherData, 0, cipherData.Length);
            cs.Close();

            return ms.ToArray();
        }

        public static string GetMd5Hash(string input)
        {
            using (MD5 md5Hash = MD5.Create())
            {
                // Convert the input String to a byte array and compute the hash.
                byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

                // Create a new Stringbuilder to collect the bytes
                // and create a String.
                var sBuilder = new StringBuilder();

                // Loop through each byte of the hashed data 
                // and format each one as a hexadecimal String.
                for (int i = 0; i < data.Length; i++)
                {
                    // "x2" gives two lowercase hex digits per byte, so the 16-byte hash becomes 32
                    // characters.
                    sBuilder.Append(data[i].ToString("x2"));
                }

                // Return the hexadecimal String.
                return sBuilder.ToString();
            }
        }
    }
}
