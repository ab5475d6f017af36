// Stand-in for the FSG iOS Keychain plugin: the device keychain that keeps a value across
// reinstalls. Here values are kept in memory for the run; a key never set reads as "".
using System.Collections.Generic;

namespace FSG.iOSKeychain
{
    public static class Keychain
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static string GetValue(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : "";
        }

        public static void SetValue(string key, string value)
        {
            values[key] = value;
        }
    }
}
