/*
 * Groups three small spline setting enums, for orientation, end point handling and wrapping, plus
 * a parameterless void callback delegate.
 */
using UnityEngine;

namespace Assets.Scripts.Behaviours.Utilities.Spline 
{
    
    public enum eOrientationMode { NODE, TANGENT }
    public enum eEndPointsMode { AUTO, AUTOCLOSED, EXPLICIT }
    public enum eWrapMode { ONCE, LOOP }
    public delegate void OnEndCallback();
}
