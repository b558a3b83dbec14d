/*
 * Base for UI states whose connector is a prefab loaded from Resources and placed last under the
 * shared canvas. PrepareState can create the copy ahead of time, and CreateConnector then returns
 * that copy instead of loading the prefab. Each start or unfreeze reports the state's name to
 * UtilScript.
 */
using System.Collections.Generic;
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using Facebook.Unity;
using UnityEngine;

public class HomeDesignState<T> : UIConnectedState<T> where T : UIConnector
{
    [HideInInspector]
    public GameObject preparedCopy;

    public List<string> prefabsPaths = new List<string>();

    public override void StartState(StartParameter startParameter)
    {
        base.StartState(startParameter);
        MonoBehaviourSingleton<UtilScript>.@get.OnChangeState(GetName());
    }

    public override void UnfreezeState()
    {
        base.UnfreezeState();
        MonoBehaviourSingleton<UtilScript>.@get.OnChangeState(GetName());
    }

    protected override GameObject CreateConnector()
    {
        // preparedCopy stays set after it is returned, so later calls return the same object. The
        // method returns null when the path loads nothing.
        if (preparedCopy != null)
        {
            Debug.LogFormat("{0} using prepared copy", preparedCopy.name);
            return preparedCopy;
        }

        uiPrefab = Resources.Load<GameObject>(GetPathToPrefab());

        if (uiPrefab == null)
        {
            return null;
        }

        return UnityEngine.Object.Instantiate(uiPrefab);
    }

    protected override void InitConnector()
    {
        // Passing false keeps the prefab's local layout instead of its world position. Making it
        // the last sibling draws it above earlier canvas children.
        instantiatedPrefab.transform.SetParent(Manager.Get<CanvasManager>().canvas.transform, false);
        instantiatedPrefab.transform.SetAsLastSibling();
    }

    public override void PrepareState()
    {
        preparedCopy = CreateConnector();
    }

    protected virtual string GetPathToPrefab()
    {
        return uiPrefabResource;
    }

    public virtual string GetName()
    {
        return GetType().ToString();
    }

}
