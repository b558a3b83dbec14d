/*
 * Shows the player's hard currency in a TextMeshPro label on the same object, either tracking the
 * live value through a subscription or set by hand through the two setters.
 */
using Common.Managers;
using TMPro;
using UniRx;
using UnityEngine;

public class HardCurrencyShower : MonoBehaviour {

    private TextMeshProUGUI _textComponent;
    public bool subscribeToEvent = true;

    /// <summary>
    /// Looks up the label and caches it; if the object has no TextMeshProUGUI every update is
    /// skipped.
    /// </summary>
    private TextMeshProUGUI textComponent {
        get {
            if (_textComponent == null)
            {
                _textComponent = GetComponent<TextMeshProUGUI>();
            }
            return _textComponent;
        }
    }



    private void Start () {
        if (textComponent != null && subscribeToEvent)
        {
            Manager.Get<CurrencyManager>().hardCurrency.Subscribe(i =>
            {
                textComponent.SetText(i.ToString());
            }).AddTo(this.gameObject);
        }
    }


    /// <summary>
    /// Shows the balance before the latest gain, e.g. 150 with a last gain of 50 shows 100; a live
    /// subscription overwrites it on the next change.
    /// </summary>
    public void SetFakeValue()
    {
        if (textComponent != null)
        {
            int val = Manager.Get<CurrencyManager>().hardCurrency.Value;
            int lastGain = Manager.Get<CurrencyManager>().hardCurrencyLastGain;
            textComponent.SetText((val - lastGain).ToString());
        }
    }


    public void SetCurrentValue()
    {
        if (textComponent != null)
        {
            textComponent.SetText(Manager.Get<CurrencyManager>().hardCurrency.Value.ToString());
        }
    }
}
