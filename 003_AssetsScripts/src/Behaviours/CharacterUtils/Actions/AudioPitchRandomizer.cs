/*
 * Gives an action sound slight variety. On Start it caches the AudioSource and listens for
 * ActionBegun events raised on this same GameObject. Each such event sets the pitch to a random
 * value within the slider's range.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Serializable.Properties;
using UnityEngine;
using ActionEvents = Assets.Scripts.Other.CharacterUtils.ActionExecutorOther.Events;

namespace Assets.Scripts.Behaviours.CharacterUtils.Actions
{
  [RequireComponent(typeof(AudioSource))]
  [MonoDoc("Randomizes the pitch of an audio source every time an action is executed")]
  public class AudioPitchRandomizer : MonoBehaviour, EventListener<ActionEvents.ActionBegun>
  {
    private AudioSource audioSource;
    public MinMaxSlider audioPitchRange = new MinMaxSlider(.95f, 1.05f, 0, 2.0f);

    private void Start()
    {
      audioSource = GetComponent<AudioSource>();
      EventManager.RegisterListener<ActionEvents.ActionBegun>(this, gameObject);
    }

    #region Implementation of EventListener<ActionBegun>

    public void HandleEvent(ActionEvents.ActionBegun evt)
    {
      // Float Random.Range includes both ends, so with the default slider the pitch lands between
      // 0.95 and 1.05.
      audioSource.pitch = Random.Range(audioPitchRange.minValue, audioPitchRange.maxValue);
    }

    #endregion
  }
}
