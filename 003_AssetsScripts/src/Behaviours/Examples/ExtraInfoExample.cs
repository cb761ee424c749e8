/*
 * An empty behaviour that carries only a MonoDoc description.
 */
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Examples
{
    [MonoDoc("This is some documentation")]
    public class ExtraInfoExample : MonoBehaviour
    {
    }
}
