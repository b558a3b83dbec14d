/*
 * Lazily finds a single scene instance and uses its prefab to spawn text objects that show an
 * integer, placed at z -1 and drawn with a sorting layer set on the prefab at start.
 */
using UnityEngine;

public class DustManager : MonoBehaviour
{
    public GameObject textPrefab;
    private static DustManager _instance = null;

    public static DustManager Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<DustManager>();
                if (_instance == null)
                    Debug.LogError("Missing instance of " + typeof(DustManager).Name + " on the scene");
            }
            return _instance;
        }
    }

    /// <summary>
    /// Does the same lazy lookup as Instance but without logging, so callers can test for presence
    /// before using Instance.
    /// </summary>
    public static bool HasInstance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<DustManager>();
            }
            return _instance != null;
        }
    }

    void Start()
    {
        // This edits the referenced prefab itself, so every clone instantiated afterwards inherits
        // these sorting settings.
        textPrefab.GetComponent<Renderer>().sortingLayerName = "SlotFront";
        textPrefab.GetComponent<Renderer>().sortingOrder = 1;
    }

    public GameObject InstantiateText(Vector3 position, int health)
    {
        var text = Instantiate(textPrefab, position.WithZ(-1), Quaternion.identity);
        text.GetComponent<TextMesh>().text = health.ToString();

        return text;
    }
}
