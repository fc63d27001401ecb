using System;
using System.Reflection;

namespace ObbeTo.Shared
{
    /// <summary>
    /// The constructor is internal, so only this assembly can apply the attribute.
    /// </summary>
    public class IsNewAttribute : System.Attribute
    {
        internal IsNewAttribute(bool IsNew = true)
        {
            this.IsNew = IsNew;
        }
        public bool IsNew { get; private set; }
    }

    public static class PaymentMethodTypes
    {
        public static bool IsNew(this PaymentMethodType type)
        {
            // Reads the attribute from the PaymentMethodType type itself, not from the individual
            // enum value, so every value returns the same result.
            var attribute = System.Reflection.CustomAttributeExtensions.GetCustomAttribute(typeof(PaymentMethodType).GetTypeInfo(), typeof(IsNewAttribute), true) as IsNewAttribute;
            return attribute != null && attribute.IsNew;
        }
    }
}
