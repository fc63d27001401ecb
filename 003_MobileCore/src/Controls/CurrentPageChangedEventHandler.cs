/*
 * Parameterless void delegate for current-page-changed handlers; no arguments are passed.
 */
namespace Mobile.Core.Controls
{
    public delegate void CurrentPageChangedEventHandler();
}
