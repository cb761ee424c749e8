/*
 * Drives footstep-style audio from movement. Each frame it turns the predicted flat speed into a
 * ratio against maxExpectedSpeed, or zero while midair or before predictions are ready. It then
 * eases the player's volume toward that ratio, disables the player below minSpeed and shortens the
 * clip interval as speed rises.
 */
using Assets.Scripts.Behaviours.CharacterUtils.Helpers;
using Assets.Scripts.Behaviours.GameAudio;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Effects
{
  [MonoDoc("Mutes audio when midair, adjusts audio to speed.")]
  public class AdjustAudioToMovement : MonoBehaviour
  {
    public float volumeMultiplier;
    public float volumeLerp;
    [Tooltip("Speed the character will be moving under normal circumstances (usually walking)")]
    public float maxExpectedSpeed;
    [Tooltip("Time between steps when moving at the expected speed")]
    public float periodMultiplier = .12f;
    [Tooltip("Minimum speed to keep the audioPlayer enabled")]
    public float minSpeed = .1f;

    public RandomAudioClipPlayer player;
    [Tooltip("Utility that is used to read current speed")]
    public MotionPredictor motion;

    private MidairTester midairTester;
    private RayMidairTester rayMidairTester;

    private float currentVolume;

    private void Start()
    {
      midairTester = GetComponent<MidairTester>();
      rayMidairTester = GetComponent<RayMidairTester>();
      // At least one midair tester is required; IsMidair prefers the ray-based one when both
      // exist.
      if(midairTester == null && rayMidairTester == null)
        Logger.Error("Either MidairTester or RayMidairTester must be on this gameobject: " + name);
    }

    private void Update()
    {
      float desiredVolume;

      if (IsMidair() || !motion.PredictionsReady) desiredVolume = 0;
      else desiredVolume = motion.AverageFlatMovePerSecond.magnitude / maxExpectedSpeed;

      player.enable = desiredVolume > minSpeed;

      currentVolume = Mathf.MoveTowards(currentVolume, desiredVolume * volumeMultiplier, volumeLerp * Time.deltaTime);

      player.settings.Volume = currentVolume;

      // Example with periodMultiplier 0.12: ratio 2 gives 0.06 seconds, and ratio 0.5 gives 0.24,
      // which is capped to 0.12. A ratio of 0 divides to infinity, which the cap also turns into
      // 0.12.
      float period = periodMultiplier * 1 / desiredVolume;
      period = Mathf.Min(period, periodMultiplier);
      player.afterSecondsInterval = period;
    }

    private bool IsMidair()
    {
      if (rayMidairTester != null) return rayMidairTester.IsMidair;
      return midairTester.IsMidair;
    }
  }
}
