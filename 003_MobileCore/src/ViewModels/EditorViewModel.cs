/*
 * Gives an editor page the IEditable it edits and announces when that is replaced. It also
 * declares an EditorSaved event whose arguments hold a message and the saved data.
 */
using System;

namespace Mobile.Core.ViewModels
{
    public class EditorViewModel : ViewModel
    {
        public EditorViewModel(IEditable editableData)
        {
            _editableData = editableData;
        }

        public IEditable EditableData
        {
            get { return _editableData; }
            set
            {
                // The static Equals handles null and uses the instance's own equality, so setting
                // an equal editable raises nothing.
                if (Equals(_editableData, value))
                    return;

                _editableData = value;

                OnPropertyChanged("EditableData");
            }
        }

        private IEditable _editableData;

        public event EventHandler<EditorSavedEventArgs> EditorSaved;

        protected virtual void OnEditorSaved(EditorSavedEventArgs e)
        {
            // The handler is copied to a local so that one removed between the check and the call
            // cannot cause a null invocation.
            EventHandler<EditorSavedEventArgs> handler = EditorSaved;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }

    public class EditorSavedEventArgs : EventArgs
    {
        object data;
        public EditorSavedEventArgs(string message, object data)
        {
            Message = message;
            this.data = data;
        }
        // Properties.
        public string Message { get; set; }
    }
}
