/*
 * A popup explaining that a booster is still locked. Init sets the title and OK text, adds the
 * booster's icon and a description naming the unlock level, and stores the callback. Both the
 * close button and the main button close the window, which destroys it and then runs that
 * callback.
 */
using Common.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelNotEnough : MonoBehaviour
{
    public GameObject boosterItemPrefab;
    public Transform boosterParent;
    public Button closeButton;
    public MultipleText titleText;
    public BoosterDescriptionItem boosterDescription;
    public Button button;
    public TextMeshProUGUI okButtonText;

    protected System.Action onFinish;

    public virtual void Init(IBooster boosterToSell, int level, System.Action onFinish)
    {
        titleText.text = Manager.Get<TranslationsManager>().GetText("buy.boosters", "BUY BOOSTERS");
        closeButton.AddClickListener(CloseWindow);
        CreateItem(boosterToSell, level);
        this.onFinish = onFinish;
        okButtonText.text = Manager.Get<TranslationsManager>().GetText("shop.ok", "OK");
    }

    protected void CreateItem(IBooster boosterToSell, int level)
    {
        // The booster icon is instantiated first and the description second, so they appear in
        // that order under boosterParent.
        GameObject item = Instantiate(boosterItemPrefab, Vector3.zero, Quaternion.identity, boosterParent);
        item.transform.localPosition = Vector3.zero;
        item.GetComponent<BoosterRepresentation>().Init(boosterToSell, 0, false);

        item = Instantiate(boosterDescription.gameObject, Vector3.zero, Quaternion.identity, boosterParent);
        item.transform.localPosition = Vector3.zero;
        // The level named in the text comes from BoosterManager's unlock level for this booster.
        string description = string.Format(Manager.Get<TranslationsManager>().GetText("shop.passive.bosters.level", "You need to finish level {0} to unlock that booster"), Manager.Get<BoosterManager>().GetLevelBoosterUnlocked(boosterToSell));
        item.GetComponent<BoosterDescriptionItem>().Init(description);
        button.AddClickListener(CloseWindow);
    }

    private string GetDescription(IBooster booster)
    {
        return string.Format(booster.GetDescription(), booster.count);
    }

    public void CloseWindow()
    {
        // Destroy takes effect at the end of the frame, so onFinish still runs after it.
        Destroy(gameObject);
        onFinish?.Invoke();
    }
}
