using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.CharacterUtils.ActionExecutorOther;
using Assets.Scripts.Serializable.CharacterUtils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ActionEvents = Assets.Scripts.Other.CharacterUtils.ActionExecutorOther.Events;

namespace Assets.Scripts.Behaviours.CharacterUtils.Actions
{
  /// <summary>
  /// Allows scheduled and immediate queuing of actions.
  /// The actions are parsed out of allowed actions passed to the component and are
  /// referenced in the animator controller by the editor-time determined mecanimName.
  /// If a "manual control" flag is passed to any action, the executor will no longer monitor
  /// end conditions, and all code must occur through the BeginBlockAction method.
  /// At all times, calling the Block method will preemtively execute the block action, switching and
  /// starting it immediately.
  /// Execution time is defined by the mecanim animation's run-time, while Break Points and block evaluation
  /// are defined by the scriptable generic form of breakpoint.
  /// This script should be placed on the root of the animator object.
  /// </summary>
  [RequireComponent(typeof(Animator))]
  [MonoDoc("Executes actions given in the form if ActionProperties")]
  public class ActionExecutor : MonoBehaviour
  {
    /// <summary>
    /// Logs go through Debug(), which checks this flag before writing.
    /// </summary>
    [Tooltip("setting to true will turn on debug messages")]
    public bool debug;

    private Animator animator;
    /// <summary>
    /// Only the head of the queue is ever considered, so one blocked action holds back everything
    /// behind it.
    /// </summary>
    private Queue<QueuedAction> queuedActions;
    private ActionProperties currentAction;
    private int currentAnimationLayer;
    /// <summary>
    /// Stays set while the action runs, so later events without their own context still reach the
    /// caller that started it.
    /// </summary>
    private object currentEventContext;

    /// <summary>
    /// When set, Update no longer watches for the animation to end, and the action finishes only
    /// through TryManualEnd.
    /// </summary>
    private bool manualControlEnabled;
    private bool inAction;
    private bool actionAnimationUnderway;

    /// <summary>
    /// These are full-path hashes of the form "LayerName.mecanimName", one for each potential
    /// layer. They are matched against the animator's current state to tell when the action's state
    /// has been entered and left.
    /// </summary>
    private int[] potentialAnimationHashes;

    private float currentActionStartTime;
    private float previousActionEndTime;

    private void Start()
    {
      animator = GetComponent<Animator>();
      queuedActions = new Queue<QueuedAction>();
    }

    /// <summary>
    /// Attempts to execute the given action immediately.
    /// If currently in an action, the action will be scheduled after the break point has been reached.
    /// While in an action scheduled by this method, you may not switch to another action. 
    /// If the break point is not reached before the timeout occurs, the break point will halt waiting
    /// and the action will enter the queue using the Schedule method.
    /// </summary>
    public void EnqueueAction(ActionProperties ap, bool manualControl, float timeout)
    {
      EnqueueAction(ap, manualControl, timeout, null);
    }

    /// <summary>
    /// Attempts to execute the given action immediately.
    /// If currently in an action, the action will be scheduled after the break point has been reached.
    /// While in an action scheduled by this method, you may not switch to another action. 
    /// If the break point is not reached before the timeout occurs, the break point will halt waiting
    /// and the action will enter the queue using the Schedule method.
    /// </summary>
    public void EnqueueAction(ActionProperties ap, bool manualControl, float timeout, object eventContext)
    {
      // With nothing running there is no break point to pass through. An action that requires one
      // fails at once instead of waiting in the queue.
      if (!inAction)
      {
        if (ap.mustStartThroughBreakPoint)
        {
          Debug("Expired on start: " + ap);
          TriggerEvent(new ActionEvents.ActionCouldNotExecute(), eventContext);
          return;
        }
      }

      if (ReadyToExecute(ap))
      {
        Debug("ENQUEUE: Executing immediately: " + ap);
        ExecuteAction(ap, manualControl, eventContext);
      }
      else
      {
        Debug("ENQUEUE: Enqueuing: " + ap);
        // Time of enqueue is recorded so that UpdateQueue can drop the entry once Timeout seconds
        // have passed.
        queuedActions.Enqueue(new QueuedAction(ap, manualControl, timeout, Time.time, eventContext));
      }
    }

