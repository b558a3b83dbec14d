/*
 * Builds popup content objects and shows the game's out-of-energy, out-of-moves, no-diamonds and
 * connection-error popups. Init maps each ContentType to a resource path by its position in
 * contentItems and then preloads every prefab into a cache. The Get*Content methods instantiate a
 * new copy of a cached prefab and initialise the component it carries. The Show* methods choose an
 * ad or hard-currency variant from the currency model, wrap that content in a GenericPopupParam
 * and push a GenericPopup state. Purchases and ad requests are reported through MatchStatSender,
 * and results reach callers only through the callbacks they pass in. Init must run before any
 * load, since it creates both dictionaries.
 */
using System;
using System.Collections.Generic;
using Common.Managers;
using Common.Managers.States;
using Layout;
using States;
using UnityEngine;

public class ContentManager : Common.Managers.Manager
{
    /// <summary>
    /// Resource paths in ContentType order: the entry at index i becomes the path for
    /// (ContentType)i.
    /// </summary>
    public List<string> contentItems;
    public Dictionary<ContentType, string> contentTypes;
    /// <summary>
    /// Cache of prefab assets returned by Resources.Load, keyed by type. LoadContent and
    /// PreloadContent fill it, and it holds only the loaded prefabs, not instances.
    /// </summary>
    Dictionary<ContentType, GameObject> loadedContent;
    public GameObject popupHeader;

    public override void Init()
    {
        loadedContent = new Dictionary<ContentType, GameObject>();
        contentTypes = new Dictionary<ContentType, string>();
        // The mapping is positional, so contentItems must list paths in the enum's numeric order
        // starting at zero. For example, a list of two paths maps (ContentType)0 to the first path
        // and (ContentType)1 to the second.
        for (int i = 0; i < contentItems.Count; i++)
        {
            contentTypes[(ContentType)i] = contentItems[i];
        }

        // Preloading reads contentTypes, so it has to run after the mapping loop has filled it.
        PreloadContent();
    }

    public GameObject LoadContent(ContentType type)
    {

        // Each type is loaded once, and later calls return the cached prefab. A null result from
        // Resources.Load is cached as well, so a missing resource is not tried again. A type with
        // no path in contentTypes makes the dictionary indexer throw KeyNotFoundException.
        if (!loadedContent.ContainsKey(type))
        {
            loadedContent[type] = Resources.Load<GameObject>(contentTypes[type]);
        }
        return loadedContent[type];
    }

    void PreloadContent()
    {
        // Every ContentType value is loaded here, so every value needs a path in contentItems or
        // Init throws.
        foreach (ContentType type in Enum.GetValues(typeof(ContentType)))
        {
            LoadContent(type);
        }
    }

    public GameObject GetBuyBoosterContent(IBooster booster)
    {
        // The Get*Content methods hand out a new copy on each call, not the cached prefab, so the
        // caller owns the returned object.
        var popupContent = UnityEngine.Object.Instantiate(LoadContent(ContentType.BuyBooster));
        var content = popupContent.GetComponent<BuyBoosterContent>();
        content.Init(booster);
        return popupContent;
    }

    public GameObject GetGoalsContent()
    {
        var popupContent = UnityEngine.Object.Instantiate(LoadContent(ContentType.Goal));
        var content = popupContent.GetComponent<GoalContent>();
        // Here the goal content is initialised with both flags true. GetFailContent reuses the
        // same Goal prefab with both flags false.
        content.Init(true, true);
        return popupContent;
    }

    public GameObject GetPassiveBoostersContent(int level, List<IBooster> boosters, Action<IBooster> onBoosterSelected, Action<IBooster> onBoosterRemoved)
    {
        var popupContent = UnityEngine.Object.Instantiate(LoadContent(ContentType.PassiveBoosters));
        var content = popupContent.GetComponent<PassiveBoostersContent>();
        content.Init(level, boosters, onBoosterSelected, onBoosterRemoved);
        return popupContent;
    }

    public GameObject GetFailContent()
    {
        var popupContent = UnityEngine.Object.Instantiate(LoadContent(ContentType.Goal));
        var content = popupContent.GetComponent<GoalContent>();
        content.Init(false, false);
        return popupContent;
    }

