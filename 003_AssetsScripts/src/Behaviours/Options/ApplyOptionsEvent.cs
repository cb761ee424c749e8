using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Options;

namespace Assets.Scripts.Behaviours.Options
{
    /// <summary>
    /// Triggered when an option has been written to the save file; listeners read it again through PlayerSave
    /// </summary>
    public class ApplyOptionsEvent : GameEvent
    {
        public ApplyOptionsEvent(OptionType optionType)
        {
            OptionType = optionType;
        }

        public OptionType OptionType { get; private set; }
    }
}
