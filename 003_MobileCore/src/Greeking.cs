using System;

namespace Mobile.Core
{
    /// <summary>
    /// Sample names for laying out pages before real data is there.
    /// </summary>
    public static class Greeking
    {
        private static readonly string[] FirstNames = { "Ana", "Ben", "Chloe", "David", "Elena", "Farid", "Grace", "Hugo" };
        private static readonly string[] LastNames = { "Alvarez", "Brown", "Chen", "Dubois", "Evans", "Fischer", "Garcia", "Hughes" };
        private static readonly Random Random = new Random();

        public static string FullName
        {
            get { return FirstNames[Random.Next(FirstNames.Length)] + " " + LastNames[Random.Next(LastNames.Length)]; }
        }
    }
}
