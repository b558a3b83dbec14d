/*
 * A toggle for one passive booster before a level. Init shows its icon and owned count and,
 * depending on whether the booster is enabled for the level, wires either the selection toggle or
 * a locked-booster popup. Toggling reports each pick or removal through the two callbacks and
 * swaps the count for the chosen mark. With none owned, the click opens the booster shop instead
 * and refreshes the count afterwards.
 */
using Common.Managers;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PassiveBoosterCounter : TargetCounter
{
    public Image image;
    public Image background;
    public GameObject number;
    public GameObject choosen;
    private Button button;
    private bool selected;
    private System.Action<IBooster> onBoosterSelected;
    private System.Action<IBooster> onBoosterRemoved;
    private IBooster booster;
    public Color disabled = Color.gray;
    public Color picked = Color.green;
    public Color notPicked = Color.white;

    public void Init(int level, IBooster booster, System.Action<IBooster> onBoosterSelected, System.Action<IBooster> onBoosterRemoved)
    {
        number.SetActive(true);
        choosen.SetActive(false);
        this.booster = booster;
        this.onBoosterSelected = onBoosterSelected;
        this.onBoosterRemoved = onBoosterRemoved;
        button = GetComponent<Button>();
        image.sprite = booster.icon;

        ShowValue(Manager.Get<BoosterManager>().GetBoosterCount(booster.name).ToString());

        if (Manager.Get<BoosterManager>().GetEnabledPassiveBoosters(level).Contains(booster))
        {
            background.color = notPicked;
            button.AddClickListener(OnCLickEnabled);
        }
        else
        {
            background.color = disabled;
            // Locked boosters show the gray icon and no count, and clicking them opens the
            // level-requirement popup.
            button.AddClickListener(() => { ShowNotEnabled(booster, level); });
            number.SetActive(false);
            image.sprite = booster.grayScaleIcon;
        }
    }

    private void OnCLickEnabled()
    {
        int boosterCount = Manager.Get<BoosterManager>().GetBoosterCount(booster.name);
        // Selection toggles only while at least one is owned.
        if (boosterCount > 0)
        {
            selected = !selected;
            if (selected)
            {
                onBoosterSelected(booster);
                background.color = picked;
            }
            else
            {
                onBoosterRemoved(booster);
                background.color = notPicked;
            }
            number.SetActive(!selected);
            choosen.SetActive(selected);
        }
        else
        {
            // The callback rewrites the inherited counter text with the fresh owned count; the
            // booster stays unselected.
            Manager.Get<BoosterManager>().ShowPassiveBoosterShop(booster, () => {
                counter.text = Manager.Get<BoosterManager>().GetBoosterCount(booster.name).ToString();
            });
        }
    }

    public void ShowNotEnabled(IBooster booster, int level)
    {
        Manager.Get<BoosterManager>().ShowLevelNotEnough(booster, level);
    }
}
