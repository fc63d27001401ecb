/*
 * Exposes app suspend and resume as parameterless Action events.
 */
using System;

namespace PlatformHelpers
{
    public interface ILifecycleHelper
    {
        event Action Suspending;
        event Action Resuming;
    }
}
