/*
 * Static argument checks that return quietly on success and throw on failure; they keep no state,
 * so calls can come in any order.
 */
using System;

namespace SybeVia.Aspects.CodeContracts
{
    /// <summary>
    /// Argument checks that throw an ArgumentException naming the argument when they fail.
    /// </summary>
    public static class Guard
    {
        public static void AssertNotNullOrEmpty(string value, string argumentName)
        {
            // Only null and "" fail here; whitespace such as " " passes.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("Value cannot be null or empty.", argumentName);
            }
        }

        public static void AssertCondition(bool condition, string argumentName, object value)
        {
            if (!condition)
            {
                // This type derives from ArgumentException and also carries the rejected value, so
                // a catch of ArgumentException handles both checks.
                throw new ArgumentOutOfRangeException(argumentName, value, "Value does not meet the required condition.");
            }
        }
    }
}
