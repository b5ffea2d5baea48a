/*
 * Fits a least-squares line to paired samples and reports the slope, intercept and the slope's
 * standard error. From these, LinearRegressionStatistics counts a trend as up or down only when
 * the whole confidence band around the slope lies on one side of zero.
 */
using System;
using System.Linq;
using TorroTec.TorroTec_Resources;

namespace TorroTec
{
    /// <summary>
    /// Object to capture statistics.
    /// </summary>
    public class Statistics
    {
        /// <summary>
        /// Calculates the linear regression of two x and y values.
        /// </summary>
        /// <param name="xValues">
        /// The x values to calculate the linear regression for.
        /// </param>
        /// <param name="yValues">
        /// The y values to calculate the linear regression for.
        /// </param>
        /// <returns>
        /// A <see cref="LinearRegressionStatistics" /> object that captures
        /// several important statistics about linear regression, such as slope,
        /// intercept, and standard error of regression slope.
        /// </returns>
        public static LinearRegressionStatistics LinearRegression(double[] xValues, double[] yValues)
        {
            // Both arrays must have the same nonzero length, otherwise ArgumentException is
            // thrown.
            if (xValues.Length != yValues.Length || xValues.Length == 0)
            {
                throw new ArgumentException(Resources.InvalidDataValues);
            }

            var n = (double)xValues.Length;
            var sx = xValues.Sum();
            var sy = yValues.Sum();
            var sx2 = xValues.Select(xVal => Math.Pow(xVal, 2)).Sum();

            // Calculate  xy
            var xy = 0d;

            // The sums of x, y, x squared and x times y feed the closed-form slope and intercept.
            // For x = 1, 2, 3 and y = 2, 4, 6: n 3, sx 6, sy 12, sx2 14, xy 28, slope (84 - 72) /
            // (42 - 36) = 2, intercept (12 - 12) / 3 = 0. If every x is equal, the slope
            // denominator is 0 and double division gives NaN or infinity instead of throwing.
            for (int i = 0, l = xValues.Length - 1; i <= l; i++)
            {
                xy = xy + (xValues[i] * yValues[i]);
            }

            // Calculate m
            var lrs = new LinearRegressionStatistics()
            {
                Slope = ((n * xy) - (sx * sy)) / ((n * sx2) - Math.Pow(sx, 2))
            };

            // Calculate b
            lrs.Intercept = (sy - lrs.Slope * sx) / n;

            // s1 is the sum of squared residuals from the fitted line, which is 0 in the example
            // above.
            var s1 = 0d;
            for (int i = 0, l = yValues.Length - 1; i <= l; i++)
            {
                var yEquals = lrs.Intercept + (lrs.Slope * xValues[i]);
                s1 += Math.Pow(yValues[i] - yEquals, 2);
            }

            var xMean = xValues.Sum() / n;
            // s2 is the spread of x about its mean, 2 in the example.
            var s2 = 0d;
            for (int i = 0, l = xValues.Length - 1; i <= l; i++)
            {
                s2 += Math.Pow(xValues[i] - xMean, 2);
            }

            // The residual variance divides by n - 2, so with fewer than three points the standard
            // error stays 0. TrendingUp and TrendingDown then reduce to the sign of the slope.
            if (n > 2)
            {
                lrs.StandardErrorOfRegressionSlope = Math.Sqrt(s1 / (n - 2)) / Math.Sqrt(s2);
            }

            return lrs;
        }

        /// <summary>
        /// A data structure that captures important statistics about
        /// a linear regression calculation.
        /// </summary>
        public class LinearRegressionStatistics
        {
            // The value for 95% confidence, a two-standard deviation from the mean.
            private const double TwoStdDev = 1.9599639845400543;

            /// <summary>
            /// The y-intercept of the line: b.
            /// </summary>
            public double Intercept { get; set; }

            /// <summary>
            /// The slope of the line: m.
            /// </summary>
            public double Slope { get; set; }

            /// <summary>
            /// The standard error of the regression slope.
            /// </summary>
            public double StandardErrorOfRegressionSlope { get; set; }

            /// <summary>
            /// Calculates whether the linear regression is tending up.
            /// </summary>
            public bool TrendingUp => SlopeMinimum > 0;

            /// <summary>
            /// Calculates whether the linear regression is tending down.
            /// </summary>
            public bool TrendingDown => SlopeMaximum < 0;

            /// <summary>
            /// The slope minimum value at a 95% confidence level.
            /// </summary>
            private double SlopeMinimum => Slope - (TwoStdDev * StandardErrorOfRegressionSlope);

            /// <summary>
            /// The slope maximum value at a 95% confidence level.
            /// </summary>
            private double SlopeMaximum => Slope + (TwoStdDev * StandardErrorOfRegressionSlope);
        }
    }
}
