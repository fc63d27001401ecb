/*
 * Lists payment method choices and tags three of them with IsNewAttribute. The IsNew extension
 * finds the enum member's declared field by the member's name, reads that attribute by reflection
 * and returns its flag, so untagged members give false.
 */
using System;
using System.Reflection;

namespace ObbeTo.Shared
{
    public enum PaymentMethodType
    {
        PrimaryCreditCard,
        SecondaryCreditCard,

        [IsNew(true)]
        NewCreditCard,

        PrimaryBankAccount,

        [IsNew(true)]
        NewBankAccount,

        PrimaryWallet,
        SecondaryWallet,

        [IsNew(true)]
        NewWallet
    }

    public class IsNewAttribute : System.Attribute
    {
        /// <summary>
        /// Internal, so the attribute can be applied only within this assembly.
        /// </summary>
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
            // Reads the attribute from the field of this enum value.
            var attribute = System.Reflection.CustomAttributeExtensions.GetCustomAttribute(typeof(PaymentMethodType).GetTypeInfo().GetDeclaredField(type.ToString()), typeof(IsNewAttribute), true) as IsNewAttribute;
            return attribute != null && attribute.IsNew;
        }
    }
}
