/*
 * Wraps a System.Drawing.Color with the arithmetic shading needs: scaling by a number, per-channel
 * products of two colors and sums. Each returns a new instance with every channel clamped to
 * 0..255, so FromArgb never receives an out-of-range value.
 */
using System;
using System.Drawing;

namespace Smithy {
    public class MyColor
    {
        private System.Drawing.Color color;

        public MyColor(System.Drawing.Color c) {
            this.color = c;
        }

        public override string ToString()
        {
            return "[" + this.color.R + "," + this.color.G + "," + this.color.B + "]";
        }

        public MyColor(int r, int g, int b) {
            this.color = System.Drawing.Color.FromArgb(r,g,b);
        }

        public void setColor(System.Drawing.Color c) {
            this.color = c;
        }

        /// <summary>
        /// Euclidean length of the RGB triple, from 0 for black to about 441.7 for white (255 times
        /// the square root of 3).
        /// </summary>
        public double magnitude()
        {
            double magnitude = Math.Sqrt(this.color.R * this.color.R + this.color.G * this.color.G + this.color.B * this.color.B);
            return magnitude;
        }

        /// <summary>
        /// Each scaled channel is truncated toward zero, then clamped; for (200,100,50) and d = 1.5
        /// the result is (255,150,75), and a negative d gives black.
        /// </summary>
        public MyColor multiply(double d)
        {
            int newR = (int)(d * this.color.R);
            int newG = (int)(d * this.color.G);
            int newB = (int)(d * this.color.B);
            if (newR > 255) { newR = 255; }
            if (newR < 0) { newR = 0; }
            if (newG > 255) { newG = 255; }
            if (newG < 0) { newG = 0; }
            if (newB > 255) { newB = 255; }
            if (newB < 0) { newB = 0; }
            MyColor m = new MyColor(System.Drawing.Color.FromArgb(newR, newG, newB));
            return m;
        }

        /// <summary>
        /// Channels act as fractions of 255, so white leaves the other color unchanged, and 128
        /// with 128 gives 64 (16384 / 255 = 64.25, truncated).
        /// </summary>
        public MyColor multiply(MyColor c) {
            int newR = (int)((c.color.R * this.color.R) / 255.0);
            int newG = (int)((c.color.G * this.color.G) / 255.0);
            int newB = (int)((c.color.B * this.color.B) / 255.0);
            if (newR > 255) { newR = 255; }
            if (newR < 0) { newR = 0; }
            if (newG > 255) { newG = 255; }
            if (newG < 0) { newG = 0; }
            if (newB > 255) { newB = 255; }
            if (newB < 0) { newB = 0; }
            MyColor m = new MyColor(System.Drawing.Color.FromArgb(newR, newG, newB));
            return m;
        }

        /// <summary>
        /// Saturating sum: 200 plus 100 in a channel yields 255 rather than wrapping.
        /// </summary>
        public MyColor add(MyColor c)
        {
            int newR = c.color.R + this.color.R;
            int newG = c.color.G + this.color.G;
            int newB = c.color.B + this.color.B;
            if (newR > 255) { newR = 255; }
            if (newR < 0) { newR = 0; }
            if (newG > 255) { newG = 255; }
            if (newG < 0) { newG = 0; }
            if (newB > 255) { newB = 255; }
            if (newB < 0) { newB = 0; }
            MyColor m = new MyColor(System.Drawing.Color.FromArgb(newR, newG, newB));
            return m;
        }

        public Color getColor() {
            return this.color;
        }
    }
}
