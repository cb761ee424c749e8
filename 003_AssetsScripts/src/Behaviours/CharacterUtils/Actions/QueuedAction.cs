/*
 * Holds the arguments of one queued action request plus the Time.time at which it was queued,
 * unchanged after construction; the executor compares TimeOfEnqueue against Timeout to drop stale
 * requests.
 */
using Assets.Scripts.Serializable.CharacterUtils;

namespace Assets.Scripts.Behaviours.CharacterUtils.Actions
{
  internal class QueuedAction
  {
    public QueuedAction(ActionProperties properties, bool manualControl, float timeout, float timeOfEnqueue, object eventContext)
    {
      Properties = properties;
      ManualControl = manualControl;
      Timeout = timeout;
      TimeOfEnqueue = timeOfEnqueue;
      EventContext = eventContext;
    }

    public ActionProperties Properties { get; private set; }
    public bool ManualControl { get; private set; }
    public float Timeout { get; private set; }
    public float TimeOfEnqueue { get; private set; }
    public object EventContext { get; private set; }
  }
}
