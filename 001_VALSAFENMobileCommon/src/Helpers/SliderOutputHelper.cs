using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace VALSAFEN.Mobile.Common.Helpers
{
    /// <summary>
    /// Ranges and texts of the rest and noise sliders of the man-down settings.
    /// </summary>
    public static class SliderOutputHelper
    {
        public static double RestMax => 10;
        public static double RestMin => 1;

        /// <summary>
        /// One text per step of the rest slider, from RestMin to RestMax.
        /// </summary>
        public static IEnumerable<string> RestValueList => steps(RestMin, RestMax);

        /// <summary>
        /// One text per step of the noise slider (1 to 10).
        /// </summary>
        public static IEnumerable<string> NoiseValueList => steps(1, 10);

        /// <summary>
        /// The text of the step the value falls on, with the list spread over min..max; the value
        /// itself when there are no texts.
        /// </summary>
        public static string SliderOutputText(List<string> outputs, double max, double min, double value)
        {
            if (outputs == null || outputs.Count == 0 || max <= min)
                return value.ToString(CultureInfo.CurrentCulture);
            var index = (int)Math.Round((value - min) / (max - min) * (outputs.Count - 1));
            return outputs[Math.Max(0, Math.Min(outputs.Count - 1, index))];
        }

        private static IEnumerable<string> steps(double min, double max)
        {
            return Enumerable.Range((int)min, (int)(max - min) + 1).Select(i => i.ToString(CultureInfo.CurrentCulture));
        }
    }
}
