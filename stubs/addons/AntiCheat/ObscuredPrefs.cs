// Stands in for the Anti-Cheat Toolkit's ObscuredPrefs (CodeStage): PlayerPrefs with values stored
// obscured and signed. Key K holds the value (UTF-8, XOR-ed with a key stream drawn from the app
// secret and K, Base64); key K + ".sig" holds "<device tag>:<HMAC-SHA256 over K, the stored text and
// the device tag>". Reading a value whose signature does not match (the value or signature edited in
// the PlayerPrefs file, or one of them missing) raises onAlterationDetected; a genuine signature from
// another device raises onPossibleForeignSavesDetected. The value read is returned in both cases.
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        private const string SignatureSuffix = ".sig";
        private static readonly byte[] s_AppSecret = Encoding.UTF8.GetBytes("Archery.ObscuredPrefs.7f3c91d2a64e");
        private static string s_DeviceTag;

        public static System.Action onAlterationDetected;
        public static System.Action onPossibleForeignSavesDetected;

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
            PlayerPrefs.DeleteKey(key + SignatureSuffix);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Read(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            string stored = System.Convert.ToBase64String(Crypt(key, Encoding.UTF8.GetBytes(value)));
            PlayerPrefs.SetString(key, stored);
            PlayerPrefs.SetString(key + SignatureSuffix, DeviceTag + ":" + Sign(key, stored, DeviceTag));
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            string value;
            return Read(key, out value) ? value == "1" : defaultValue;
        }

        public static void SetBool(string key, bool value)
        {
            SetString(key, value ? "1" : "0");
        }

        private static bool Read(string key, out string value)
        {
            value = null;
            if (!PlayerPrefs.HasKey(key))
                return false;
            string stored = PlayerPrefs.GetString(key, "");
            string signature = PlayerPrefs.GetString(key + SignatureSuffix, "");
            int colon = signature.IndexOf(':');
            string tag = colon >= 0 ? signature.Substring(0, colon) : "";
            if (colon < 0 || !CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(signature.Substring(colon + 1)), Encoding.ASCII.GetBytes(Sign(key, stored, tag))))
            {
                if (onAlterationDetected != null) onAlterationDetected();
            }
            else if (tag != DeviceTag)
            {
                if (onPossibleForeignSavesDetected != null) onPossibleForeignSavesDetected();
            }
            try
            {
                value = Encoding.UTF8.GetString(Crypt(key, System.Convert.FromBase64String(stored)));
                return true;
            }
            catch (System.FormatException)
            {
                return false;                   // not even readable: as if missing
            }
        }

        /// <summary>XOR with a key stream made of HMAC blocks over the key name and a counter.</summary>
        private static byte[] Crypt(string key, byte[] data)
        {
            byte[] result = new byte[data.Length];
            using (HMACSHA256 hmac = new HMACSHA256(s_AppSecret))
            {
                byte[] block = null;
                for (int i = 0; i < data.Length; i++)
                {
                    if (i % 32 == 0)
                        block = hmac.ComputeHash(Encoding.UTF8.GetBytes("stream\n" + key + "\n" + (i / 32)));
                    result[i] = (byte)(data[i] ^ block[i % 32]);
                }
            }
            return result;
        }

        private static string Sign(string key, string stored, string tag)
        {
            using (HMACSHA256 hmac = new HMACSHA256(s_AppSecret))
                return System.Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes("sig\n" + key + "\n" + stored + "\n" + tag)));
        }

        /// <summary>Short hash of this machine and user: which device wrote a value.</summary>
        private static string DeviceTag
        {
            get
            {
                if (s_DeviceTag == null)
                {
                    byte[] id = SHA256.HashData(Encoding.UTF8.GetBytes(System.Environment.MachineName + "\n" + System.Environment.UserName));
                    s_DeviceTag = System.Convert.ToHexString(id, 0, 8);
                }
                return s_DeviceTag;
            }
        }
    }
}
