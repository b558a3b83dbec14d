/*
 * Lazily supplies a single MonoBehaviour so static code can run coroutines. The getter returns the
 * cached instance, else one found in the scene, else a new one kept across scene loads. Awake
 * overwrites the cache with the newest instance.
 */
using UnityEngine;

public class CorutineProvider : MonoBehaviour
{
    private static CorutineProvider _instance;

    public static CorutineProvider instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CorutineProvider>();

                if (_instance == null)
                {
                    GameObject corutineProvider = new GameObject("CorutineProvider", typeof(CorutineProvider));
                    _instance = corutineProvider.GetComponent<CorutineProvider>();
                    DontDestroyOnLoad(_instance);
                }
            }

            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }
}
