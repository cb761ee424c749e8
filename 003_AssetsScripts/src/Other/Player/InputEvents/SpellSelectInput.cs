/*
 * Event asking for a spell set to be selected, with flags for whether reselecting the current set
 * is allowed and whether the switch sound plays.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using Assets.Scripts.Other.Application.Event;

namespace Assets.Scripts.Other.Player.InputEvents
{
    public class SpellSelectInput : GameEvent
    {
        public SpellSelectInput(int set, bool allowSelectCurrent, bool playSwitchAudio)
        {
            Set = set;
            AllowSelectCurrent = allowSelectCurrent;
            PlaySwitchAudio = playSwitchAudio;
        }

        public int Set { get; private set; }

        public bool AllowSelectCurrent { get; private set; }

        public bool PlaySwitchAudio { get; private set; }
    }
}
