/*
 * While no scene is open, each frame looks for a GUI scene ready to open. When one is found, it
 * hides the default scene, pauses at that scene's time scale and opens it. While a scene is open,
 * it only polls whether that scene is ready to close and then resumes the game. The resulting
 * GameResumed, handled here, shows the default scene and closes and clears the open scene.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.PauseGUI.Events;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Serializable.PauseGUI;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Behaviours.PauseGUI
{
	[NearObsolete("System will be replaced by uGUI")]
    public class PauseGUIManager : MonoBehaviour, EventListener<GameResumed>
    {
        //EDITOR EDITABLE
        public GameObject defaultScene;
        public GUIScene[] scenes;

        private GUIScene openScene;


        void Start()
        {
            EventManager.RegisterListener<GameResumed>(this);
        }

        void Update()
        {
            if (openScene != null)
            {
                if (openScene.ReadyToClose())
                    Pause.ResumeGame();
                // Returning here keeps any other scene from opening while one is already open.
                return;
            }

            GUIScene sceneToOpen = GetSceneWhere(scene => scene.ReadyToOpen());
            if (sceneToOpen != null)
            {
                defaultScene.SetActive(false);
                Pause.PauseGame(sceneToOpen.pauseTimeScale);
                sceneToOpen.Open();
                openScene = sceneToOpen;
            }
        }

        private GUIScene GetSceneWhere(System.Func<GUIScene, bool> predicate)
        {
            GUIScene[] found = scenes.Where(predicate).ToArray();
            if (found.Length == 0)
                return null;
            // When several scenes match, the first in array order is used and a warning is logged.
            if (found.Length > 1)
                Logger.Warning("Multiple GUI Scenes are ready to " + predicate);
            return found[0];
        }


        public void HandleEvent(GameResumed evt)
        {
            defaultScene.SetActive(true);
            if (openScene != null)
                openScene.Close();
            openScene = null;
        }

    }
}
