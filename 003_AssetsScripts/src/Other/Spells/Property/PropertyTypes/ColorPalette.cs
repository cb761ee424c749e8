/*
 * Holds a spell's primary and secondary color and merges palettes by mixing the colors in Lab
 * space. Merge gathers this palette's colors first and then each other palette's. MixColor
 * converts each color from Unity form to RGB 255, then XYZ, then Lab, mixes them with
 * ColorLab100.Mix, and converts the result back the same way. The result is a new ColorPalette
 * with the mixed pair.
 */
namespace Assets.Scripts.Other.Spells.Property.PropertyTypes {
    using Assets.Scripts.Other.Colors;
    using Assets.Scripts.Other.Spells.Definition;
    using System.Collections.Generic;
    using UnityEngine;

    [PropertyDataSelect(typeof(ColorPaletteData))]
    public class ColorPalette : PropertyType
    {
        public ColorPalette(PropertyData allData) : base(allData)
        {
            Primary = allData.colorData.primary;
            Secondary = allData.colorData.secondary;
        }

        public Color Primary
        {
            get; private set;
        }

        public Color Secondary
        {
            get; private set;
        }

        public override PropertyType Merge(List<PropertyType> properties)
        {
            int i = 1;
            // Sized Count + 1 so slot 0 holds this palette; with two other palettes the arrays
            // have 3 entries.
            Color[] primaryColors = new Color[properties.Count + 1];
            Color[] secondaryColors = new Color[properties.Count + 1];
            primaryColors[0] = Primary;
            secondaryColors[0] = Secondary;

            // The foreach casts each element, so a non-ColorPalette entry throws
            // InvalidCastException.
            foreach (ColorPalette pt in properties)
            {
                primaryColors[i] = pt.Primary;
                secondaryColors[i] = pt.Secondary;
                i++;
            }

            Color mixedPrimary = MixColor(primaryColors);
            Color mixedSecondary = MixColor(secondaryColors);

            PropertyData newPropertyData = new PropertyData
            {
                propertyName = PropertyName,
                colorData = new ColorPaletteData
                {
                    primary = mixedPrimary,
                    secondary = mixedSecondary
                }
            };

            return new ColorPalette(newPropertyData);
        }

        /// <summary>
        /// A palette holds no scene objects or sources, so there is nothing to release.
        /// </summary>
        public override void Destroy()
        {
            
        }

        private Color MixColor(Color[] colors)
        {
            ColorLab100[] lab = new ColorLab100[colors.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                // Converting to Lab before mixing lets ColorLab100.Mix work in that space rather
                // than averaging raw RGB.
                lab[i] = ColorTools.UnityToColorRGB255(colors[i]).ToXYZ100().ToLab100();
            }

            ColorLab100 mixedLab = ColorLab100.Mix(lab);
            return mixedLab.ToXYZ100().ToRGB255().ToUnityColor();
        }
    }

    [System.Serializable]
    public class ColorPaletteData
    {
        /// <summary>
        /// White is used when the data is not set in the inspector.
        /// </summary>
        public Color primary = Color.white;
        public Color secondary = Color.white;
    }
}
