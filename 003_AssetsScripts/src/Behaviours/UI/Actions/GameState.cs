/*
 * A two-value enum naming pause and resume.
 */
namespace Assets.Scripts.Behaviours.UI.Actions
{
    public enum GameState
    {
        PAUSE, RESUME
    }
}
