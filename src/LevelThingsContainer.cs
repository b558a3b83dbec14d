/*
 * Lays out level prefabs on a horizontal circle around a camera rig and drives the level-select
 * view: browsing between neighbouring levels, dragging the view angle, showing locks and flying
 * the camera into a chosen level. Level i sits at angle i * angleBetween on a circle of radius,
 * while this object, the rig, sits on the larger radiusCamera circle, raised by cameraY and facing
 * that level. Only the current level and its immediate neighbours are kept active, and created
 * instances are cached by index and reused. Init must run first so the UniRx subjects exist; a
 * transition then emits onChangeLevelStarted, levelChangeMiddle and onLevelChanged, and the last
 * of these re-culls the active set. StartLevel arms the camera spline, and OnMotorEnd switches to
 * gameplay when that motor finishes.
 */
using BezierSolution;
using Common.Lifetime;
using Common.Managers;
using Common.Managers.States;
using com.ootii.Cameras;
using com.ootii.Messages;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using System;
using Common.Utils;


public class LevelThingsContainer : MonoBehaviour {

    /// <summary>
    /// Index of the level the view is centred on; GoToNear changes it, and it is the key used for
    /// createdObjects.
    /// </summary>
    public int currentIndex;
    public Camera levelCamera;
    public CameraController cameraController;
    private GameObject levelTransitionAnimation;
    public Subject<GameObject> onChangeLevelStarted;
    public Subject<LevelData> onLevelChanged;
    public Subject<LevelData> levelChangeMiddle;
    /// <summary>
    /// Indices kept active (previous, next and current) as built by GetActiveLevels.
    /// </summary>
    private List<int> activeLevels;

    public float radius = 20f;
    public float radiusCamera = 30f;
    public float angleBetween = 0.5235988f;
    public float buttonTransisionSpeed = .75f;
    public float cameraY = 4;

    public IObservable<GameObject> changeLevelStartedEvent { get { return onChangeLevelStarted.AsObservable(); } }
    public IObservable<LevelData> levelChangedEvent { get { return onLevelChanged.AsObservable(); } }
    public IObservable<LevelData> levelChangeMiddleEvent { get { return levelChangeMiddle.AsObservable(); } }
    /// <summary>
    /// Instances are never removed. Leaving the active set only deactivates and parks them, and
    /// ActivateOrCreateLevel reuses them.
    /// </summary>
    private Dictionary<int, LevelRepresentation> createdObjects = new Dictionary<int, LevelRepresentation>();

    /// <summary>
    /// Drag offset in radians added to the current level's angle; it is reset to 0 when a
    /// transition starts or the view snaps back.
    /// </summary>
    private float angleDiff;
    public float fovMax = 90;
    public float fovMin = 55;

    /// <summary>
    /// Order matters here. The subjects must exist before OnTransitionFinish emits onLevelChanged.
    /// The current level must also be created before that handler and RotateLevels use
    /// createdObjects[currentIndex]. The emitted event runs OnLevelChangedEvent synchronously,
    /// which culls levels outside the neighbour set and prepares the camera path.
    /// </summary>
    public void Init() {
        Subscribe();

        ActivateCurrentLvl();
        OnTransitionFinish();

        SetCameraOnCurrent();
        RotateLevels();

        SetCameraFov(1);
        LevelReset();
    }

