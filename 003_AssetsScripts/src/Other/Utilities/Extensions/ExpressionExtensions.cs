using RAIN.Core;
using RAIN.Representation;

namespace Assets.Scripts.Other.Utilities.Extensions
{
    public static class ExpressionExtensions
    {
        /// <summary>
        /// Evaluates a RAIN expression against the AI's working memory
        /// </summary>
        public static T GetValue<T>(this Expression expression, AI ai)
        {
            if (expression == null || !expression.IsValid)
            {
                return default(T);
            }

            return expression.Evaluate<T>(ai.DeltaTime, ai.WorkingMemory);
        }
    }
}
