/*
 * Hashes a string with SHA-256 and turns the digest into text, so a stored value can be checked by
 * hashing the candidate again and comparing the two strings. One shared instance is built lazily
 * on first use.
 */
namespace WelnoVo.Common.Services
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    public class CustomEncryptor
    {
        private static readonly Lazy<CustomEncryptor> myLazy = new Lazy<CustomEncryptor>(() => { return new CustomEncryptor(); });

        public static CustomEncryptor Instance
        {
            get
            {
                return myLazy.Value;
            }
        }

        /// <summary>
        /// Matches only when the stored text came from this same Encrypt path, because the test is
        /// a plain case-sensitive string equality.
        /// </summary>
        public bool Compare(string theUnencrypted, string theEncrypted)
        {
            return Encrypt(theUnencrypted).Equals(theEncrypted);
        }

        public string Encrypt(string theUnhashedString)
        {
            string output;

            try
            {
                byte[] hash = GetHash(theUnhashedString);
                output = GetStringFromHash(hash);
            }
            catch (Exception ex)
            {
                // Failures are logged and give null instead of propagating.
                App.LogError(ex, "Error creating hash.");
                output = null;
            }

            return output;
        }

        private string GetStringFromHash(byte[] theHash)
        {
            return Encoding.ASCII.GetString(theHash);
        }

        private byte[] GetHash(string theStringToHash)
        {
            byte[] stringbytes = Encoding.ASCII.GetBytes(theStringToHash);
            stringbytes = new SHA256Managed().ComputeHash(stringbytes);
            return stringbytes;
        }
    }
}
