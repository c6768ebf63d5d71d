/*
 * Looks up localized text from a JSON table in Resources and wraps PlayerPrefs reads and writes of
 * flags and strings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Common
{
    public static class Common
    {
        static Dictionary<string, string> _texts;

        public static string LocalizedStringForKey(string key)
        {
            if (key == null) return "";
            // The table is loaded on the first call only. A key missing from it returns the key
            // itself.
            _texts ??= JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>("Config/localization").text);
            return _texts.TryGetValue(key, out var text) ? text : key;
        }

        /// <summary>
        /// A missing key reads as 0 and so as false; flags are stored as 1 or 0.
        /// </summary>
        public static bool BoolFromUserDefaults(string key) => PlayerPrefs.GetInt(key) != 0;
        public static void SetBoolToUserDefaults(bool value, string key) => PlayerPrefs.SetInt(key, value ? 1 : 0);
        public static void SetStringToUserDefaults(string value, string key) => PlayerPrefs.SetString(key, value);
    }
}
