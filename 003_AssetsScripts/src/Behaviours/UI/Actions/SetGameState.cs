/*
 * Button action that pauses the game, passing pauseTimeScale to Pause.PauseGame, or resumes it,
 * depending on the selected state.
 */
namespace Assets.Scripts.Behaviours.UI.Actions
{
    using System;
    using Assets.Scripts.Behaviours.PauseGUI;
    using Assets.Scripts.Other.Attributes;
    using Assets.Scripts.Other.SelectorSystem;

    [NearObsolete("System will be replaced by uGUI")]
    public class SetGameState : ButtonAction
    {
        [Selector] public GameState state;

        [EndOfGroup, ShowOnSelection(0)] public float pauseTimeScale = 1e-10f;

        public override void Preform()
        {
            switch (this.state)
            {
                case GameState.PAUSE: Pause.PauseGame(this.pauseTimeScale); break;
                case GameState.RESUME: Pause.ResumeGame(); break;
                // Any GameState other than PAUSE or RESUME throws when the button fires.
                default: throw new ArgumentOutOfRangeException();
            }
        }
    }
}
