/*
 * Flashes one of four directional damage indicators when the player is hit. Awake registers only
 * for PlayerLoaded, and that handler then registers for Damaged on the loaded player's Entity, so
 * hits are reported only once the player exists. Each Damaged event compares the strike direction
 * with the main camera's forward direction. It then activates the matching FadeOut object and
 * resets its transparency.
 */
namespace Assets.Scripts.Behaviours.UI.Actions
{
    using Assets.Scripts.Behaviours.Application.Event;
    using Assets.Scripts.Behaviours.Entities;
    using Assets.Scripts.Other.Application.Event;
    using Assets.Scripts.Other.Entities.Events;
    using Assets.Scripts.Other.Player;
    using Assets.Scripts.Other.UI;
    using UnityEngine;

    public class ShowDamageIndicators : MonoBehaviour,
                                        EventListener<PlayerLoaded>,
                                        EventListener<Damaged>
    {
        public FadeOut forward, back, left, right;

        private void Awake()
        {
            EventManager.RegisterListener<PlayerLoaded>(this);
        }

        public void HandleEvent(Damaged evt)
        {
            Vector3 headingVector = Camera.main.transform.forward;
            Vector3 hitDirectionVector = evt.StrikeInfo.Direction;

            // The angle runs from 0 to 180 degrees. Under 45, the blow travels the way the camera
            // looks, so it came from behind. At 135 or more, it travels toward the camera, so it
            // came from the front.
            float angularDifference = Vector3.Angle(headingVector, hitDirectionVector);

            if (angularDifference < 45)
            {
                // BACK
                this.back.gameObject.SetActive(true);
                this.back.resetTransparancy();
            }
            else if (angularDifference < 135)
            {
                // LEFT OR RIGHT
                Vector3 axis = Vector3.Cross(Vector3.up, headingVector);

                // For a forward of (0,0,1) the axis is (1,0,0), the camera's right. A positive dot
                // product means the blow travels rightward, so it came from the left. Mathf.Sign
                // returns 1 for zero, so a dot of exactly zero shows left.
                if (Mathf.Sign(Vector3.Dot(hitDirectionVector, axis)) > 0)
                {
                    this.left.gameObject.SetActive(true);
                    this.left.resetTransparancy();
                }
                else
                {
                    this.right.gameObject.SetActive(true);
                    this.right.resetTransparancy();
                }
            }
            else
            {
                // FORWARD
                this.forward.gameObject.SetActive(true);
                this.forward.resetTransparancy();
            }
        }

        public void HandleEvent(PlayerLoaded evt)
        {
            Entity player = evt.Player.GetComponent<Entity>();
            EventManager.RegisterListener<Damaged>(this, player);
        }
    }
}
