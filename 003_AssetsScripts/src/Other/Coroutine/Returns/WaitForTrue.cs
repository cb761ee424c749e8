/*
 * A CustomReturn whose IsDone calls the stored delegate on every poll. Nothing is cached, so the
 * result can go back to false.
 */
using System;

namespace Assets.Scripts.Other.Coroutine.Returns
{
    /// <summary>
    /// Waits until the condition returns true
    /// </summary>
    public class WaitForTrue : CustomReturn
    {
        private readonly Func<bool> condition;

        public WaitForTrue(Func<bool> condition)
        {
            this.condition = condition;
        }

        public override bool IsDone()
        {
            return condition();
        }
    }
}
