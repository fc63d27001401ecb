using System;

namespace Mobile.Core.Models
{
    /// <summary>
    /// Marks the payment method types that stand for a method not yet saved.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class IsNewAttribute : Attribute
    {
        public IsNewAttribute(bool isNew = true)
        {
            IsNew = isNew;
        }

        public bool IsNew { get; private set; }
    }
}
