/*
 * Holds a single double of seconds so the span survives Unity serialization. Every factory funnels
 * into CreateFromTotalSeconds, and ToTimeSpan and ToTotalSeconds convert back out. TryParse tries
 * three readings in order: a plain invariant-culture number of seconds, then the unit notation,
 * then TimeSpan.TryParse. Whenever it returns false, result is left as Zero.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace HyperCasual
{
    /// <summary>
    /// A time span that Unity can serialize, kept as total seconds.
    /// </summary>
    [Serializable]
    public struct UnityTimeSpan
    {
        [SerializeField]
        private double seconds;

        public static readonly UnityTimeSpan Zero = new UnityTimeSpan();
        /// <summary>
        /// 365 days of 24 hours is 8760 hours, which is 31,536,000 seconds; leap days are not
        /// counted.
        /// </summary>
        public static readonly UnityTimeSpan OneYear = CreateFromTotalHours(365 * 24);

        /// <summary>
        /// Numbers with the units d, h, m, s, summed, e.g. "1d12h" or "30m"; a number without a
        /// unit is seconds. Also takes TimeSpan's own form, e.g. "01:30:00".
        /// </summary>
        private static readonly Regex Notation = new Regex(@"^(?:(-?\d+(?:\.\d+)?)\s*([dhms])\s*)+$");

        /// <summary>
        /// Total seconds.
        /// </summary>
        public double Value
        {
            get { return seconds; }
        }

        public static UnityTimeSpan CreateFromTotalSeconds(double totalSeconds)
        {
            return new UnityTimeSpan { seconds = totalSeconds };
        }

        public static UnityTimeSpan CreateFromTotalHours(double totalHours)
        {
            return CreateFromTotalSeconds(totalHours * 3600);
        }

        public static bool TryParse(string text, out UnityTimeSpan result)
        {
            result = Zero;
            if (text == null)
            {
                return false;
            }
            double number;
            // Runs first, so "90" or "-1.5e3" is read as seconds. Invariant culture keeps "." as
            // the decimal point on every device.
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                result = CreateFromTotalSeconds(number);
                return true;
            }
            // The text is trimmed because the pattern is anchored at both ends. The repeated group
            // keeps every number and unit in Captures, paired by index. For example, "1d 12h"
            // gives 86400 + 43200 = 129600 seconds.
            var match = Notation.Match(text.Trim());
            if (match.Success)
            {
                double total = 0;
                for (int i = 0; i < match.Groups[1].Captures.Count; i++)
                {
                    number = double.Parse(match.Groups[1].Captures[i].Value, CultureInfo.InvariantCulture);
                    switch (match.Groups[2].Captures[i].Value)
                    {
                        case "d": number *= 86400; break;
                        case "h": number *= 3600; break;
                        // There is no case for "s", so seconds are added unchanged. A unit may
                        // repeat, so "1m1m" gives 120.
                        case "m": number *= 60; break;
                    }
                    total += number;
                }
                result = CreateFromTotalSeconds(total);
                return true;
            }
            TimeSpan span;
            // Reached only by text that is neither a number nor unit notation, such as "01:30:00",
            // which gives 5400 seconds.
            if (TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out span))
            {
                result = CreateFromTotalSeconds(span.TotalSeconds);
                return true;
            }
            return false;
        }

        public TimeSpan ToTimeSpan()
        {
            return TimeSpan.FromSeconds(seconds);
        }

        public float ToTotalSeconds()
        {
            // A float keeps about seven significant digits, so long spans lose sub-second detail.
            return (float)seconds;
        }
    }
}
