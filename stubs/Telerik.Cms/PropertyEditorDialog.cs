// Stand-in for the CMS host: the dialog that edits one property with a type editor.
using System;
using System.Reflection;
using System.Web.UI;
using Telerik.Utilities;

namespace Telerik.Cms.Web.UI
{
    /// <summary>
    /// Opens an editor control on a property's value, keeps it open across postbacks, and raises
    /// PropertyChanged with the editor's value when the editor hands one back.
    /// </summary>
    public class PropertyEditorDialog : Control, INamingContainer
    {
        private Control typeContainer;

        /// <summary>
        /// The control whose properties are edited.
        /// </summary>
        public Control TypeContainer
        {
            get { return typeContainer; }
            set { typeContainer = value; }
        }

        public event PropertyValueChangedEventHandler PropertyChanged;

        /// <summary>
        /// Opens the editor type on the value.
        /// </summary>
        public void Show(string propertyName, string editorTypeName, object value, object component)
        {
            ViewState["PropertyName"] = propertyName;
            ViewState["EditorType"] = editorTypeName;
            ViewState["Value"] = value;
            Controls.Clear();
            ChildControlsCreated = false;
        }

        protected override void CreateChildControls()
        {
            string editorTypeName = (string)ViewState["EditorType"];
            if (editorTypeName == null)
                return;
            Control editor = (Control)Activator.CreateInstance(TypeResolutionService.ResolveType(editorTypeName, true));
            editor.ID = "editor";
            editor.GetType().GetProperty("Value").SetValue(editor, ViewState["Value"], null);
            EventInfo valueChanged = editor.GetType().GetEvent("ValueChanged");
            valueChanged.AddEventHandler(editor, new EventHandler<ValueChangedEventArgs>(Editor_ValueChanged));
            Controls.Add(editor);
        }

        private void Editor_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            string propertyName = (string)ViewState["PropertyName"];
            ViewState.Remove("EditorType");
            Controls.Clear();
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyValueChangedEventArgs(propertyName, e.Value));
        }
    }

    public delegate void PropertyValueChangedEventHandler(object source, PropertyValueChangedEventArgs e);

    /// <summary>
    /// The property edited and its new value.
    /// </summary>
    public class PropertyValueChangedEventArgs : EventArgs
    {
        private string propertyName;
        private object propertyValue;

        public PropertyValueChangedEventArgs(string propertyName, object propertyValue)
        {
            this.propertyName = propertyName;
            this.propertyValue = propertyValue;
        }

        public string PropertyName
        {
            get { return propertyName; }
        }

        public object PropertyValue
        {
            get { return propertyValue; }
        }
    }
}
