using Common.GameUI;
using Common.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Layout
{
    /// <summary>
    /// Shows a booster with its description and the player's stock.
    /// </summary>
    public class BuyBoosterContent : MonoBehaviour
    {
        public Image icon;
        public TextMeshProUGUI description;
        public TextMeshProUGUI count;

        public void Init(IBooster booster)
        {
            BoosterManager manager = Manager.Get<BoosterManager>();
            icon.sprite = booster.icon;
            description.SetText(manager.GetBoosterDescription(booster.name));
            count.SetText(manager.GetBoosterCount(booster.name).ToString());
        }
    }

    /// <summary>
    /// Win reward in coins, counted up from zero.
    /// </summary>
    public class CoinContent : MonoBehaviour
    {
        public GameObject coinHolder;

        public void Animate(int coins)
        {
            CoinCounterAnimation.Animate(coinHolder, 0, coins);
        }
    }

    /// <summary>
    /// Win reward in coins and diamonds, both counted up from zero.
    /// </summary>
    public class CurrencyContent : MonoBehaviour
    {
        public GameObject coinHolder;
        public GameObject diamondHolder;

        public void Animate(int coins, int diamonds)
        {
            CoinCounterAnimation.Animate(coinHolder, 0, coins);
            CoinCounterAnimation.Animate(diamondHolder, 0, diamonds);
        }
    }
}
