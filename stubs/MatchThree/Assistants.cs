// Stand-in for the match-three engine's assistants and boosters (Yurowm.GameCore): boosters, control, audio, localization, session, camera, avatars.
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using Yurowm.GameCore;

/// <summary>
/// A booster prefab; BoosterAssistant runs a copy of it. Texts come from LocalizationAssistant under
/// the keys "&lt;name&gt;_FirstMessage" and "&lt;name&gt;_Description".
/// </summary>
public abstract class IBooster : ILiveContent
{
    public Sprite icon, grayScaleIcon;
    public int count = 1;

    public abstract IEnumerator Logic();

    public virtual IEnumerator Run()
    {
        yield break;
    }

    public abstract string FirstMessage();

    public string FirstMessageLocalizedKey()
    {
        return name + "_FirstMessage";
    }

    public string GetDescription()
    {
        return LocalizationAssistant.main[name + "_Description"];
    }

    public int GetCount()
    {
        return count;
    }
}

public static class BoosterPanel
{
    /// <summary>
    /// A booster bound to some rules is offered only under a rule it accepts.
    /// </summary>
    public static bool Validate(IBooster booster)
    {
        var exclusive = booster as ILevelRuleExclusive;
        return exclusive == null || SessionInfo.current == null || exclusive.IsCompatibleWith(SessionInfo.current.rule);
    }
}

/// <summary>
/// Runs one booster at a time: Run(prefab) makes a copy (boosterMode) and plays its Logic; when the
/// Logic ends the copy is killed and the finish event gives the booster's name. Cancel kills it with
/// no finish event.
/// </summary>
public class BoosterAssistant : MonoBehaviourAssistant<BoosterAssistant>
{
    public IBooster boosterMode;
    readonly Subject<string> finish = new Subject<string>();

    public IObservable<string> onBoosterFinishEvent => finish;
    public IObservable<string> onBoosterFinish => onBoosterFinishEvent;

    public string GetCurrentBoosterName()
    {
        return boosterMode ? boosterMode.name : string.Empty;
    }

    public IEnumerator Run(IBooster prefab)
    {
        if (boosterMode)
            yield break;
        var booster = Content.Emit(prefab);
        boosterMode = booster;
        bool done = false;
        booster.StartCoroutine(Logic(booster, () => done = true));
        while (!done && booster)
            yield return null;
        if (boosterMode == booster)
            boosterMode = null;
        if (booster)
            booster.Kill();
        if (done)
            finish.OnNext(prefab.name);
    }

    static IEnumerator Logic(IBooster booster, Action onDone)
    {
        yield return booster.Logic();
        onDone();
    }

    public void Cancel()
    {
        if (!boosterMode)
            return;
        boosterMode.Kill();
        boosterMode = null;
        if (ControlAssistant.main)
            ControlAssistant.main.ChangeMode(ControlAssistant.ControlMode.Regular);
    }
}

/// <summary>
/// Taps on the board (Tap, fed by the host's `tap x y`). Click mode hands the tapped slot to onClick;
/// Regular mode hands it to a click rule, or selects a slot, and a tap on a neighbour of the selected
/// slot swaps the two.
/// </summary>
public class ControlAssistant : MonoBehaviourAssistant<ControlAssistant>
{
    public enum ControlMode { Regular, Click }

    public event Action<Slot> onClick;
    ControlMode mode = ControlMode.Regular;
    Slot selected;

    public void ChangeMode(ControlMode mode)
    {
        this.mode = mode;
        selected = null;
    }

    public ControlMode GetMode()
    {
        return mode;
    }

    public void Tap(int x, int y)
    {
        Slot slot;
        if (!Slot.allActive.TryGetValue(new int2(x, y), out slot))
            return;
        if (mode == ControlMode.Click)
        {
            if (onClick != null)
                onClick(slot);
            return;
        }
        var click = SessionInfo.current != null ? SessionInfo.current.rule as MatchClickRule : null;
        if (click)
        {
            click.Click(slot);
            return;
        }
        var rule = SessionInfo.current != null ? SessionInfo.current.rule as MatchThreeSwapRule : null;
        if (selected && rule && selected.position.FourSideDistanceTo(slot.position) == 1)
        {
            rule.StartCoroutine(rule.SwapByPlayerRoutine(selected, slot));
            selected = null;
        }
        else
            selected = slot;
    }
}

