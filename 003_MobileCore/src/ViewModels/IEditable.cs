using Mobile.Core.Views;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mobile.Core.ViewModels
{
    public interface IEditable
    {
        /// <summary>
        /// Return a list of editable fields
        /// </summary>
        List<EditableField> GetFields();

        /// <summary>
        /// Label name of the object being edited
        /// </summary>
        string DefaultLabel { get; set; }

        /// <summary>
        /// View to be displayed when editing fields
        /// </summary>
        AuthenticatedContentPage GetEditor();

        /// <summary>
        /// IsBusy has a public setter. SaveAsync is the only awaitable member, so callers can flag
        /// work around it.
        /// </summary>
        bool IsBusy { get; set; }

        /// <summary>
        /// Persist the fields to the server
        /// </summary>
        Task SaveAsync();
    }
}