    public GameObject GetOutOffMovesContent(bool showAddMoves)
    {
        var popupContent = UnityEngine.Object.Instantiate(LoadContent(ContentType.OutOfMoves));
        // The OutOfMoves prefab is expected to carry a GoalContent component. Its first flag is
        // always false, and the second comes from showAddMoves.
        var content = popupContent.GetComponent<GoalContent>();
        content.Init(false, showAddMoves);
        return popupContent;
    }

    public GameObject GetOutOfEnergyContent()
    {
        return UnityEngine.Object.Instantiate(LoadContent(ContentType.OutOfEnergy));
    }

    public GameObject GetOutOfExitContent()
    {
        return UnityEngine.Object.Instantiate(LoadContent(ContentType.ExitLevel));
    }

    public GameObject GetNoDiamondsContent()
    {
        return UnityEngine.Object.Instantiate(LoadContent(ContentType.NoDiamonds));
    }

    public GameObject GetNoIntenet()
    {
        return UnityEngine.Object.Instantiate(LoadContent(ContentType.NoConnection));
    }

    public GameObject GetWinContent(MinigameModel.LevelReward reward)
    {
        // Passes the reward's soft amount as coins and its hard amount as diamonds.
        return GetWinContent(reward.soft, reward.hard);
    }

    public GameObject GetWinContent(int coins, int diamonds)
    {
        // Any positive diamond amount selects the two-currency prefab, while zero or a negative
        // amount selects the coins-only one. For example, (120, 0) gives WinCoins and (120, 3)
        // gives WinCurrency.
        if (diamonds > 0)
        {
            return GetCurrencyContent(coins, diamonds);
        }
        else
        {
            return GetCoinContent(coins);
        }
    }

    public GameObject GetCoinContent(int coins)
    {
        var winContent = UnityEngine.Object.Instantiate(LoadContent(ContentType.WinCoins));
        // The animating component may sit on a child object, which is why GetComponentInChildren
        // is used. Animate is called on the new copy before it is returned.
        var coinComponent = winContent.GetComponentInChildren<CoinContent>();
        coinComponent.Animate(coins);
        return winContent;
    }

    public GameObject GetCurrencyContent(int coins, int diamonds)
    {
        var winContent = UnityEngine.Object.Instantiate(LoadContent(ContentType.WinCurrency));
        var coinComponent = winContent.GetComponentInChildren<CurrencyContent>();
        coinComponent.Animate(coins, diamonds);
        return winContent;
    }

    public void ShowOutOfEnergy(Action onSuccess)
    {
        // The currency model decides whether extra energy is offered for watching an ad. When it
        // is not, the hard-currency popup is shown instead.
        if (Manager.Get<ModelManager>().currency.IsExtraEnergyForAd())
        {
            ShowOutOfEnergyAD(onSuccess);
            return;
        }

        ShowOutOfEnergyHC(onSuccess);
    }

    public void ShowOutOfEnergyHC(Action onSuccess)
    {
        // The price is read once, when the popup is built, and that same value is both charged and
        // reported.
        int costOfEnergy = Manager.Get<ModelManager>().currency.extraEnergyPrice;
        // The translated header is used as a format string, with the displayed level number as
        // argument {0}. The button label is the price followed by a diamond sprite tag.
        GenericPopup.GenericPopupParam popupParams = new GenericPopup.GenericPopupParam(
                    String.Format(Common.Managers.Manager.Get<TranslationsManager>().GetText("gameplay.noenergy", "OUT OF ENERGY"), Manager.Get<MinigameManager>().GetLevelNumberToShow()),
                    String.Format("{0} <sprite=\"diamondIcon\" index=0>", costOfEnergy),
                    Manager.Get<ContentManager>().GetOutOfEnergyContent(),
                    null,
                    (bool b) =>
                    {
                        // Only a true result does anything. On a successful purchase, onSuccess
                        // runs first and the purchase is then reported with an hc delta equal to
                        // the price. On failure, the no-diamonds popup opens with a no-op callback
                        // and a null shop parameter.
                        if (b)
                        {
                            if (Manager.Get<CurrencyManager>().TryToBuyHardCurrency(costOfEnergy, false))
                            {
                                onSuccess.Invoke();
                                MatchStatSender.@get.OnAdRequest("buy_energy_hc", 0, costOfEnergy);
                            }
                            else
                            {
                                ShowNoDiamonds((bool value) => { }, null);
                            }
                        }
                    },
                    Manager.Get<StateMachineManager>().PopState,
                    1,
                    GenericPopup.RibbonColor.Red,
                    null,
                    null
                );
        Manager.Get<StateMachineManager>().PushState<GenericPopup>(popupParams);
    }

