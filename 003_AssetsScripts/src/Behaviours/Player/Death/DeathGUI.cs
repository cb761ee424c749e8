/*
 * Once the player is loaded, listens for that player's entity being killed. On death it nearly
 * freezes time, shows the death object and reverts the saved play data.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Behaviours.PauseGUI;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Entities.Events;
using Assets.Scripts.Other.Player;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Death
{
    public class DeathGUI : MonoBehaviour, EventListener<PlayerLoaded>, EventListener<Killed>
    {
        public GameObject deathGameObject;

        void Awake()
        {
            EventManager.RegisterListener<PlayerLoaded> (this);
        }

        public void HandleEvent(PlayerLoaded evt)
        {
            Entity playerEntity = evt.Player.GetComponent<Entity>();
            EventManager.RegisterListener<Killed> (this, playerEntity);
        }

        public void HandleEvent(Killed evt)
        {
            // A tiny non-zero time scale is used instead of zero. Pause also unlocks the cursor
            // and raises GamePaused.
            Pause.PauseGame (1e-10f);
            deathGameObject.SetActive (true);
            PlayerSave.RevertPlayData ();
        }

    }

}
