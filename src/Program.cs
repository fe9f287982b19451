/*
 * Encrypts or decrypts text given on the command line with AES, deriving the key and IV from a
 * password and salt through Rfc2898DeriveBytes. Main joins the trailing arguments into one string,
 * picks Encrypt or Decrypt by the first argument and prints the Base64 or plain result. Both
 * methods must derive key then IV in the same order so one password and salt reverse each other.
 * Any failure is caught and printed.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace AESsaveConsole
{
    class Program
    {

        //Encrypts a string
        protected static string Encrypt(string content, string salt, string passwd, int bits)
        {
            AesManaged aes = new AesManaged();
            Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(passwd, Encoding.UTF8.GetBytes(salt));
            byte[] byteContent = Encoding.UTF8.GetBytes(content);

            aes.BlockSize = 128;
            // Only 128, 192 or 256 are valid for AES, and others throw; for 256, the key takes the
            // first 32 derived bytes.
            aes.KeySize = bits;
            aes.Key = rfc.GetBytes(aes.KeySize / 8);
            // The IV is the next 16 bytes from the same derivation stream, so it depends on the
            // key having been read first.
            aes.IV = rfc.GetBytes(aes.BlockSize / 8);

            ICryptoTransform encryptor = aes.CreateEncryptor();
            MemoryStream encrypted = new MemoryStream();
            CryptoStream encryptStream = new CryptoStream(encrypted, encryptor, CryptoStreamMode.Write);

            encryptStream.Write(byteContent, 0, byteContent.Length);
            // Writes the final padded block; without it the last partial block would be lost.
            encryptStream.FlushFinalBlock();
            encryptStream.Close();

            return Convert.ToBase64String(encrypted.ToArray());


        }

        //Decrypts a string
        protected static string Decrypt(string cipherText, string salt, string passwd, int bits)
        {
            AesManaged aes = new AesManaged();
            Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(passwd, Encoding.UTF8.GetBytes(salt));
            byte[] byteContent = Convert.FromBase64String(cipherText);

            aes.BlockSize = 128;
            aes.KeySize = bits;
            aes.Key = rfc.GetBytes(aes.KeySize / 8);
            aes.IV = rfc.GetBytes(aes.BlockSize / 8);

            ICryptoTransform decryptor = aes.CreateDecryptor();
            MemoryStream decrypted = new MemoryStream();
            CryptoStream decryptedStream = new CryptoStream(decrypted, decryptor, CryptoStreamMode.Write);

            decryptedStream.Write(byteContent, 0, byteContent.Length);
            decryptedStream.FlushFinalBlock();
            decryptedStream.Close();

            return Encoding.UTF8.GetString(decrypted.ToArray());

        }

        //Arguments:
        //1. (encrypt/decrypt)
        //2. Salt
        //3. Passwd
        //4. Bits
        //5. + (String / stext)

        static void Main(string[] args)
        {
            try
            {
                string text = "";
                // Each word gets a trailing space, so "hi there" becomes "hi there " and that
                // space is encrypted too.
                for (int a = 4; a < args.Length; a++)
                {
                    text = text + args[a] + " ";
                }
                // Any other mode prints nothing, and too few arguments throws into the catch
                // below.
                if (args[0] == "encrypt")
                {
                    Console.WriteLine("Result: " + Encrypt(text, args[1], args[2], int.Parse(args[3])));
                }
                else if (args[0] == "decrypt")
                {
                    Console.WriteLine("Result: " + Decrypt(text, args[1], args[2], int.Parse(args[3])));
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine("Error: " + ex.ToString());
            }
        }
    }
}
