using UnityEngine;

public static class SymbolsHelper
{
    public static bool isAndroid
    {
        get
        {
#if UNITY_ANDROID
            return true;
#else
            return false;
#endif
        }
    }

    public static bool isIOS
    {
        get
        {
#if UNITY_IOS
            return true;
#else
            return false;
#endif
        }
    }

    public static bool isUnityEditor
    {
        get
        {
#if UNITY_EDITOR
            return true;
#else
            return false;
#endif
        }
    }

    public static bool isWebGL
    {
        get
        {
#if UNITY_WEBGL
            return true;
#else
            return false;
#endif
        }
    }

    public static bool isIAPEnabled
    {
        get
        {
#if !PAIR_PLACE_NO_IAP
            return true;
#else
            return false;
#endif
        }
    }

    public static bool isGPGS
    {
        get
        {
#if GOOGLE_PLAY_GAMES
            return true;
#else
            return false;
#endif
        }
    }
}
