/*
 * When Unity reports that the application is quitting, passes the URL field to
 * Application.OpenURL.
 */
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Utilities
{
    [MonoDoc("Opens a URL when the application quits")]
    public class OpenURLOnQuit : MonoBehaviour
    {
        public string URL;

        private void OnApplicationQuit()
        {
            UnityEngine.Application.OpenURL(URL);
        }
    }
}
