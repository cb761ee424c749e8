namespace Assets.Scripts.Other.Coroutine.Returns
{
    /// <summary>
    /// A value a custom coroutine (see StartCustomCoroutine) may yield: the coroutine waits until IsDone
    /// </summary>
    public abstract class CustomReturn
    {
        /// <summary>
        /// Checked once per frame
        /// </summary>
        public abstract bool IsDone();
    }
}
