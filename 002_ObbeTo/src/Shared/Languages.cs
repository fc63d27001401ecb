/*
 * Integer language ids whose values are not in declaration order.
 */
using System;

namespace ObbeTo.Shared
{
    public static class Languages
    {
        public const int English = 0;

        /// <summary>
        /// Use Chinese Malaysia
        /// </summary>
        [Obsolete("Use ChineseMalaysia instead")]
        public const int ChineseSimplified = 7;
        public const int ChineseTraditional = 8;

        /// <summary>
        /// The value is 81, not the next after 8, so code must not assume the ids are sequential.
        /// </summary>
        public const int ChineseMalaysia = 81;
        /// <summary>
        /// Spanish is declared last but holds 1, between English and the Chinese entries.
        /// </summary>
        public const int Spanish = 1;
    }
}
