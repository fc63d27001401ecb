using System.Linq;

namespace TeltaLor.Extensions
{
    public static class Validation
    {
        /// <summary>
        /// Whether a card number passes the Luhn check digit test: from the right, every second
        /// digit is doubled (less 9 when over 9) and the sum of all digits must end in 0. A value
        /// that is empty or holds anything but digits fails.
        /// </summary>
        public static bool LuhnCheck(string number)
        {
            var digits = (number ?? string.Empty).ToCharArray();
            if (digits.Length < 2 || digits.Any(c => c < '0' || c > '9'))
                return false;

            var sum = 0;
            for (var i = 0; i < digits.Length; i++)
            {
                var digit = digits[digits.Length - 1 - i] - '0';
                if (i % 2 == 1)
                {
                    digit *= 2;
                    if (digit > 9) digit -= 9;
                }
                sum += digit;
            }
            return sum % 10 == 0;
        }
    }
}
