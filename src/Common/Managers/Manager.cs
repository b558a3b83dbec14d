using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// Base of every manager. Managers are registered by the ManagersContainer of the scene and
    /// found by type; Init is called once on each, in the container's order.
    /// </summary>
    public abstract class Manager : MonoBehaviour
    {
        /// <summary>
        /// The first registered manager assignable to T, or null if there is none.
        /// </summary>
        public static T Get<T>() where T : Manager
        {
            return ManagersContainer.get == null ? null : ManagersContainer.get.Find<T>();
        }

        public static bool Contains<T>() where T : Manager
        {
            return Get<T>() != null;
        }

        public virtual void Init()
        {
        }

        public virtual void OnConsentSpecified(bool consentAcquired)
        {
        }
    }
}
