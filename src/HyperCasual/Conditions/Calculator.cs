/*
 * Evaluates an integer comparison chosen by CompareOperation and gives each operation a two-letter
 * code. Both methods switch over all six values and throw ArgumentOutOfRangeException for any
 * other int cast to the enum.
 */
using System;

namespace HyperCasual
{
    public static class Calculator
    {
        /// <summary>
        /// Stored as an int in assets.
        /// </summary>
        public enum CompareOperation
        {
            /// <summary>
            /// Declaration order fixes the stored ints, from Equal as 0 to LessThanOrEqualTo as 5,
            /// so reordering changes what existing assets mean.
            /// </summary>
            Equal,
            NotEqual,
            GreaterThan,
            GreaterThanOrEqualTo,
            LessThan,
            LessThanOrEqualTo,
        }

        /// <summary>
        /// left op right, e.g. Calculate(10, GreaterThanOrEqualTo, 3) is true.
        /// </summary>
        public static bool Calculate(int left, CompareOperation operation, int right)
        {
            switch (operation)
            {
                case CompareOperation.Equal: return left == right;
                case CompareOperation.NotEqual: return left != right;
                case CompareOperation.GreaterThan: return left > right;
                case CompareOperation.GreaterThanOrEqualTo: return left >= right;
                case CompareOperation.LessThan: return left < right;
                case CompareOperation.LessThanOrEqualTo: return left <= right;
            }
            // Reached only for a value outside the six, such as (CompareOperation)6 read from an
            // asset.
            throw new ArgumentOutOfRangeException("operation");
        }

        public static string ToShortString(CompareOperation operation)
        {
            switch (operation)
            {
                // For example, GreaterThanOrEqualTo gives "ge" and NotEqual gives "ne".
                case CompareOperation.Equal: return "eq";
                case CompareOperation.NotEqual: return "ne";
                case CompareOperation.GreaterThan: return "gt";
                case CompareOperation.GreaterThanOrEqualTo: return "ge";
                case CompareOperation.LessThan: return "lt";
                case CompareOperation.LessThanOrEqualTo: return "le";
            }
            throw new ArgumentOutOfRangeException("operation");
        }
    }
}
