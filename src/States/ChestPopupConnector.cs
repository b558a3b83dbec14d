/*
 * Drives the chest popup UI. Init hides the reward visuals, wires the close button, copies the
 * closed and open sprites, plays Show and calls SetForChest, which picks a claim or a continue
 * layout depending on whether the chest is ready. The continue layout shows the requirement text
 * and, if showContent is set, a static grid of content items. In the claim layout, OnClaim plays
 * the opening, starts the CreateItems coroutine that flies each reward from the chest into place,
 * claims the chest and closes after five seconds. Update refreshes the timer every frame once data
 * is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Managers;
using Common.Managers.States.UI;
using Common.Utils;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


namespace States
{
    public class ChestPopupConnector : UIConnector
    {
        public MultipleText headerText;
        public MultipleText buttonText;
        public Button mainButton;
        public Button closeButton;
        
        public TextMeshProUGUI timerText;
        public TextMeshProUGUI mainText;
        
        public Chest data;
        public ChestUIElements chest;
        
        public Transform contentParent;
        public Transform rewardParent;
        public GameObject rewardObject;
        
        public GameObject particles;
        
        
        /// <summary>
        /// Plays the Hide trigger, then pops the state half a second later so the animation has
        /// time to run; AddTo ties the timer to this component's lifetime.
        /// </summary>
        private void CloseWithAnimation()
        {
            GetComponent<Animator>().SetTrigger("Hide");
            Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(l =>
            {
                Manager.Get<StateMachineManager>().PopState();
            }).AddTo(this);
        }
        
        public void Init(Chest chest, ChestObject chestObject)
        {
            // rewardObject is the template that CreateContentItems and CreateItems clone, so it
            // stays hidden and each clone is switched on by hand.
            rewardObject.SetActive(false);
            particles.SetActive(false);
            // data must be set before SetForChest runs, because both layouts and Update read it.
            data = chest;

            closeButton.AddClickListener(() =>
            {
                CloseWithAnimation();
            });
            this.chest.chestImageClosed.sprite = chestObject.closedSprite;
            this.chest.chestImageOpened.sprite = chestObject.openSprite;
            
            GetComponent<Animator>().SetTrigger("Show");

            SetForChest(chest);
        }

        /// <summary>
        /// Sets the header from the chest title; a chest ready to claim takes the claim layout and
        /// returns early, and any other chest gets the continue layout.
        /// </summary>
        public void SetForChest(Chest chest)
        {
            headerText.text = chest.GetTitle();
            
            if (chest.IsReadyToClaim())
            {
                SetChestToClaim();
                return;
            }

            SetChestToContinue();
        }

        public void SetChestToContinue()
        {
            // In this layout the main button only closes the popup.
            mainButton.AddClickListener(CloseWithAnimation);
            
            rewardParent.gameObject.SetActive(false);
            timerText.gameObject.SetActive(true);
            mainText.gameObject.SetActive(true);
            buttonText.text = Manager.Get<TranslationsManager>().GetText("chest.continue", "CONTINUE");
            mainText.SetText(data.GetRequierment());
            if (data.showContent)
            {
                CreateContentItems();
            }
        }
        
        /// <summary>
        /// Adds one copy of the reward template under contentParent for each realContent entry,
        /// passing its key and value to the item and fixing its preferred size to 80 by 80.
        /// </summary>
        public void CreateContentItems( )
        {
            foreach (KeyValuePair<string, int> element in data.GetContent().realContent)
            {
                GameObject newItem = Instantiate(rewardObject, contentParent);
                newItem.SetActive(true);
                newItem.transform.localScale = Vector3.one;
                LayoutElement layEl = newItem.GetComponent<LayoutElement>();
                layEl.preferredHeight = layEl.preferredWidth = 80;
                PackageContentItem itemConfig = newItem.GetComponent<PackageContentItem>();
                itemConfig.Init(element.Key, element.Value);
            }
        }


        /// <summary>
        /// Works in two phases: first it clones one transparent item per realContent entry under
        /// rewardParent, with no count text and its image hidden, then after 0.6 seconds it
        /// animates the items one at a time.
        /// </summary>
        public IEnumerator CreateItems( )
        {
            List<PackageContentItem> itemsCreated = new List<PackageContentItem>();
            foreach (KeyValuePair<string, int> element in data.GetContent().realContent)
            {
                GameObject newItem = Instantiate(rewardObject, rewardParent);
                newItem.SetActive(true);
                newItem.transform.localScale = Vector3.one;

                PackageContentItem itemConfig = newItem.GetComponent<PackageContentItem>();
                itemConfig.Init(element.Key, element.Value);
                itemConfig.count.SetText(string.Empty);
                
                itemConfig.SetBackgroundAlpha(0);
                itemConfig.image.gameObject.SetActive(false);
                
                itemsCreated.Add(itemConfig);
            }

            // Gives the chest's Open animation time to play before any reward appears.
            yield return new WaitForSeconds(0.6f);

            foreach (PackageContentItem item in itemsCreated)
            {
                // The image's laid-out position is saved, then the image is moved onto the chest
                // so the animation can carry it back.
                Vector3 validPosition = item.image.transform.position;
                item.image.transform.position = chest.transform.position;
                item.image.gameObject.SetActive(true);

                bool triggered = false;
                
                // Over 0.5 seconds v runs from 0 to 1: x and y use different easing curves so the
                // path bends, the background alpha follows v, and the triggered flag makes Bump
                // fire once, at the first step where v is at least 0.8.
                FloatAnimator.CreateNewAnimation(v =>
                    {
                        float x = Easing.Ease(EaseType.InOutCubic, chest.transform.position.x, validPosition.x, v);
                        float y = Easing.Ease(EaseType.InOutQuad, chest.transform.position.y, validPosition.y, v);
                        item.image.transform.position = new Vector3(x, y, validPosition.z);
                        

                        item.SetBackgroundAlpha(v);

                        if (v >= 0.8f && !triggered)
                        {
                            triggered = true;
                            item.GetComponent<Animator>().SetTrigger("Bump");
                        }
                    }, 
                    0, 1, .5f,
                    () =>
                    {
                        item.ResetItem();
                    },
                    false,
                    EaseType.Lerp); 
                
                // Waiting 0.45 seconds, less than the 0.5-second animation, makes each item start
                // just before the previous one lands.
                yield return new WaitForSeconds(0.45f);
            }

            // The particles are switched on only after the last item's animation has started.
            particles.SetActive(true);
        }
        
        
        
        /// <summary>
        /// Rewrites the timer text every frame from the chest data; nothing happens until Init sets
        /// data.
        /// </summary>
        public void Update()
        {
            if (data != null && timerText != null)
            {
                timerText.SetText(data.GetTimer());
            }
        }
        
        
        /// <summary>
        /// The timer and the requirement text are hidden; rewardParent stays hidden until OnClaim
        /// shows it.
        /// </summary>
        public void SetChestToClaim()
        {
            mainButton.AddClickListener(() => OnClaim());
            rewardParent.gameObject.SetActive(false);
            timerText.gameObject.SetActive(false);
            mainText.gameObject.SetActive(false);
            buttonText.text = Manager.Get<TranslationsManager>().GetText("chest.claim", "CLAIM");
        }

        public void OnClaim()
        {
            chest.chestAnimator.SetTrigger("Open");
            // Hiding the main button takes away the way to press claim a second time.
            mainButton.gameObject.SetActive(false);
            AudioAssistant.Shot("ChestOpening");
            // StartCoroutine runs CreateItems up to its first wait at once, so the reward items
            // are built from the content before data.Claim is called.
            StartCoroutine(CreateItems());
            data.Claim();
            rewardParent.gameObject.SetActive(true);
            
            // The popup closes itself five seconds after the claim; AddTo(gameObject) ties the
            // timer to this popup's object.
            Observable.Timer(TimeSpan.FromSeconds(5)).Subscribe(l =>
            {
                CloseWithAnimation();
                
            }).AddTo(gameObject);
        }
    }
}
