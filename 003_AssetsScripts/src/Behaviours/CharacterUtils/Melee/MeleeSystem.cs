/*
 * Runs a melee combo: Attack picks the next entry of attacks, or jumpAttack after enough air time,
 * then enqueues its character action and raises a MeleeAttack event. Everything else waits for
 * ActionBegun, which enqueues the weapon action, plays effects and starts the clock from which
 * Update opens and closes the weapon's strike window. ActionEnded ends the animation, while
 * ActionTimedOut and ActionCouldNotExecute also clear the pending flag so input is accepted again.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.CharacterUtils.Actions;
using Assets.Scripts.Behaviours.CharacterUtils.Transformation;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.CharacterUtils.ActionExecutorOther.Events;
using Assets.Scripts.Other.Player.InputEvents;
using Assets.Scripts.Serializable.CharacterUtils;
using Assets.Scripts.Serializable.Properties;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Melee
{
	[RequireComponent(typeof(ActionExecutor))]
	[RequireComponent(typeof(Helpers.MidairTester))]
	[RequireComponent(typeof(MeleeEffects))]
	[MonoDoc("Manages various attacks of a melee weapon. Attacks consist of effects, character/weapon animation, and events that may trigger other actions")]
	public class MeleeSystem : MonoBehaviour, EventListener<ActionBegun>, EventListener<ActionEnded>, EventListener<ActionCouldNotExecute>, EventListener<ActionTimedOut>
	{
		/// <summary>
		/// Separate weapon GameObject. Start reads its ActionExecutor, MeleeWeapon and
		/// FollowTransform, so it must be set before Start, as WeaponLoader does in Awake.
		/// </summary>
		public Transform weaponObject;
		[Tooltip("As the character attacks several times in a row, the next attack on this list will be used")]
		public MeleeAttackProperties[] attacks;
		[Tooltip("This attack wil be executed when the character is midair")]
		public MeleeAttackProperties jumpAttack;
		[Tooltip("Time not touching the ground to be considered 'midair'")]
		public float jumpAttackAirTime; 

		private Helpers.MidairTester midairTester;
		private MeleeEffects effects;
		private ActionExecutor characterAE;
		private ActionExecutor weaponAE;
		private MeleeWeapon weapon;
		private FollowTransform weaponFollow;
		private bool animating;
		private bool striking;
		private float strikeTime;
		/// <summary>
		/// Next combo step. It advances on each begun attack and resets to 0 when Attack finds the
		/// combo broken.
		/// </summary>
		private int attackIndex;
		private float previousAttackTime;
		private float attackTimeout;
		private bool previousAttackWasJump;
		private MeleeAttackProperties currentlyAnimatingAttack;
		/// <summary>
		/// Set when a character action is enqueued, and cleared when that action begins, times out
		/// or can't run.
		/// </summary>
		private bool waitingForActionBegin;

		void Start()
		{
			effects = GetComponent<MeleeEffects>();
			midairTester = GetComponent<Helpers.MidairTester>();
			characterAE = GetComponent<ActionExecutor>();
			weaponAE = weaponObject.GetComponent<ActionExecutor>();
			weapon = weaponObject.GetComponent<MeleeWeapon>();
			weaponFollow = weaponObject.GetComponent<FollowTransform>();

			if (weaponAE == null)
			{
				Logger.Error("No ActionExecutor found on weapon");
			}

			if (weapon == null)
			{
				Logger.Error("No MeleeWeapon found on weapon");
			}

			EventManager.RegisterListener<ActionCouldNotExecute>(this, this);
			EventManager.RegisterListener<ActionTimedOut>(this, this);
			EventManager.RegisterListener<ActionBegun>(this, this);
			EventManager.RegisterListener<ActionEnded>(this, this);
		}

		void Update()
		{
			if (!animating)
			{
				return;
			}

			// Example: a strikeWindow of 0.2 to 0.5 starts striking on the first frame past 0.2 s
			// after strikeTime and ends it on the first frame past 0.5 s.
			MinMaxSlider strikeWindow = currentlyAnimatingAttack.strikeWindow;

			float curTime = Time.time - strikeTime;

			if (!striking && curTime > strikeWindow.minValue && curTime < strikeWindow.maxValue)
			{
				StartStriking();
			}

			if (striking && curTime > strikeWindow.maxValue)
			{
				weapon.EndAttack();
				striking = false;
			}
		}

		void OnDestroy()
		{
			// The weapon is its own GameObject, so it is destroyed along with this component; the
			// check skips one that is missing.
			if (weaponObject)
			{
				Destroy(weaponObject.gameObject);
			}
		}

		public void Attack()
		{
			if (waitingForActionBegin)
			{
				// We have already tried to attack, but the action has not began. We will halt the user's input to avoid exceptions.
				return;
			}

			int index = attackIndex;
			if (!ContinueAttack(attackIndex))
			{
				index = 0;
			}

			// Example: with jumpAttackAirTime 0.3, an AirTime of 0.5 selects jumpAttack. The index
			// is still recorded, but the next Attack restarts at 0 because previousAttackWasJump
			// is set.
			bool jumpAttack = midairTester.AirTime > this.jumpAttackAirTime;

			MeleeAttack attackEvent = new MeleeAttack(index, jumpAttack);
			Attack(attackEvent);
			EventManager.Trigger(attackEvent, gameObject);
		}

		/// <summary>
		/// Example: with three attacks and timeToContinueCombo 0.8, index 2 requested 0.5 s after
		/// the last attack continues, while index 3 or a 0.9 s gap restarts at 0.
		/// </summary>
		private bool ContinueAttack(int index)
		{
			if (previousAttackWasJump)
			{
				return false;
			}

			if (index == 0)
			{
				return true;
			}

			if (index >= attacks.Length)
			{
				return false;
			}

			if (Time.time - previousAttackTime >= attackTimeout)
			{
				return false;
			}

			return true;
		}

		public void Attack(MeleeAttack attackEvent)
		{
			MeleeAttackProperties attack;
			if (!attackEvent.IsJumpAttack)
			{
				attack = attacks[attackEvent.AttackIndex];
			}
			else
			{
				attack = jumpAttack;
			}

			attackIndex = attackEvent.AttackIndex;
			previousAttackWasJump = attackEvent.IsJumpAttack;

			// HandleEvent(ActionBegun) rebuilds the attack from attackIndex and
			// previousAttackWasJump rather than from the event, so both are stored first.
			waitingForActionBegin = true;
			characterAE.EnqueueAction(attack.character, false, attack.enqueuedActionTimeout, this);
		}

		public void HandleEvent(ActionBegun evt)
		{
			if (!waitingForActionBegin)
			{
				Logger.Warning("Received an unexpected ActionBegun event");
				return;
			}

			MeleeAttackProperties attack = previousAttackWasJump ? jumpAttack : attacks[attackIndex];

			weaponAE.EnqueueAction(attack.weapon, false, attack.enqueuedActionTimeout);

			strikeTime = Time.time;
			// With startStrikeImmediately the weapon strikes from time 0, ignoring
			// strikeWindow.minValue; Update still ends it after maxValue.
			if (attack.startStrikeImmediately)
			{
				StartStriking();
			}

			waitingForActionBegin = false;
			previousAttackTime = Time.time;
			attackTimeout = attack.timeToContinueCombo;

			effects.Attack(attack);

			animating = true;
			currentlyAnimatingAttack = attack;

			if (attack.infiniteWeaponFollow)
			{
				weaponFollow.StartInfiniteFollow();
			}

			// The index advances here, not in Attack, so an attack that never begins doesn't move
			// the combo on.
			attackIndex++;
		}

		private void StartStriking()
		{
			weapon.StartAttack();
			striking = true;
		}

		public void HandleEvent(ActionTimedOut evt)
		{
			ExpireAttack();
		}

		public void HandleEvent(ActionCouldNotExecute evt)
		{
			ExpireAttack();
		}

		public void HandleEvent(ActionEnded evt)
		{
			EndAttack();
		}

		/// <summary>
		/// A timeout or failure means ActionBegun never came, so the pending flag is cleared here
		/// or Attack would keep ignoring input.
		/// </summary>
		private void ExpireAttack()
		{
			waitingForActionBegin = false;
			EndAttack();
		}

		private void EndAttack()
		{
			weapon.EndAttack();
			animating = false;
			striking = false;
			currentlyAnimatingAttack = null;
			weaponFollow.EndInfiniteFollow();
		}


	}
}
