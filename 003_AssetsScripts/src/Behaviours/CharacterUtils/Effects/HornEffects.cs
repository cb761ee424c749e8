/*
 * Has no members; Magic passes its reference on to every spell it builds.
 */
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Effects
{
  [MonoDoc("The unicorn horn glow shown when casting or using objects")]
  public class HornEffects : MonoBehaviour
  {
  }
}
