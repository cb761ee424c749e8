/*
 * Update turns direction toward the point given to SetTargetDirection at turnSpeed, and fades a
 * weight toward 1, or toward 0 while any disable is pushed. LateUpdate, which runs after
 * animation, turns the head bone along direction. The turn is limited to maxAngle from the body's
 * forward and blended with the animated pose by the weight.
 */
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Effects
{
  [MonoDoc("Turns the head towards a look direction. Disabling (a stack) fades the head back to its animation")]
  public class LookManager : MonoBehaviour
  {
    [Tooltip("The head bone, turned to look along the direction")]
    public Transform headPosition;

    [Tooltip("The head will not turn further than this from the body's forward")]
    public float maxAngle = 70f;
    [Tooltip("Degrees per second the direction turns towards a target direction")]
    public float turnSpeed = 180f;
    [Tooltip("Speed the look weight fades in and out")]
    public float weightSpeed = 3f;

    /// <summary>
    /// World-space direction to look along
    /// </summary>
    public Vector3 direction;

    private Vector3 targetPoint;
    private bool hasTarget;
    /// <summary>
    /// Each PushDisableStack needs a matching PopDisableStack before the look can fade back in.
    /// </summary>
    private int disableCount;
    private float weight;

    /// <summary>
    /// Turns the look direction over time towards the world position its caller (LookAtTarget) passes
    /// </summary>
    public void SetTargetDirection(Vector3 lookAt)
    {
      targetPoint = lookAt;
      hasTarget = true;
    }

    public void PushDisableStack()
    {
      disableCount++;
    }

    public void PopDisableStack()
    {
      // Extra pops are ignored, so the count never goes below zero.
      if (disableCount > 0)
        disableCount--;
    }

    private void Update()
    {
      var targetDirection = targetPoint - (headPosition != null ? headPosition.position : transform.position);
      if (hasTarget && targetDirection.sqrMagnitude > 0f)
      {
        // A zero direction (at start) turns from the body's forward.
        var from = direction.sqrMagnitude > 0f ? direction.normalized : transform.forward;
        var angle = Vector3.Angle(from, targetDirection);
        // Fraction of the remaining angle to cover this frame: 180°/s * 0.02s over 90° gives 0.04.
        // The fraction is clamped to 1, so the turn never passes the target.
        var step = angle > 0f ? Mathf.Clamp01(turnSpeed * Time.deltaTime / angle) : 1f;
        direction = Vector3.Slerp(from, targetDirection.normalized, step);
      }

      weight = Mathf.MoveTowards(weight, disableCount > 0 ? 0f : 1f, weightSpeed * Time.deltaTime);
    }

    private void LateUpdate()
    {
      if (headPosition == null || direction.sqrMagnitude == 0f || weight <= 0f)
        return;

      var forward = transform.forward;
      var look = direction.normalized;
      var angle = Vector3.Angle(forward, look);
      // Pulls the look back onto the limit: 100° with maxAngle 70 slerps 0.7 of the way.
      if (angle > maxAngle)
        look = Vector3.Slerp(forward, look, maxAngle / angle);

      var turn = Quaternion.FromToRotation(headPosition.forward, look);
      // At weight 1 the head looks fully along look; at weight 0 it keeps its animated rotation.
      headPosition.rotation = Quaternion.Slerp(headPosition.rotation, turn * headPosition.rotation, weight);
    }
  }
}
