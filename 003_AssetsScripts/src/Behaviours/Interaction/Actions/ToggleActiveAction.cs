namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    /// <summary>
    /// Toggles the state of the GameObject
    /// </summary>
    public class ToggleActiveAction : InteractionEvent
    {
        public void Trigger()
        {
            // With cancelWhenDisabled on, the trigger is cancelled once this object is inactive,
            // so it cannot switch itself back on.
            InvokeEvent(() => gameObject.SetActive(!gameObject.activeSelf));
        }
    }
}
