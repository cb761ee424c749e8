/*
 * Keeps head look off while flagged actions play. ActionBegun and ActionEnded events on this
 * GameObject drive a push and pop on the LookManager's disable stack, and only actions with
 * affectHeadLook set take part.
 */
using System.Collections;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.CharacterUtils.Effects;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using UnityEngine;
using ActionEvents = Assets.Scripts.Other.CharacterUtils.ActionExecutorOther.Events;

namespace Assets.Scripts.Behaviours.CharacterUtils.Actions
{
  [RequireComponent(typeof(LookManager))]
  [MonoDoc("Disables headLook when marked actions are active")]
  public class DisableHeadLookForActions : MonoBehaviour, EventListener<ActionEvents.ActionBegun>, EventListener<ActionEvents.ActionEnded>
  {
    private LookManager look;

    [Tooltip("headLook will stay inactive for this long after action ends")]
    public float enablePersistence = .3f;

    private void Start()
    {
      look = GetComponent<LookManager>();
      EventManager.RegisterListener<ActionEvents.ActionBegun>(this, gameObject);
      EventManager.RegisterListener<ActionEvents.ActionEnded>(this, gameObject);
    }

    public void HandleEvent(ActionEvents.ActionBegun evt)
    {
      if (evt.Action.affectHeadLook)
        look.PushDisableStack();
    }

    public void HandleEvent(ActionEvents.ActionEnded evt)
    {
      if (evt.Action.affectHeadLook)
        StartCoroutine(PersistenceTimer());
    }

    /// <summary>
    /// The pop waits enablePersistence seconds after the end event, so head look resumes late. A
    /// flagged action that begins in that window pushes again before this pops.
    /// </summary>
    private IEnumerator PersistenceTimer()
    {
      yield return new WaitForSeconds(enablePersistence);
      look.PopDisableStack();
    }
  }
}
