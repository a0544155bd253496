/*
 * Turns a serializable object into a Base64 string, and back, protected twice with Windows DPAPI
 * for the current user. GetString serializes the object, encrypts it using a fresh random salt as
 * entropy, wraps salt and ciphertext in a UserData, then serializes and encrypts that wrapper
 * without entropy. GetData undoes the outer layer first to recover the salt, then the inner one.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace GoonCam
{
    [Serializable]
    class UserData<T> where T : class
    {
        private byte[] Salt { get; set; }
        private byte[] Data { get; set; }

        public static string GetString(T data)
        {
            UserData<T> protectedData = new UserData<T>();
            // A new 32-byte salt per call makes equal inputs produce different strings.
            byte[] salt = new byte[32];
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            rng.GetBytes(salt);
            protectedData.Salt = salt;

            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            formatter.Serialize(ms, data);
            protectedData.Data = ProtectedData.Protect(ms.ToArray(), salt, DataProtectionScope.CurrentUser);

            ms = new MemoryStream();
            formatter.Serialize(ms, protectedData);
            // The outer layer has no entropy, so GetData can open it without knowing the salt.
            return Convert.ToBase64String(ProtectedData.Protect(ms.ToArray(),
                null, DataProtectionScope.CurrentUser));
        }

        public static T GetData(string dataString)
        {
            // Blank or null input returns null without decoding.
            if(string.IsNullOrWhiteSpace(dataString))
                return null;

            BinaryFormatter formatter = new BinaryFormatter();
            try
            {
                UserData<T> outer =
                    (UserData<T>)formatter.Deserialize(
                    new MemoryStream(
                        ProtectedData.Unprotect(
                        Convert.FromBase64String(dataString),
                        null, DataProtectionScope.CurrentUser)));

                return (T)formatter.Deserialize(
                    new MemoryStream(
                    ProtectedData.Unprotect(outer.Data, outer.Salt, DataProtectionScope.CurrentUser)));
            }
            catch //should return null anyway
            { }
            // Any failure, such as bad Base64, another user's data or a wrong type, also yields
            // null.
            return null;
        }
    }
}
