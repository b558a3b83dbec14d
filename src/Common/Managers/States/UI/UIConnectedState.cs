using UnityEngine;

namespace Common.Managers.States.UI
{
    /// <summary>
    /// A state with a UI: StartState creates the UI object (CreateConnector), takes its T component
    /// as connector and calls InitConnector; FreezeState hides the UI and UnfreezeState shows it
    /// again; FinishState destroys it.
    /// </summary>
    public abstract class UIConnectedState<T> : AbstractState where T : UIConnector
    {
        public T connector;
        public GameObject uiPrefab;
        public string uiPrefabResource;
        public GameObject instantiatedPrefab;

        protected virtual bool hasBackground => true;
        protected virtual bool canShowBanner => false;
        protected virtual bool ShowsBanner => false;

        /// <summary>
        /// Without a UI object (CreateConnector returned null) connector stays null.
        /// </summary>
        public override void StartState(StartParameter startParameter)
        {
            instantiatedPrefab = CreateConnector();
            connector = null;
            if (instantiatedPrefab == null)
            {
                return;
            }
            instantiatedPrefab.SetActive(true);
            connector = instantiatedPrefab.GetComponent<T>();
            InitConnector();
        }

        public override void FreezeState()
        {
            if (instantiatedPrefab != null)
            {
                instantiatedPrefab.SetActive(false);
            }
        }

        public override void UnfreezeState()
        {
            if (instantiatedPrefab != null)
            {
                instantiatedPrefab.SetActive(true);
            }
        }

        /// <summary>
        /// The object is destroyed at the end of the frame; the fields keep pointing at it.
        /// </summary>
        public override void FinishState()
        {
            if (instantiatedPrefab != null)
            {
                Destroy(instantiatedPrefab);
            }
        }

        /// <summary>
        /// A copy of uiPrefab, loaded from Resources at uiPrefabResource if not set; null if neither
        /// gives a prefab.
        /// </summary>
        protected virtual GameObject CreateConnector()
        {
            if (uiPrefab == null && !string.IsNullOrEmpty(uiPrefabResource))
            {
                uiPrefab = Resources.Load<GameObject>(uiPrefabResource);
            }
            return uiPrefab == null ? null : Instantiate(uiPrefab);
        }

        protected virtual void InitConnector()
        {
        }
    }
}
