using System;

namespace UKiסkk
{
    /// <summary>
    /// Draws a line above a field in the Inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class HorizontalLineAttribute : Attribute
    {
        public int Thickness;
        public float Padding;
    }
}
