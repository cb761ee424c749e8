using System;

namespace Assets.Scripts.Other.Attributes
{
    /// <summary>
    /// Used to declare the standard/ expected actions of a game event. Prevents them from showing up in the 'missing callback' list
    /// </summary>
    public class DefaultEventActionAttribute : Attribute
    {
    }
}
