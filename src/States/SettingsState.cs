/*
 * Runs the settings popup state: sound and music toggles stored in PlayerPrefs, plus buttons that
 * push the feedback and language states and close the popup. StartState sets each toggle's sprite
 * from its stored flag, wires the buttons, refreshes translations and plays Show. Closing plays
 * Hide and pops the state after half a second, and unfreezing refreshes translations again.
 */
using Common.Managers;
using Common.Managers.Localizations;
using Common.Managers.States;
using Common.Managers.States.UI;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityUtilities;
using Yurowm.GameCore;

namespace States
{
    public class SettingsState : HomeDesignState<SettingsStateConnector>
    {
        #region PlayerPrefsKeys
        /// <summary>
        /// Both flags store 1 for on and 0 for off; a missing key is written as 1 on first read, so
        /// both start as on.
        /// </summary>
        private const string keySFXOn = "sfx.on";
        /// <summary>
        /// Despite the key's name, it holds the music-on flag: 1 means music is on.
        /// </summary>
        private const string keyMusicOff = "music.off";
        #endregion PlayerPrefsKeys
        
        [Header("Sounds")]
        public Sprite soundOnSprite;
        public Sprite soundOffSprite;
        private bool sfxOn
        {
            get
            {
                if(!PlayerPrefs.HasKey(keySFXOn))
                {
                    PlayerPrefs.SetInt(keySFXOn, 1);
                    return true;
                }
                else
                {
                    return PlayerPrefs.GetInt(keySFXOn) == 1;
                }
            }
            set
            {
                PlayerPrefs.SetInt(keySFXOn, value == true ? 1 : 0);
            }
        }
        private bool musicOn
        {
            get
            {
                if(!PlayerPrefs.HasKey(keyMusicOff))
                {
                    PlayerPrefs.SetInt(keyMusicOff, 1);
                    return true;
                }
                else
                {
                    return PlayerPrefs.GetInt(keyMusicOff) == 1;
                }
            }
            set
            {
                PlayerPrefs.SetInt(keyMusicOff, value == true ? 1 : 0);
            }
        }

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);
            
            // Here the stored flags only set the button sprites; volumes change only when a toggle
            // is clicked.
            if(sfxOn)
                connector.sound.GetComponent<Image>().sprite = soundOnSprite;
            else
                connector.sound.GetComponent<Image>().sprite = soundOffSprite;
            
            
            if(musicOn)
                connector.music.GetComponent<Image>().sprite = soundOnSprite;
            else
                connector.music.GetComponent<Image>().sprite = soundOffSprite;

            connector.support.AddClickListener(() => { Manager.Get<StateMachineManager>().PushState<FeedbackState>(); });
            connector.language.AddClickListener(() =>
            {
                Manager.Get<StateMachineManager>().PushState<ChangeLanguageState>();
            });

            connector.cancel.AddClickListener(CloseWithAnimation);
            
            
            connector.sound.AddClickListener(()=> ChangeSfx());
            connector.music.AddClickListener(()=> ChangeMusic());
            
            connector.RefreshTranslations();
            
            ShowAnimation();
            
        }
        
        private void ShowAnimation()
        {
            connector.GetComponent<Animator>().SetTrigger("Show");
        }


        private void CloseWithAnimation()
        {
            connector.GetComponent<Animator>().SetTrigger("Hide");
            // The 0.5 second delay gives the Hide animation time before the state is popped;
            // AddTo(this) drops the timer if this component is destroyed first.
            Observable.Timer(System.TimeSpan.FromSeconds(0.5)).Subscribe((l) => Manager.Get<StateMachineManager>().PopState()).AddTo(this);
        }

        public override void UnfreezeState()
        {
            base.UnfreezeState();
            // Refreshes text when this state is on top again, so text changed while another state
            // was on top, such as the language state, is shown.
            connector.RefreshTranslations();
        }

        private void ChangeSfx()
        {
            // Turning SFX off sets its volume to 0; turning it on also clears the audio
            // assistant's mute flag before setting the volume back to 1.
            if(sfxOn)
            {
                sfxOn = false;
                MonoBehaviourAssistant<AudioAssistant>.main.ChangeSFXVolume(0f);
                connector.sound.GetComponent<Image>().sprite = soundOffSprite;
            }
            else
            {
                sfxOn = true;
                MonoBehaviourAssistant<AudioAssistant>.main.mute = false;

                MonoBehaviourAssistant<AudioAssistant>.main.ChangeSFXVolume(1f);
                connector.sound.GetComponent<Image>().sprite = soundOnSprite;
            }
        }


        private void ChangeMusic()
        {
            // Works like ChangeSfx for music: the stored flag, the music volume and the music
            // button's sprite change together, and turning music on also clears mute.
            if(musicOn)
            {
                musicOn = false;
                MonoBehaviourAssistant<AudioAssistant>.main.ChangeMusicVolume(0f);
                connector.music.GetComponent<Image>().sprite = soundOffSprite;
            }
            else
            {
                musicOn = true;
                MonoBehaviourAssistant<AudioAssistant>.main.mute = false;

                MonoBehaviourAssistant<AudioAssistant>.main.ChangeMusicVolume(1f);
                connector.music.GetComponent<Image>().sprite = soundOnSprite;
            }
        }
    }
}
