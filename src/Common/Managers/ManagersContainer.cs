using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// Holds the scene's managers. On Awake it registers every Manager component on its own
    /// GameObject and below it, depth first: an object's components in component order, then its
    /// children in sibling order. Only then is Init called on each, in that same order, so a
    /// manager's Init can already find (but not rely on the Init of) the managers after it.
    /// </summary>
    public class ManagersContainer : MonoBehaviour
    {
        public static ManagersContainer get { get; private set; }

        readonly List<Manager> managers = new List<Manager>();
        readonly Dictionary<Type, Manager> byType = new Dictionary<Type, Manager>();

        void Awake()
        {
            get = this;
            Register(transform);
            foreach (Manager manager in managers)
            {
                manager.Init();
            }
        }

        void Register(Transform parent)
        {
            managers.AddRange(parent.GetComponents<Manager>());
            for (int i = 0; i < parent.childCount; i++)
            {
                Register(parent.GetChild(i));
            }
        }

        public IEnumerable<Manager> GetManagers()
        {
            return managers;
        }

        internal T Find<T>() where T : Manager
        {
            Manager manager;
            if (!byType.TryGetValue(typeof(T), out manager))
            {
                manager = managers.Find(m => m is T);
                if (manager == null)
                {
                    return null;
                }
                byType[typeof(T)] = manager;
            }
            return (T) manager;
        }
    }
}
