/*
 * Darkens or lightens a color by a factor while leaving its alpha unchanged.
 */
using System.Drawing;

namespace zalvitec
{
    public static class Utils
    {
        public static Color ChangeColorBrightness(Color color, float correctionFactor)
        {
            float red = color.R;
            float green = color.G;
            float blue = color.B;

            // A negative factor scales each channel toward 0: -0.25 turns 200 into 200 * 0.75 =
            // 150.
            if (correctionFactor < 0)
            {
                correctionFactor = 1 + correctionFactor;
                red *= correctionFactor;
                green *= correctionFactor;
                blue *= correctionFactor;
            }
            else
            {
                // A positive factor moves each channel that fraction of the way to 255: 0.5 turns
                // 100 into 155 * 0.5 + 100 = 177.5, cut to 177. Factors outside -1..1 push
                // channels outside 0..255, and FromArgb then throws.
                red = (255 - red) * correctionFactor + red;
                green = (255 - green) * correctionFactor + green;
                blue = (255 - blue) * correctionFactor + blue;
            }
             
            return Color.FromArgb(color.A, (int)red, (int)green, (int)blue);
        }
    }
}
