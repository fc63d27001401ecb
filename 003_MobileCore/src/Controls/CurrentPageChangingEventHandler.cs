/*
 * Parameterless void delegate for current-page-changing handlers; no arguments are passed.
 */
namespace Mobile.Core.Controls
{
    public delegate void CurrentPageChangingEventHandler();
}
