/*
 * Exception raised when an option of the given class and data type can't be read; the message
 * gives both type names.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;

namespace Assets.Scripts.Other.Player
{
    public class OptionNotFoundException : Exception
    {
        public OptionNotFoundException(Type optionType, Type dataType)
            : base("Unable to find option: " + optionType.Name + " with data type: " + dataType.Name)
        { }
    }
}
