/*
 * Exposes the app's bundle identifier by reading Unity's Application.identifier.
 */
using UnityEngine;

namespace DefaultNamespace
{
    public static class VersionDependend
    {
        public static string applicationBundleIdentifier
        {
            get { return Application.identifier; }
        }
    }
}
