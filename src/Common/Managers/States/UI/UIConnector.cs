using UnityEngine;

namespace Common.Managers.States.UI
{
    /// <summary>
    /// Base of the component at the root of a state's UI prefab; it gives the state its widgets.
    /// </summary>
    public class UIConnector : MonoBehaviour
    {
    }
}
