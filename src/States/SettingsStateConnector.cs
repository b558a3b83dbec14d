using Common.Managers;
using Common.Managers.States.UI;
using UnityEngine.UI;

namespace States
{
    public class SettingsStateConnector : UIConnector
    {
        public Button sound;
        public Button music;
        public Button support;
        public Button language;
        public Button cancel;

        public MultipleText header;
        public MultipleText soundText;
        public MultipleText musicText;
        public MultipleText supportText;
        public MultipleText languageText;

        /// <summary>
        /// Labels change only when this runs. Call it again after switching language. Each key
        /// brings its own English fallback.
        /// </summary>
        public void RefreshTranslations()
        {
            TranslationsManager translations = Manager.Get<TranslationsManager>();
            header.SetText(translations.GetText("settings.header", "SETTINGS"));
            soundText.SetText(translations.GetText("settings.sound", "SOUND"));
            musicText.SetText(translations.GetText("settings.music", "MUSIC"));
            supportText.SetText(translations.GetText("settings.support", "SUPPORT"));
            languageText.SetText(translations.GetText("settings.language", "LANGUAGE"));
        }
    }
}
