// Stands in for netDxf's AciColor: an entity colour, kept as an AutoCAD colour index and,
// when made from red, green and blue, as a true colour as well.
using System;

namespace netDxf
{
    public class AciColor
    {
        // Indexes 1-9 of the AutoCAD colour index and their usual red, green and blue.
        private static readonly byte[,] standard =
        {
            { 255, 0, 0 }, { 255, 255, 0 }, { 0, 255, 0 }, { 0, 255, 255 }, { 0, 0, 255 },
            { 255, 0, 255 }, { 255, 255, 255 }, { 128, 128, 128 }, { 192, 192, 192 }
        };

        internal short Index { get; private set; }
        internal bool UseTrueColor { get; private set; }
        internal byte R { get; private set; }
        internal byte G { get; private set; }
        internal byte B { get; private set; }

        private AciColor(short index)
        {
            Index = index;
        }

        /// <summary>
        /// A true colour. Its index is the nearest of indexes 1-9; black takes 7, which AutoCAD
        /// shows black on a light background.
        /// </summary>
        public AciColor(byte r, byte g, byte b)
        {
            R = r;
            G = g;
            B = b;
            UseTrueColor = true;
            int best = 7;
            int bestDistance = int.MaxValue;
            if (r + g + b > 0)
            {
                for (int i = 0; i < 9; i++)
                {
                    int dr = r - standard[i, 0], dg = g - standard[i, 1], db = b - standard[i, 2];
                    int distance = dr * dr + dg * dg + db * db;
                    if (distance < bestDistance)
                    {
                        bestDistance = distance;
                        best = i + 1;
                    }
                }
            }
            Index = (short)best;
        }

        public static AciColor ByLayer
        {
            get { return new AciColor(256); }
        }

        /// <summary>The true colour as the single number DXF group 420 holds.</summary>
        internal int ToTrueColor()
        {
            return (R << 16) | (G << 8) | B;
        }
    }
}
