/*
 * Wraps any object, null included, as an IEditable with one field: the label is DefaultLabel and
 * the value is the object's ToString text. GetEditor puts a DefaultEditor page around an
 * EditorViewModel that holds this instance, and SaveAsync completes without storing anything.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Mobile.Core.Views;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels
{
    public class DefaultEditable : ViewModel, IEditable
    {
        private object _data;
        private List<EditableField> _editableFields;

        public DefaultEditable(object data)
        {
            _data = data;
        }
        public static IEditable Create<T>(T editableData)
        {
            return new DefaultEditable(editableData);
        }

        private string _defaultLabel;

        public List<EditableField> GetFields()
        {
            // Built on the first call, and the same list is returned after that, so DefaultLabel
            // must be set before the first call; later label changes never reach the field.
            if (_editableFields == null)
            {
                _editableFields = new List<EditableField>
                {
                    new EditableField()
                    {
                        // A null value gives a null Value, which the field's converter shows empty.
                        Label = DefaultLabel,
                        Value = _data?.ToString()
                    }
                };
            }
            return _editableFields;
        }

        public string DefaultLabel
        {
            get
            {
                return _defaultLabel;
            }
            set
            {
                if (string.Equals(_defaultLabel, value))
                    return;
                _defaultLabel = value;
                OnPropertyChanged("DefaultLabel");
            }
        }

        public AuthenticatedContentPage GetEditor()
        {
            // Each call makes a new page and a new view model.
            return new DefaultEditor(new EditorViewModel(this));
        }

        public async Task SaveAsync()
        {
            await Task.FromResult(true);
        }
    }
}
