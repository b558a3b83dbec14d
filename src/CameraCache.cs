using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class CameraCache
{
    private static Camera _camera;

    public static Camera mainCamera
    {
        get
        {
            // Unity's overloaded == treats a destroyed camera as null, so a replaced main camera
            // is fetched again.
            if (_camera == null)
            {
                _camera = Camera.main;
            }

            return _camera;
        }
    }

    static Dictionary<string, Camera> tagCameras = new Dictionary<string, Camera>();

    public static Camera GetTaggedCamera(string tag)
    {
        // Only successful lookups are cached. A missing tag or camera, or a cached camera that was
        // destroyed since, is searched again on every call.
        if (!tagCameras.ContainsKey(tag) || tagCameras[tag] == null)
        {
             GameObject tried = GameObject.FindGameObjectWithTag(tag);
             if (tried == null)
             {
                 return null;
             }
            Camera retrieved = tried.GetComponent<Camera>();
            if (retrieved == null)
            {
                return null;
            }
            tagCameras[tag] = retrieved;
        }
        return tagCameras[tag];
    }
}
