/*
 * A serializable mode that chooses between ratio and pixel units.
 */
using System;

namespace Assets.Scripts.Other.UI
{
    [Serializable]
    public enum Mode { RATIO, PIXEL }
}
