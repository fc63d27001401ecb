/*
 * Integer language IDs; ChineseMalaysia is 81, built as 8 * 10 + 1, and the obsolete
 * ChineseSimplified points callers to it.
 */
using System;

namespace Mobile.Core
{
    public static class Languages
    {
        public const int English = 0;
        public const int Spanish = 1;

        [Obsolete("Use ChineseMalaysia instead")]
        public const int ChineseSimplified = 7;

        public const int ChineseTraditional = 8;
        public const int ChineseMalaysia = 8 * 10 + 1;
    }
}
