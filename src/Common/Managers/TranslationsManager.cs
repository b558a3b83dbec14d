using System.Collections.Generic;
using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// Gives the texts of the current language. A key without a translation gives the caller's
    /// fallback. The chosen language is kept in PlayerPrefs.
    /// </summary>
    public class TranslationsManager : Manager
    {
        const string LANGUAGE_KEY = "translations_current_language";

        public SystemLanguage currentLanguage = SystemLanguage.English;

        /// <summary>
        /// Language → key → text.
        /// </summary>
        public Dictionary<SystemLanguage, Dictionary<string, string>> translations = new Dictionary<SystemLanguage, Dictionary<string, string>>();

        public override void Init()
        {
            currentLanguage = (SystemLanguage) PlayerPrefs.GetInt(LANGUAGE_KEY, (int) currentLanguage);
        }

        public void UpdateCurrentLanguage(SystemLanguage language)
        {
            currentLanguage = language;
            PlayerPrefs.SetInt(LANGUAGE_KEY, (int) language);
        }

        /// <summary>
        /// Falls back to the key itself.
        /// </summary>
        public string GetText(string key)
        {
            return GetText(key, key);
        }

        public string GetText(string key, string fallback)
        {
            Dictionary<string, string> texts;
            string text;
            if (translations.TryGetValue(currentLanguage, out texts) && texts.TryGetValue(key, out text))
            {
                return text;
            }
            return fallback;
        }
    }
}
