public enum FurnitureCategory
{
    Furniture,
    Remove
}

/// <summary>
/// Tutorial steps in order; TutorialManager compares them as numbers and stops at Finish.
/// </summary>
public enum TutorialEnum
{
    AnimateEnter = 0,
    EnterLevel = 1,
    DialogZoom = 2,
    Minigame = 3,
    Finish = 4
}

/// <summary>
/// One value per loading hint, numbered from 0 like HintLoading's hints list.
/// </summary>
public enum HintEnum
{
    Boosters,
    Energy,
    Furniture
}

public enum HomeDesignFunnelType
{
    RODO_SHOWN,
    RODO_OK,
    GAME_LOADED,
    ENTER_FIRST_HOUSE_SELECTED,
    MINIGAME_STARTED,
    SECOND_MINIGAME_ATTEMPT,
    TUTORIAL_FINISHED
}

public enum PlayerType
{
    Normal = 0,
    Paid = 1
}
