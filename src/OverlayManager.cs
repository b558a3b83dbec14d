/*
 * Shows short-lived overlay popups on overlayCanvas. Each request copies a prefab onto the canvas
 * and fires its "Show" trigger. UniRx timers then fire "Hide" after time seconds, and after time +
 * timeToHide seconds they run the caller's callback and destroy the copy. With the defaults of 2
 * and 0.5, Hide fires at 2 s and the overlay is gone at 2.5 s. The public Show methods fill the
 * copy's content right after it is created.
 */
using System;
using UnityEngine;
using Common.Managers;
using UnityEngine.UI;
using UnityEngine.Assertions;
using Common.Utils;
using UniRx;

public class OverlayManager : Manager {

    public Canvas overlayCanvas;

    public TextOverlayContent textOverlayContent;
    public HardCurrencyOverlayContent hardCurrencyOverlayContent;

    public float time = 2;
    public float timeToHide = .5f;

    public override void Init()
    {

    }

    /// <summary>
    /// Resetting scale and position keeps the copy centred at unit size under the canvas, whatever
    /// the prefab's own transform holds. Both timers start from this call.
    /// </summary>
    private GameObject CreateOverlayContent(OverlayContent content, Action onOverlayEndedShowing)
    {
        var go = Instantiate(content.gameObject, overlayCanvas.transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        go.GetComponent<Animator>().SetTrigger("Show");

        Observable.Timer(TimeSpan.FromSeconds(time)).Subscribe((l) =>
        {
            go.GetComponent<Animator>().SetTrigger("Hide");
        });

        Observable.Timer(TimeSpan.FromSeconds(time + timeToHide)).Subscribe((l) =>
        {
            // The callback runs before the object is destroyed, and it may be null.
            if (onOverlayEndedShowing != null)
                onOverlayEndedShowing();

            DestroyUtil.DestroyIfNotNull(go);
        });

        return go;
    }

    public void ShowTextOverlayContent(string text, Action onOverlayEndedShowing)
    {
        var go = CreateOverlayContent(textOverlayContent, onOverlayEndedShowing);
        var component = go.GetComponent<TextOverlayContent>();
        component.Init(new TextOverlayElements { text = text });
    }

    public void ShowHardCurrencyOverlayContent(string text, Sprite sprite,Action onOverlayEndedShowing)
    {
        var go = CreateOverlayContent(hardCurrencyOverlayContent, onOverlayEndedShowing);
        var component = go.GetComponent<HardCurrencyOverlayContent>();
        component.Init(new HardCurrencyOverlayElements { text = text, sprite = sprite });
    }

}
