/*
 * Keeps a melee weapon visible only while it is in use. UseSword shows the renderers and resets an
 * idle timer. Once the timer passes secondsTillHide, Update fires the animator's hide trigger,
 * waits for that animation, and then disables every child renderer. The hidden flag is shared by
 * all these paths and decides whether a hide that finishes late still applies.
 */
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Coroutine.Returns;
using Assets.Scripts.Other.Utilities.Extensions;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Melee
{
	/// <summary>
	/// Summons a melee weapon when used and hides it again after a few seconds
	/// </summary>
	[RequireComponent(typeof(Animator))]
    [MonoDoc("Summons a melee weapon when used and hides it again after a few seconds")]
    public class MeleeSummoner : MonoBehaviour
    {
        [Tooltip("How long the weapon stays out after use")]
        public float secondsTillHide = 5;

        public bool startHidden = true;
        public string mecanimHide = "Hide";

        private Animator animator;
        private float timer;
        private bool hidden;

        private Renderer[] children;

        private void Start()
        {
            animator = GetComponent<Animator>();
            children = GetComponentsInChildren<Renderer>();

            if (startHidden)
            {
                this.StartCustomCoroutine(StartHidden());
            }
        }

        private void Update()
        {
            if (!hidden)
            {
                timer += Time.deltaTime;
                if (timer > secondsTillHide)
                {
                    this.StartCustomCoroutine(HideWeapon());
                }
            }
        }

        private IEnumerator HideWeapon()
        {
            animator.SetTrigger(mecanimHide);
            // Setting hidden at once stops Update from restarting this coroutine on every frame
            // while the animation plays.
            hidden = true;

            yield return new WaitForAnimation(animator, mecanimHide, null);
            DisableWeapon();
        }

        private void ShowWeapon()
        {
            hidden = false;
            children.ForEach(c => c.enabled = true);
        }

        private void DisableWeapon()
        {
            // If UseSword ran during the hide animation, hidden is false again and the renderers
            // stay on.
            if (!hidden)
            {
                return;
            }
            children.ForEach(c => c.enabled = false);
        }

        /// <summary>
        /// Marks that the weapon has been used.
        /// </summary>
        public void UseSword()
        {
            if (hidden)
            {
                ShowWeapon();
            }
            timer = 0;
        }

        private IEnumerator StartHidden()
        {
            // Hiding waits until the end of the first frame, and until then the weapon counts as
            // shown.
            yield return new WaitForEndOfFrame();

            hidden = true;
            DisableWeapon();
        }
    }
}
