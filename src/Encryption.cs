namespace EvroTra
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Encrypts and decrypts strings from and to gold data types and software licenses.
    /// </summary>
    public static class Encryption
    {
        private static readonly TripleDESCryptoServiceProvider Des = new TripleDESCryptoServiceProvider();
        private static readonly MD5CryptoServiceProvider HashMd5 = new MD5CryptoServiceProvider();

        /// <summary>
        /// Since keys can't be over 24 bytes and a hash is always 16,
        /// MD5 algorithm is used to obtain the hash.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>the hash of the value</returns>
        private static byte[] Md5Hash(string value)
        {
            return HashMd5.ComputeHash(Encoding.ASCII.GetBytes(value));
        } // md5 hash

        /// <summary>
        /// Decrypts the specified encrypted string.
        /// </summary>
        /// Notes:
        /// We Use TripleDES instead of DES because DES is too insecure.
        /// The Algorithm instance generates a random key and IV for the current instance. 
        /// You may display the key and IV, and use the same key and IV for later decryption, 
        /// however randomly generated keys are far more secure.
        /// Most modal encryption algorithms requires an auxiliary string input,(initialization vector). Initialization vectors shouldn't be seen as secret keys, but can't be sent in plaintext with the key either.
        /// The IV property sets or gets a supplemental string used in some cryptographic permutations. Note that IV values must conform to the block size required by the particular privider implementation of the encryption algorithm. Also note that users should set the CipherMode property to ECB if they do not wish to use an IV.
        ///
        /// <param name="encryptedString">The encrypted string.</param>
        /// <returns></returns>
        public static string Decrypt(string encryptedString)
        {
            if (string.IsNullOrEmpty(encryptedString))
            {
                return string.Empty;
            }

            try
            {
                // The key used in the crypt, better if more complex.
                Des.Key = Md5Hash("ENCRYPTION_KEY_PLACEHOLDER");

                // ECB mode, no initialization vector
                Des.Mode = CipherMode.ECB; // https://www.owasp.org/index.php/Using_the_Java_Cryptographic_Extensions#Initialization_Vector_Use

                // Get the data from BASE64 string
                byte[] data = Convert.FromBase64String(encryptedString);

                // The final operation of DES crypto algorithm
                return Encoding.ASCII.GetString(Des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
            catch
            {
                return string.Empty;
            }
        } // decrypt from base64 string to string overload

        /// <summary>
        /// Encrypts the specified string to encrypt.
        /// </summary>
        /// <param name="stringToEncrypt">The string to encrypt.</param>
        /// <returns>encypted string in base64 format</returns>
        public static string Encrypt(string stringToEncrypt)
        {
            // The key used in the crypt, better if more complex.
            Des.Key = Md5Hash("ENCRYPTION_KEY_PLACEHOLDER");

            // ECB mode, no initialization vector
            Des.Mode = CipherMode.ECB; // https://www.owasp.org/index.php/Using_the_Java_Cryptographic_Extensions#Initialization_Vector_Use

            // Convert to bytes
            byte[] data = Encoding.ASCII.GetBytes(stringToEncrypt);

            // Encrypt the data returning a BASE64 string
            return Convert.ToBase64String(Des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
        } // triple des
    } // class
}