    public void ShowOutOfEnergyAD(Action onSuccess)
    {
        // successAt is passed as both the first and the third WatchAd parameter, so onSuccess runs
        // in either of those two outcomes.
        Action successAt = () =>
        {
            onSuccess.Invoke();
        };
        States.WatchAd.WatchAdStartParameter adParam = new States.WatchAd.WatchAdStartParameter(successAt, null, successAt);
        GenericPopup.GenericPopupParam popupParams = new GenericPopup.GenericPopupParam(
            String.Format(Common.Managers.Manager.Get<TranslationsManager>().GetText("gameplay.noenergy", "OUT OF ENERGY"),Manager.Get<MinigameManager>().GetLevelNumberToShow()),
            Common.Managers.Manager.Get<TranslationsManager>().GetText("gameplay.noenergy.watchad", "WATCH AD"),
            Manager.Get<ContentManager>().GetOutOfEnergyContent(),
            null,
            (bool b) =>
            {
                if (b)
                {
                    // The ad request is reported with an energy delta of 1 before the WatchAd
                    // state is pushed with the parameter built above.
                    MatchStatSender.@get.OnAdRequest("buy_energy", 1, 0);
                    Manager.Get<StateMachineManager>().PushState<WatchAd>(adParam);
                }
            },
            Manager.Get<StateMachineManager>().PopState,
            1,
            GenericPopup.RibbonColor.Red,
            null,
            null
        );
        Manager.Get<StateMachineManager>().PushState<GenericPopup>(popupParams);
    }

    public void ShowOutOfMoves(Action atStart, Action onSuccess, Action onFail)
    {

        // This is the same choice as ShowOutOfEnergy, but it is driven by IsMoreMovesForAd. Both
        // variants run atStart before they build their popup.
        if (Manager.Get<ModelManager>().currency.IsMoreMovesForAd())
        {
            ShowOutOfMovesWindowAD(atStart, onSuccess, onFail);
        }
        else
        {
            ShowOutOfMovesHC(atStart, onSuccess, onFail);
        }
    }

    void ShowOutOfMovesWindowAD(Action atStart, Action onSuccess, Action onFail)
    {
        // atStart runs before the content is instantiated and before the popup is pushed.
        atStart.Invoke();
        // onSuccess fills the first and third slots, and the middle slot sets the game camera
        // depth to 1.
        WatchAd.WatchAdStartParameter adParam = new WatchAd.WatchAdStartParameter(onSuccess,
                                                                        () =>
                                                                        {
                                                                            GameCamera.camera.depth = 1f;
                                                                        },
                                                                        onSuccess
                                                                        );
        GenericPopup.GenericPopupParam popupParams = new GenericPopup.GenericPopupParam(
            Manager.Get<TranslationsManager>().GetText("minigame.level.outofmoves", "OUT OF MOVES"),
            Manager.Get<TranslationsManager>().GetText("minigame.level.watchadd", "WATCH ADD <sprite=\"tvIcon\" index=0>"),
            Manager.Get<ContentManager>().GetOutOffMovesContent(true),
            null,
            (bool b) =>
            {
                // As in the energy popup, only the main button starts the ad.
                if (b)
                {
                    MatchStatSender.@get.OnAdRequest("buy_moves", 0, 0);
                    Manager.Get<StateMachineManager>().PushState<WatchAd>(adParam);
                }
            },
            () =>
            {
                // Here the popup's third callback runs onFail, where the energy popups pop the
                // state instead.
                onFail.Invoke();
            },
            1,
            GenericPopup.RibbonColor.Red,
            null,
            null
        );
        Manager.Get<StateMachineManager>().PushState<GenericPopup>(popupParams);
    }