    private void LevelReset() {
        levelCamera.transform.localPosition = Vector3.zero;
        levelCamera.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Maps the screen aspect ratio, scaled by fovMulti, onto the field of view. InverseLerp clamps
    /// to 0..1, so a ratio of 1 or less gives fovMax 90, 2.0555555 or more gives fovMin 55, and
    /// 1.5278 gives about 72.5. Wider screens therefore get a narrower view.
    /// </summary>
    private void SetCameraFov(float fovMulti) {
        float ratio = ((float) Screen.width / (float) Screen.height);
        const float ratioMin = 1f;
        const float ratioMax = 2.0555555f;
        float progress = Mathf.InverseLerp(ratioMin, ratioMax, ratio * fovMulti);
        levelCamera.fieldOfView = Mathf.Lerp(fovMax, fovMin, progress);
    }

    /// <summary>
    /// Guarded by the first subject, so repeated calls neither create new subjects nor add
    /// duplicate handlers. AddTo ties the subscriptions to this component's GameObject lifetime.
    /// </summary>
    private void Subscribe() {
        if (null != onChangeLevelStarted) {
            return;
        }
        onChangeLevelStarted = new Subject<GameObject>();
        onLevelChanged = new Subject<LevelData>();
        levelChangeMiddle = new Subject<LevelData>();
        changeLevelStartedEvent.Subscribe((GameObject g) => { OnStartLevelChange(); }).AddTo(this);
        levelChangedEvent.Subscribe((LevelData l) => { OnLevelChangedEvent(l); }).AddTo(this);
        levelChangeMiddle.Subscribe((LevelData l) => { OnLevelChagedMiddle(l); }).AddTo(this);
    }

    private void OnLevelChagedMiddle(LevelData levelData) {
    }

    private void OnLevelChangedEvent(LevelData levelData) {
        activeLevels = GetActiveLevels();
        DeactivateNotCurrent();
        PrepareForLevelStart();
    }

    private void OnStartLevelChange() {
    }

    /// <summary>
    /// Sets the spline start to the camera's current position before the LevelEnter motor is
    /// activated. It then plays the level's EndIdle trigger, shows its interior, slides the other
    /// levels away and adjusts FOV for this level. A visible lock fades out over 0.85 seconds.
    /// Gameplay begins later, in OnMotorEnd.
    /// </summary>
    public void StartLevel() {
        PrepareForLevelStart();

        ActivateLevelEnter();
        createdObjects[currentIndex].GetComponentInChildren<Animator>().SetTrigger("EndIdle");
        createdObjects[currentIndex].EnableInterior(true);
        HideNotCurrent();

        SetCameraFov(createdObjects[currentIndex].fovMulti);
        
        if (!IsLockInvisible(currentIndex)) {
            EnableLock(currentIndex, false, true, 0.85f);
        }
    }

    public LevelRepresentation GetActiveLevel() {
        return createdObjects[currentIndex];
    }

    public Transform GetCameraAnchor() {
        return cameraController.ActiveMotor.Anchor;
    }

    private void PrepareForLevelStart() {
        // The first spline point is overwritten with the current camera position, so the fly-in
        // starts where the camera already is.
        createdObjects[currentIndex].bezierPath[0].position = levelCamera.transform.position;
        ChangeCameraPath(createdObjects[currentIndex].bezierPath, createdObjects[currentIndex].GetAnchor(), createdObjects[currentIndex].GetCameraPosition());
    }

    /// <summary>
    /// Points the LevelEnter spline motor at the path and anchor, then points the Level fixed motor
    /// at the final camera object. Returns early if the path is null or if either motor is absent
    /// or of another type. A missing Level motor leaves the spline settings already applied.
    /// </summary>
    public void ChangeCameraPath(BezierSpline path, GameObject anchor, GameObject finalCameraPos) {

        if (path == null) {
            return;
        }
            
        SplineMotor motorMover = cameraController.GetMotor("LevelEnter") as SplineMotor;
        if (null == motorMover) {
            return;
        }
        motorMover.PathOwner = path.transform;
        motorMover.Anchor = anchor.transform;

        FixedMotor motor = cameraController.GetMotor("Level") as FixedMotor;
        if (null == motor) {
            return;
        }
        motor.Anchor = finalCameraPos.transform;
    }

    public void ActivateLevelEnter() {
        cameraController.ActivateMotor(cameraController.GetMotor("LevelEnter"));
    }

    /// <summary>
    /// Camera message handler that reacts only to the end of the LevelEnter motor. It starts
    /// gameplay with both start flags false and hides the current level's exterior.
    /// </summary>
    public void OnMotorEnd(IMessage cameraMessage) {
        CameraMessage cm = cameraMessage as CameraMessage;
        if (null == cm) {
            return;
        }

        if (!cm.Motor.Name.Equals("LevelEnter")) {
            return;
        }

        Manager.Get<StateMachineManager>().SetState<States.Gameplay>(new States.GameplayStartParam(false, false));
        createdObjects[currentIndex].EnableExterior(false);
    }

    /// <summary>
    /// Only active levels are re-aimed, because inactive ones are parked out of view.
    /// </summary>
    public void RotateLevels() {
        foreach (KeyValuePair<int, LevelRepresentation> entry in createdObjects) {
            if (entry.Value.gameObject.IsActive()) {
                UpdateLevelLookAt(entry.Value);
            }
        }
    }

    private void ActivateCurrentLvl() {
        activeLevels = GetActiveLevels();
        activeLevels.ForEach(index => {
            ActivateOrCreateLevel(Manager.Get<LevelManager>().GetLevel(index), index);
        });
    }

    private void HideNotCurrent() {
        foreach (KeyValuePair<int, LevelRepresentation> entry in createdObjects) {
            if (currentIndex != entry.Key) {
                HideLevelAnimation(entry.Key);
            }
        }
    }

    /// <summary>
    /// Slides the level 30 units back along the current level's forward direction over
    /// buttonTransisionSpeed seconds, then deactivates it. Inactive or unknown indices are ignored.
    /// </summary>
    private void HideLevelAnimation(int index) {
        if (createdObjects.ContainsKey(index) && createdObjects[index].gameObject.IsActive()) {
            Vector3 from = createdObjects [index].transform.position;
            Vector3 to = from - createdObjects [currentIndex].transform.forward.normalized * 30f;

            FloatAnimator.CreateNewAnimation(value => {
                createdObjects[index].transform.position = Vector3.Lerp(from, to, value);
            }, 0, 1, buttonTransisionSpeed, () => {
                DeactivateLevel(index);
            }, true, EaseType.InOutQuad);
        }
    }

    private void DeactivateNotCurrent() {
        foreach (KeyValuePair<int, LevelRepresentation> entry in createdObjects) {
            if (!activeLevels.Contains (entry.Key)) {
                DeactivateLevel(entry.Key);
            }
        }
    }

    /// <summary>
    /// Moves the instance to x = -9000 and disables it; ActivateOrCreateLevel restores its circle
    /// position when it is reused.
    /// </summary>
    private void DeactivateLevel(int index) {
        if (createdObjects.ContainsKey(index)) {
            createdObjects[index].transform.position = new Vector3(-9000, 0, 0);
            createdObjects[index].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the current index with its neighbours, clipped at both ends of the level list. With
    /// 10 levels, index 0 gives [1, 0], index 9 gives [8, 9] and index 5 gives [4, 6, 5].
    /// </summary>
    private List<int> GetActiveLevels() {
        List<int> activeLevels = new List<int>();
        if (currentIndex > 0) {
            activeLevels.Add(currentIndex - 1);
        }
        if (currentIndex < Manager.Get<LevelManager>().GetLevelCount() - 1) {
            activeLevels.Add(currentIndex + 1);
        }
        activeLevels.Add(currentIndex);
        return activeLevels;
    }

    private void DeactivateAllBesidesCurrent() {
        foreach (KeyValuePair<int, LevelRepresentation> entry in createdObjects) {
            if (entry.Key == currentIndex) {
                continue;
            }
            DeactivateLevel(entry.Key);
        }
    }

    /// <summary>
    /// Reused instances are re-enabled and moved back onto the circle. In both paths the level
    /// shows only its exterior while browsing.
    /// </summary>
    private void ActivateOrCreateLevel(LevelData levelData, int index) {
        if (createdObjects.ContainsKey(index)) {
            createdObjects[index].gameObject.SetActive(true);
            createdObjects[index].transform.position = GetLevelOnCircle(index);
            UpdateLevelLookAt(createdObjects[index]);
        } else {
            CreateLevel(levelData, index);
        }

        createdObjects[index].EnableInterior(false);
        createdObjects[index].EnableExterior(true);
    }

    /// <summary>
    /// Aims the level's main child at the point cameraY below the rig, which is ground level under
    /// the camera while the rig sits at height cameraY.
    /// </summary>
    private void UpdateLevelLookAt(LevelRepresentation lvl) {
        lvl.main.transform.LookAt(transform.position.Add(0, -cameraY, 0));
    }

    private void SetCameraOnCurrent() {
        // The rig stands on the outer circle at the current level's angle and looks inward at that
        // level's point on the inner circle.
        transform.position = GetPositionOnCircle(radiusCamera, currentIndex * angleBetween).Add(0, cameraY, 0);
        transform.LookAt(GetPositionOnCircle(radius, currentIndex * angleBetween));
    }

    /// <summary>
    /// The new level faces the rig's circle at the same angle. Its lock starts shown, without
    /// animation, when LevelManager reports the level locked, and hidden otherwise.
    /// </summary>
    private void CreateLevel(LevelData level, int index) {
        GameObject newLevel = Instantiate<GameObject>(level.prefab);
        newLevel.name = level.prefab.name;
        newLevel.transform.position = GetLevelOnCircle(index);
        newLevel.transform.LookAt(GetPositionOnCircle(radiusCamera, index * angleBetween));
        createdObjects[index] = newLevel.GetComponent<LevelRepresentation>();
        createdObjects[index].levelData = level;

        SetItemLockAlpha(index, 1);
        EnableLock(index, !Manager.Get<LevelManager>().IsLevelUnlocked(level.index), false);
        UpdateLevelLookAt(createdObjects[index]);
    }

    /// <summary>
    /// A lock counts as invisible when its icon is inactive or its sprite alpha is exactly 0.
    /// </summary>
    public bool IsLockInvisible(int index) {
        if (!createdObjects[index].lockIcon.gameObject.IsActive()) {
            return true;
        }
        return createdObjects[index].lockIcon.GetComponentInChildren<SpriteRenderer>().material.color.a == 0;
    }

    /// <summary>
    /// Without animation, both lock objects switch straight to the requested state at full or zero
    /// alpha. With animation, both are switched on first so the fade can be seen, and alpha runs
    /// from 0 to 1 or from 1 to 0. On completion the non-animated path settles the final state, so
    /// a fade-out ends with both objects inactive.
    /// </summary>
    public void EnableLock(int index, bool enabled, bool animated, float time = 1f) {
        if (!animated) {
            createdObjects[index].lockIcon.gameObject.SetActive(enabled);
            createdObjects[index].lockBlende.gameObject.SetActive(enabled);
            SetItemLockAlpha(index, enabled ? 1 : 0);
        } else {
            createdObjects[index].lockIcon.gameObject.SetActive(true);
            createdObjects[index].lockBlende.gameObject.SetActive(true);
            float start = enabled ? 0 : 1;
            float end = enabled ? 1 : 0;
            FloatAnimator.CreateNewAnimation(v => {
                SetItemLockAlpha(index, v);
            },
                start, 
                end,
                time, 
                () => {
                    EnableLock(index, enabled, false);
                    SetItemLockAlpha(index, end);
                }, 
                true, 
                EaseType.InOutQuad);
        }
    }

    /// <summary>
    /// The icon's sprite alpha follows alpha directly, while the blende material's _Power is
    /// remapped from 0..1 to 0..0.8, so alpha 0.5 gives _Power 0.4.
    /// </summary>
    private void SetItemLockAlpha(int index, float alpha) {
        createdObjects[index].lockIcon.GetComponentInChildren<SpriteRenderer>().material.color = Color.white.WithAlpha(alpha);
        createdObjects[index].lockBlende.GetComponent<Renderer>().material.SetFloat("_Power",
            UnityMathExtensions.Remap(alpha, 0, 1, 0, 0.8f));
    }

    /// <summary>
    /// MoveCameraTo runs while currentIndex still names the old level, so the transition reads the
    /// old and the new level data. The index is then advanced and the new neighbour set activated,
    /// so the destination exists before OnTransitionFinish uses it.
    /// </summary>
    public void GoToNear(int distance) {
        MoveCameraTo(currentIndex + distance);
        currentIndex += distance;
        ActivateCurrentLvl();
    }

    /// <summary>
    /// Level i sits at angle i * angleBetween on the radius circle; with radius 20, index 0 is at
    /// (20, 0, 0).
    /// </summary>
    private Vector3 GetLevelOnCircle(int index) {
        return new Vector3(radius * Mathf.Cos(angleBetween * index), 0, radius * Mathf.Sin(angleBetween * index));
    }

    private Vector3 GetLevelPosition(int index) {
        return new Vector3(index * 8, 2.8f, 0);
    }

    private void MoveToCurrrentIndex() {
        MoveCameraTo(currentIndex);
    }

    public float GetMovedAngle() {
        return angleDiff;
    }

    /// <summary>
    /// For example, currentIndex 2 gives a valid angle of 2 * angleBetween, and two
    /// ChangeCameraAngle(0.1) calls make the real angle that value plus 0.2.
    /// </summary>
    public float GetCurrentRealAngle() {
        return GetCurrentValidAngle() + angleDiff;
    }

    public void ChangeCameraAngle(float angle) {
        angleDiff += angle;
        SetCameraAngle(GetCurrentRealAngle());
    }

    public void SetCameraAngle(float angle) {
        transform.position = GetPositionOnCircle(radiusCamera, angle).Add(0, cameraY, 0);
        transform.LookAt(GetPositionOnCircle(radius, angle));
        RotateLevels();
    }

    /// <summary>
    /// Discards the drag offset and snaps the view back to the current level.
    /// </summary>
    public void ChangeCameraAngleValid() {
        angleDiff = 0;
        SetCameraAngle(GetCurrentValidAngle());
    }

    public float GetCurrentValidAngle() {
        return currentIndex * angleBetween;
    }

    /// <summary>
    /// Fires onChangeLevelStarted and starts the leaving level's EndIdle. Over
    /// buttonTransisionSpeed seconds, the fog and both skybox colours blend from the old level to
    /// the target. The angle moves from the current real angle, including any drag offset, to the
    /// target's angle. angleDiff is cleared first, so the interpolation alone sets the angle during
    /// the transition.
    /// </summary>
    private void MoveCameraTo(int index) {
        onChangeLevelStarted.OnNext(this.gameObject);
        createdObjects[currentIndex].GetComponentInChildren<Animator>().SetTrigger("EndIdle");

        LevelData currentData = Manager.Get<LevelManager>().GetLevel(currentIndex);
        LevelData nextData = Manager.Get<LevelManager>().GetLevel(index);

        float angleFrom = GetCurrentRealAngle();
        float angleTo = index * angleBetween;
        angleDiff = 0;
        bool wasMiddleHit = false;
        levelTransitionAnimation = FloatAnimator.CreateNewAnimation(value => {
            RenderSettings.fogColor = Color.Lerp(currentData.fogColor, nextData.fogColor, value);
            RenderSettings.skybox.SetColor("_Color2", Color.Lerp(currentData.sky2, nextData.sky2, value));
            RenderSettings.skybox.SetColor("_Color", Color.Lerp(currentData.sky1, nextData.sky1, value));

            float angle = Mathf.Lerp(angleFrom, angleTo, value);
            SetCameraAngle(angle);

            // wasMiddleHit makes the middle event fire once per transition; currentIndex is read
            // when the callback runs, not when the animation is created.
            if (value >= 0.5f && !wasMiddleHit) {
                levelChangeMiddle.OnNext(Manager.Get<LevelManager>().GetLevel(currentIndex));
                wasMiddleHit = true;
            }
        }, 0, 1, buttonTransisionSpeed, OnTransitionFinish, true, EaseType.InOutQuart);
    }

    public bool IsDurningAnimation() {
        return levelTransitionAnimation != null;
    }

    /// <summary>
    /// Starts the current level's idle animation and emits onLevelChanged, whose handler culls
    /// levels and prepares the camera path.
    /// </summary>
    private void OnTransitionFinish() {
        createdObjects[currentIndex].GetComponentInChildren<Animator>().SetTrigger("StartIdle");
        onLevelChanged.OnNext(Manager.Get<LevelManager>().GetLevel(currentIndex));
    }

    public Vector3 GetPositionOnCircle(float radius, float angle) {
        return new Vector3(radius * Mathf.Cos(angle), 0, radius * Mathf.Sin(angle));
    }
}
