/*
 * A chest that gains one step for each minigame win and is saved under "level.chest". Its
 * requirement text names the level the player has to reach, which is the shown level plus the
 * steps left. Model content is applied the same way as for the booster chest.
 */
#pragma warning disable 649

using Common.Managers;
using UniRx;
using UnityEngine.EventSystems;
using GameObject = UnityEngine.GameObject;

public class LevelChest : Chest
{
    public override void Init()
    {
        base.Init();
        States.Minigame.minigameWinEvent.Subscribe(b => IncreaseProgress());
    }

    public override string GetIdentifier()
    {
        return "level.chest";
    }

    public override string GetTitle()
    {
        return Manager.Get<TranslationsManager>().GetText("levelchest.header", "LEVEL CHEST");
    }

    public override string GetRequierment()
    {
        // With shown level 12 and 3 steps left, the text reads "Reach level 15 to open".
        return string.Format(Manager.Get<TranslationsManager>().GetText("levelchest.req", "Reach <#FF70AD>level {0}</color> to open"), Manager.Get<MinigameManager>().GetLevelNumberToShow() + GetStepsNeeded());
    }

    public void SetContent(ChestModel.LevelChestModel setFromModel)
    {
        if (setFromModel == null)
            return;
        minigameLevelRequired = setFromModel.minigameLevelRequired;
        stepsNeeded = setFromModel.GetStepsNeeded();
        showContent = setFromModel.showContent;
        
        modelContent = setFromModel.modelContent;

        if (modelContent == null)
            modelContent = new ChestModel.ChestContent[] {setFromModel.content};
        
        // Content is only rolled when none exists, so content prepared earlier is kept.
        if (chestContent == null)
            LoadContentFromModel();
    }
}
