using System;

namespace pelnovel
{
    /// <summary>
    /// Tolerant comparison of numbers: values closer than the tolerance count as equal.
    /// </summary>
    public static class Compare
    {
        private const double Tolerance = 0.001;

        /// <summary>Equal within the tolerance.</summary>
        public static bool EQ(double a, double b)
        {
            return Math.Abs(a - b) < Tolerance;
        }

        /// <summary>Not equal within the tolerance.</summary>
        public static bool NE(double a, double b)
        {
            return !EQ(a, b);
        }

        /// <summary>Less by more than the tolerance.</summary>
        public static bool LT(double a, double b)
        {
            return a < b && !EQ(a, b);
        }

        /// <summary>Less, or equal within the tolerance.</summary>
        public static bool LE(double a, double b)
        {
            return a < b || EQ(a, b);
        }

        /// <summary>Greater by more than the tolerance.</summary>
        public static bool GT(double a, double b)
        {
            return a > b && !EQ(a, b);
        }

        /// <summary>Greater, or equal within the tolerance.</summary>
        public static bool GE(double a, double b)
        {
            return a > b || EQ(a, b);
        }

        /// <summary>Zero within the tolerance.</summary>
        public static bool ZR(double a)
        {
            return EQ(a, 0.0);
        }
    }
}
