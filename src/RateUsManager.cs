/*
 * Decides when to show the rate-us prompt from wins counted in PlayerPrefs. The thresholds come
 * from ModelManager's rateUs, which is passed the serialized fields. Init must run before the
 * counters are read, since nextRateUs uses modelManager. With first 2 and gamesBetween 3, the
 * prompt is due at 2 wins, then at 5 and 8, until the maximum count has been shown.
 */
using Common.Managers;
using UnityEngine;

public class RateUsManager : Manager {

    private const string RATE_US_GAMES_WON = "rate.us.games.won";
    private const string RATE_US_NEXT = "rate.us.next";
    private const string RATE_US_SHOWN = "rate.us.shown";

    private ModelManager modelManager;

    public int firstRateUs = 2;
    public int maxShown = 3;
    public int gamesBetween = 3;

    private int nextRateUs
    {
        get 
        {
            if(!PlayerPrefs.HasKey(RATE_US_NEXT))
            {
                // On first read the start threshold is stored and returned, and after that the
                // stored value is used.
                PlayerPrefs.SetInt(RATE_US_NEXT, modelManager.rateUs.GetFirstTime(firstRateUs));
                return modelManager.rateUs.GetFirstTime(firstRateUs);
            }
            return PlayerPrefs.GetInt(RATE_US_NEXT);
        }
        set { PlayerPrefs.SetInt(RATE_US_NEXT, value); }
    }

    private int rateUsGamesWon
    {
        get 
        {
            if(!PlayerPrefs.HasKey(RATE_US_GAMES_WON))
            {
                PlayerPrefs.SetInt(RATE_US_GAMES_WON, 0);
            }
            return PlayerPrefs.GetInt(RATE_US_GAMES_WON); 
        }
        set { PlayerPrefs.SetInt(RATE_US_GAMES_WON, value); }
    }

    private int rateUsShown
    {
        get 
        {
            if(!PlayerPrefs.HasKey(RATE_US_SHOWN))
            {
                PlayerPrefs.SetInt(RATE_US_SHOWN, 0);
            }
            return PlayerPrefs.GetInt(RATE_US_SHOWN);
        }
        set { PlayerPrefs.SetInt(RATE_US_SHOWN, value); }
    }

    public override void Init()
    {
        modelManager = Get<ModelManager>();
    }

    public void GameWon()
    {
        rateUsGamesWon++;
    }

	public bool ShouldShowRateUs()
    {
        // A true result also counts this showing and moves the next threshold on, so callers
        // should call this only when they will actually show the prompt.
        if(rateUsGamesWon >= nextRateUs && rateUsShown < modelManager.rateUs.GetMaxShown(maxShown))
        {
            rateUsShown++;
            nextRateUs += modelManager.rateUs.GetGamesBetween(gamesBetween);
            return true;
        }
        return false;
    }

}
