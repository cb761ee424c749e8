/*
 * Stores a script's name and guid; GetClass resolves the name with Type.GetType, which gives null
 * when no type matches.
 */
using System;

namespace Assets.Scripts.Serializable.Properties
{
    [Serializable]
    public class RuntimeMonoScript
    {
        public string guid;
        public string scriptName;

        public Type GetClass()
        {
            return Type.GetType(scriptName);
        }
    }
}
