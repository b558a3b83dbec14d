/*
 * Builds a language picker when the state starts. One prefab instance per entry in
 * enabledLanguages goes under the connector's grid and is paired by index with the flags array.
 * The entry matching the translation manager's current language starts highlighted. Clicking an
 * entry calls RefreshButtons, which leaves only that entry active, and the cancel button pops the
 * state.
 */
using System;
using Common.Managers;
using Common.Managers.States;
using UnityEngine;

namespace States
{
    public class ChangeLanguageState : HomeDesignState<ChangeLanguageStateConnector>
    {
        public GameObject languagePrefab;
        public SystemLanguage[] enabledLanguages;
        public Sprite[] flags;
        
        /// <summary>
        /// Filled in StartState in the same order as enabledLanguages, so one index refers to the
        /// same language here, in enabledLanguages and in flags.
        /// </summary>
        private LanguageRepresentation[] languageRepresentations;
        
        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);
            connector.cancel.AddClickListener(Manager.Get<StateMachineManager>().PopState);
            connector.header.text =  Manager.Get<TranslationsManager>().GetText("settings.language.header", "CHOOSE LANGUAGE");
            
            languageRepresentations = new LanguageRepresentation[enabledLanguages.Length];
            
            for (int i = 0; i < enabledLanguages.Length; i++)
            {
                GameObject newLanguage = Instantiate(languagePrefab, connector.grid);
                languageRepresentations[i] = newLanguage.GetComponent<LanguageRepresentation>();
                
                // The loop variable is copied so each click callback keeps its own index instead
                // of the last value of i.
                int index = i;
                
                languageRepresentations[i].Init(enabledLanguages[i], flags[i], () =>
                {
                    RefreshButtons(index);
                });
            }
            
            int languageIndex = Array.FindIndex(enabledLanguages, language => language == Manager.Get<TranslationsManager>().currentLanguage);
            languageRepresentations[languageIndex].SetActive(true);
        }
        
        /// <summary>
        /// Turns on only the entry whose index equals activeIndex; for example, activeIndex 2 of 4
        /// switches entries 0, 1 and 3 off and entry 2 on.
        /// </summary>
        void RefreshButtons(int activeIndex)
        {
            for (int i = 0; i < languageRepresentations.Length; i++)
            {
                languageRepresentations[i].SetActive(i == activeIndex);
            }
        }
    }
}