/// <summary>
/// Music and sounds are named, not played: both are logged; muted or silent sound is skipped.
/// The volumes are kept in PlayerPrefs across launches.
/// </summary>
public class AudioAssistant : MonoBehaviourAssistant<AudioAssistant>
{
    public float sfxVolume, musicVolume;
    public bool mute;

    protected override void Awake()
    {
        base.Awake();
        sfxVolume = PlayerPrefs.GetFloat("SFX Volume", 1f);
        musicVolume = PlayerPrefs.GetFloat("Music Volume", 1f);
    }

    public static void PlayTrack(string name)
    {
        Debug.Log("Music: " + name);
    }

    public static void Shot(string clip)
    {
        if (main && (main.mute || main.sfxVolume <= 0f))
            return;
        Debug.Log("Sound: " + clip);
    }

    public void ChangeSFXVolume(float volume)
    {
        PlayerPrefs.SetFloat("SFX Volume", sfxVolume = volume);
    }

    public void ChangeMusicVolume(float volume)
    {
        PlayerPrefs.SetFloat("Music Volume", musicVolume = volume);
    }
}

/// <summary>
/// The engine's own texts are not translated: a key reads as itself.
/// </summary>
public class LocalizationAssistant : MonoBehaviourAssistant<LocalizationAssistant>
{
    public string this[string key] => key;
}

public class SessionAssistant : MonoBehaviourAssistant<SessionAssistant>
{
    /// <summary>
    /// Ends the running session: its rule stops and the board is cleared.
    /// </summary>
    public void Quit()
    {
        if (SessionInfo.running != null)
            SessionInfo.running.End();
    }
}

/// <summary>
/// Put on the object with the game's Camera; that object's parent is the rig the game moves.
/// </summary>
public class GameCamera : MonoBehaviourAssistant<GameCamera>
{
    public static Camera camera => main ? main.GetComponent<Camera>() : null;

    /// <summary>
    /// The rig position that centres the design's board.
    /// </summary>
    public Vector3 GetValidPosition(LevelDesign design)
    {
        var folder = FieldAssistant.main ? FieldAssistant.main.sceneFolder.position : Vector3.zero;
        return new Vector3(folder.x + (design.width - 1) / 2f, folder.y + (design.height - 1) / 2f, transform.parent.position.z);
    }
}

public class Online : MonoBehaviourAssistant<Online>
{
    public event Action<string, Sprite> onAvatarDownloaded;

    /// <summary>
    /// No avatar source: nothing is cached, the order waits on onAvatarDownloaded.
    /// </summary>
    public Sprite GetOrOrderAvatar(string id, Action<string, Sprite> callback)
    {
        onAvatarDownloaded += callback;
        return null;
    }
}

public static class ItemCounter
{
    public static event Action refresh;
}

public static class Question
{
    public static bool wainting;
}

/// <summary>
/// Shakes its object's local position for a while, fading out.
/// </summary>
public class PerlinShake : MonoBehaviour
{
    float magnitude, frequency, duration, left;
    Vector3 origin;

    public void ActivateShake(float magnitude, float frequency, float duration)
    {
        if (left <= 0f)
            origin = transform.localPosition;
        this.magnitude = magnitude;
        this.frequency = frequency;
        this.duration = left = duration;
    }

    void Update()
    {
        if (left <= 0f)
            return;
        left -= Time.deltaTime;
        float t = Time.time * frequency, power = Mathf.Max(left, 0f) / duration * magnitude;
        transform.localPosition = origin + new Vector3(Mathf.Sin(t), Mathf.Sin(t * 1.3f + 1f), 0f) * power;
    }
}
