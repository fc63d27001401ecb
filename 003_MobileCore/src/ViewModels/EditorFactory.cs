/*
 * Returns an editor page for any value: an IEditable supplies its own, and anything else, null
 * included, is wrapped in a DefaultEditable first.
 */
using Mobile.Core.Views;

namespace Mobile.Core.ViewModels
{
    public static class EditorFactory
    {
        public static AuthenticatedContentPage Create<T>(T editableData)
        {
            IEditable editable = editableData as IEditable ?? DefaultEditable.Create(editableData);
            return editable.GetEditor();
        }
    }
}
