/*
 * UI tile for one chest. It shows the progress text and bar, a claim button once the chest is
 * full, a countdown and, for booster chests, the icon of the required booster. Init binds the
 * chest and a click handler that opens the chest popup. Each frame the tile refreshes the timer
 * and redraws progress only when the step count has changed.
 */
using Common.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChestObject : MonoBehaviour
{
    public GameObject chestImage;
    public Image progressBar;
    public TextMeshProUGUI progressText;

    public string progressTranslateKey;
    
    public GameObject button;
    public GameObject claimButton;

    public Animator animator;
    
    public Chest data;

    private string progressToShow;

    public Sprite openSprite;
    public Sprite closedSprite;
    public TextMeshProUGUI timer;
    public Image boosterIcon;

    /// <summary>
    /// Step count last drawn; UpdateProgress redraws only when the chest's count differs from it.
    /// </summary>
    public int currentProgress = -1;
    
    public void Init(Chest data)
    {
        // Translated template with {0} standing for the progress string, so "{0}" shows "2/5" as
        // is.
        progressToShow = Manager.Get<TranslationsManager>().GetText(progressTranslateKey, "{0}");
        this.data = data;
        SetProgress();
        GetComponent<Button>().AddClickListener(() =>
        {
            Manager.Get<StateMachineManager>().PushState<States.ChestPopup>(new States.OpenChestParam(data, this));
        });
        // The tile is hidden when its chest is inactive.
        gameObject.SetActive(data.IsActive());
        claimButton.GetComponentInChildren<MultipleText>().text = Manager.Get<TranslationsManager>().GetText("chest.claim", "CLAIM");
    }

    private void Update()
    {
        if (timer != null && data != null)
            timer.SetText(data.GetTimer());
        if (data != null)
            UpdateProgress();
    }

    public void SetProgress()
    {
        if (data == null)
            return;
        currentProgress = data.GetCurrentProgress();
        progressText.text = ProgressString();
        progressBar.fillAmount = data.GetProgressProcentile();
        // The claim button appears once the bar is full.
        claimButton.SetActive(data.GetProgressProcentile() >= 1);

        if (data is BoosterChest && boosterIcon != null)
        {
            boosterIcon.sprite = Manager.Get<BoosterManager>().GetBoosterIcon((data as BoosterChest).GetUsedBooster());
        }
    }

    private string ProgressString()
    {
        // With no key, the bare "current/needed" text is shown.
        if (progressTranslateKey.IsNullOrEmpty())
        {
            return data.ProgressString();
        }
        else
        {
            return string.Format(progressToShow, data.ProgressString());
        }
    }
    
    public void UpdateProgress()
    {
        if (currentProgress != data.GetCurrentProgress())
        {
            SetProgress();
        }
    }
    
    public void AnimateProgress()
    {
        
    }
}