    void ShowOutOfMovesHC(Action atStart, Action onSuccess, Action onFail)
    {
        atStart.Invoke();
        // The price is read once, so the first attempt and the retry after the shop both charge
        // and report this same amount.
        int costOfMoves = Manager.Get<ModelManager>().currency.moreMovesPrice;
        GenericPopup.GenericPopupParam popupParams = new GenericPopup.GenericPopupParam(
            Manager.Get<TranslationsManager>().GetText("minigame.level.outofmoves", "OUT OF MOVES"),
            String.Format("{0} <sprite=\"diamondIcon\" index=0>", costOfMoves),
            Manager.Get<ContentManager>().GetOutOffMovesContent(true),
            null,
            (bool b) =>
            {
                if (b)
                {
                    // On success, onSuccess runs and the purchase is then reported as buy_moves_hc
                    // with an hc delta equal to the price.
                    if (Manager.Get<CurrencyManager>().TryToBuyHardCurrency(costOfMoves, false))
                    {
                        onSuccess.Invoke();
                        MatchStatSender.@get.OnAdRequest("buy_moves_hc", 0, costOfMoves);
                    }
                    else
                    {
                        // After a visit to the shop the purchase is tried once more. If it still
                        // fails, onFail runs and gameplay starts again.
                        ShopStartParam shopOfferParam = new ShopStartParam(() =>
                        {
                            if (Manager.Get<CurrencyManager>().TryToBuyHardCurrency(costOfMoves, false))
                            {
                                onSuccess.Invoke();
                                MatchStatSender.@get.OnAdRequest("buy_moves_hc", 0, costOfMoves);
                            }
                            else
                            {
                                onFail.Invoke();
                                Manager.Get<StateMachineManager>().SetState<Gameplay>(new GameplayStartParam(false, false));
                            }
                        });

                        // The no-diamonds popup gets a no-op finish callback, and the retry
                        // travels only inside shopOfferParam.
                        ShowNoDiamonds(
                            (bool value) => { },
                            shopOfferParam

                         );
                    }
                }
            },
            () =>
            {
                onFail.Invoke();
            },
            1,
            GenericPopup.RibbonColor.Red,
            null,
            null
        );
        Manager.Get<StateMachineManager>().PushState<GenericPopup>(popupParams);
    }

    public void ShowNoDiamonds(Action<bool> onFinish, ShopStartParam shopParam)
    {
        // The button action pops the current state and then pushes Shop with shopParam. shopParam
        // may be null, as it is when ShowOutOfEnergyHC calls this method.
        GenericPopup.GenericPopupParam popupParams = new GenericPopup.GenericPopupParam(
            Common.Managers.Manager.Get<TranslationsManager>().GetText("no.diamonds.header", "NO DIAMONDS"),
            Common.Managers.Manager.Get<TranslationsManager>().GetText("no.diamonds.button", "GO TO SHOP"),
            GetNoDiamondsContent(),
            () =>
            {
                Common.Managers.Manager.Get<StateMachineManager>().PopState();
                Common.Managers.Manager.Get<StateMachineManager>().PushState<Shop>(shopParam);
            },
            onFinish,
            null,
            0,
            GenericPopup.RibbonColor.Red,
            null,
            null
        );
        Common.Managers.Manager.Get<StateMachineManager>().PushState<GenericPopup>(popupParams);
    }

    public void ShowNoInternetConnection(Action<bool> onFinish)
    {
        // onFinish receives the popup's bool result, and this method does nothing else with the
        // outcome.
        GenericPopup.GenericPopupParam connectionErrorPopup = new GenericPopup.GenericPopupParam(
            Common.Managers.Manager.Get<TranslationsManager>().GetText("connection.error", "CONNECTION ERROR"),
            Common.Managers.Manager.Get<TranslationsManager>().GetText("connection.error.button", "OK"),
            GetNoIntenet(),
            null,
            onFinish,
            null,
            0,
            GenericPopup.RibbonColor.Red,
            null,
            null
        );
        Common.Managers.Manager.Get<StateMachineManager>().PushState<GenericPopup>(connectionErrorPopup);
    }

}