    private void UpdateQueue()
    {
      if (queuedActions.Count < 1) return;

      QueuedAction action = queuedActions.Peek();

      if (!ReadyToExecute(action.Properties)) return;

      // Expiry is checked only after the head becomes ready. A stale entry is therefore dropped at
      // the moment it could have run, not earlier.
      if (Time.time - action.TimeOfEnqueue > action.Timeout)
      {
        Debug("Popping action because it expired: " + action.Properties + " - " + (Time.time - action.TimeOfEnqueue) + " - TO: " + action.Timeout);
        TriggerEvent(new ActionEvents.ActionTimedOut(), queuedActions.Peek().EventContext);
        PopQueue();
        return;
      }

      bool brokeThrough = false;

      // Break points belong to the running action. When idle, brokeThrough stays false.
      if (inAction)
      {
        brokeThrough = EvaluateBreakPoints(action.Properties);
      }

      // If the head became ready only because the executor went idle, an action that requires a
      // break point is dropped with ActionCouldNotExecute.
      if (!brokeThrough && action.Properties.mustStartThroughBreakPoint)
      {
        Debug("Popping action because it was not executed through a break point: " + action.Properties);
        TriggerEvent(new ActionEvents.ActionCouldNotExecute(), queuedActions.Peek().EventContext);
        PopQueue();
        return;
      }

      ExecuteAction(action.Properties, action.ManualControl, action.EventContext);
      PopQueue();
    }

    private void PopQueue()
    {
      queuedActions.Dequeue();
      // Runs Update again so the next queued entry is examined in the same frame. This recurses
      // until the queue empties or its head is not ready.
      Update();
    }

    private void ExecuteAction(ActionProperties ap, bool manualControl, object eventContext)
    {
      Debug("Executing " + ap);
      manualControlEnabled = manualControl;

      // Must be computed before EndAction, which clears currentAction.
      bool replayAnimation = currentAction == ap;

      // Ends the old action first so its end effects fire and its bool is cleared before the new
      // action starts.
      if (inAction) EndAction();

      potentialAnimationHashes = ap.potentialMecanimLayers
        .Select(i => animator.GetLayerName(i))
        .Select(layerName => Animator.StringToHash(layerName + "." + ap.mecanimName))
        .ToArray();

      // With no hashes, WaitForAnimationBegin can never match. The action then stays in progress
      // until a break point or a manual end.
      if (potentialAnimationHashes.Length == 0) Logger.Warning("No potential layers found on ActionProperties!");

      currentActionStartTime = Time.time;

      if (ap.motion != null) ap.motion.BeginMotion();

      foreach (EffectSelector es in ap.startEffects) es.Trigger();

      if (replayAnimation)
      {
        // Uses the layer of the previous run and normalized time 0 to restart the state the
        // animator is already in. Setting the bool would not re-enter it.
        animator.Play(ap.mecanimName, currentAnimationLayer, 0);
        Debug("Replaying the same animation by resetting its time");
      }
      else animator.SetBool(ap.mecanimName, true);

      inAction = true;
      currentAction = ap;
      currentEventContext = eventContext;
      TriggerEvent(new ActionEvents.ActionBegun(gameObject, ap), eventContext);
    }

    private void Update()
    {
      // The queue is still advanced under manual control, so break points and Block-style
      // preemption keep working.
      if (inAction && !manualControlEnabled)
      {
        if (!actionAnimationUnderway) WaitForAnimationBegin();
        else WaitForAnimationEnd();
      }

      UpdateQueue();
    }

    private void WaitForAnimationBegin()
    {
      foreach (int layer in currentAction.potentialMecanimLayers)
      {
        int hash = animator.GetCurrentAnimatorStateInfo(layer).nameHash;
        // The first layer whose current state matches wins. Its bool is cleared so the state is
        // not re-entered after it exits.
        if (!actionAnimationUnderway && potentialAnimationHashes.Contains(hash))
        {
          actionAnimationUnderway = true;
          //we've already entered the animation (e.g. we're doing some replays)
          animator.SetBool(currentAction.mecanimName, false);
          currentAnimationLayer = layer;
        }
      }
    }

