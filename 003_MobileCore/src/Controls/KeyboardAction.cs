/*
 * Lists keyboard action choices, with Default first as the zero value.
 */
namespace Mobile.Core.Controls
{
    public enum KeyboardAction
    {
        Default,
        Go,
        Next,
        Done,
        Search,
        Send
    }
}