    private void WaitForAnimationEnd()
    {
      int hash = animator.GetCurrentAnimatorStateInfo(currentAnimationLayer).nameHash;
      // Leaving the action's state on the tracked layer ends the action. A transition to another
      // potential hash does not.
      if (!potentialAnimationHashes.Contains(hash)) EndAction();
    }

    /// <summary>
    /// If able, ends action manually. 
    /// If not, returns false and does nothing.
    /// </summary>
    public bool TryManualEnd()
    {
      if (!ReadyToManualEnd()) return false;
      EndAction();
      return true;
    }

    private void EndAction()
    {
      Debug("Ending action: " + currentAction);

      foreach (EffectSelector effect in currentAction.endEffects)
      {
        effect.Trigger();
      }

      animator.SetBool(currentAction.mecanimName, false);

      previousActionEndTime = Time.time;
      inAction = false;
      actionAnimationUnderway = false;

      // Passes null so the event falls back to currentEventContext. That context is cleared only
      // after the event has been sent.
      TriggerEvent(new ActionEvents.ActionEnded(gameObject, currentAction), null);

      currentEventContext = null;
      currentAction = null;
    }

    //#### END ANIMATION CONTROLS ####
    //#### START MID-LEVEL FUNCTIONS ####
    private bool ReadyToExecute(ActionProperties ap)
    {
      // A passing break point lets a new action interrupt the running one.
      if(EvaluateBreakPoints(ap))
        return true;
      if (inAction)
        return false;
      if (currentAction != null && Time.time - previousActionEndTime < currentAction.minTimeBetween)
        return false;
      return true;
    }

    private bool EvaluateBreakPoints(ActionProperties to)
    {
      if (!inAction)
        return false;
      // Break points are judged against the tracked layer's normalized time, for example 0.5 at
      // the midpoint of the clip.
      float normalizedTime = animator.GetCurrentAnimatorStateInfo(currentAnimationLayer).normalizedTime;
      foreach (BreakPoint bp in currentAction.transitionBreakPoints)
      {
        if (bp.CanTransitionTo(currentAction, to, normalizedTime))
        {
          Debug("Ready to execute " + to + " through breakpoint");
          return true;
        }
      }

      return false;
    }

    public bool ReadyToManualEnd()
    {
      if (!inAction) return false;
      if (!manualControlEnabled) return false;
      // Enforces a minimum run time. With minTimeBeforeEnd 0.4 and a start at t=10, the earliest
      // manual end is at t=10.4.
      if (Time.time - currentActionStartTime < currentAction.minTimeBeforeEnd) return false;
      return true;
    }

    /// <summary>
    /// Returns true iff the character is currently busy in an action
    /// </summary>
    public bool IsInAction()
    {
      return inAction;
    }

    /// <summary>
    /// Returns the action properties of the current running action
    /// </summary>
    public ActionProperties GetCurrentAction()
    {
      return currentAction;
    }

    /// <summary>
    /// Checks the motion of the current action
    /// </summary>
    public bool IsCurrentMotionAnimating()
    {
      return IsMotionAnimating(currentAction);
    }

    /// <summary>
    /// Static method for finding out if a character is doing an action that is taking up stopping power
    /// </summary>
    public static bool IsMotionAnimating(ActionProperties action)
    {
      return action != null && action.motion != null && action.motion.IsAnimating();
    }

    //#### END CONVENIENCE FUNCTIONS ####
    //#### START HELPERS ####
    private void Debug(string text)
    {
      if (debug)
        Logger.Info("(AE - " + name + ") " + text);
    }

    private void TriggerEvent<T>(T evt, object overrideContext) where T : GameEvent
    {
      // Always sent to this object. It is also sent to at most one context: the override if given,
      // otherwise the current one.
      EventManager.Trigger(evt, gameObject);

      if (overrideContext != null)
        EventManager.Trigger(evt, overrideContext);
      else if (currentEventContext != null)
        EventManager.Trigger(evt, currentEventContext);
    }
  }
}
