// Stand-in for the CMS host: template containers, editor attribute and type editors.
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Cms.Web.UI
{
    /// <summary>
    /// Template container that finds its controls by ID and shows messages above them.
    /// </summary>
    public class GenericContainer<T> : Control, INamingContainer where T : Control
    {
        private T owner;
        private string message;
        private MessageMode messageMode;

        public GenericContainer(T owner)
        {
            this.owner = owner;
        }

        public T Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// The control with this ID that is of the given type, or null.
        /// </summary>
        public Control FindControl(Type type, string id, bool recursive)
        {
            return FindControl(this, type, id, recursive);
        }

        private static Control FindControl(Control parent, Type type, string id, bool recursive)
        {
            foreach (Control control in parent.Controls)
            {
                if (control.ID == id && type.IsInstanceOfType(control))
                    return control;
                if (recursive && !(control is INamingContainer))
                {
                    Control found = FindControl(control, type, id, true);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The control with this ID; throws when the template lacks it.
        /// </summary>
        public TControl FindRequiredControl<TControl>(string id) where TControl : class
        {
            TControl control = FindControl(typeof(TControl), id, true) as TControl;
            if (control == null)
                throw new InvalidOperationException("The template has no " + typeof(TControl).Name + " with ID \"" + id + "\".");
            return control;
        }

        /// <summary>
        /// Shows the text above the container's content.
        /// </summary>
        public void ShowMessage(string message, MessageMode mode)
        {
            this.message = message;
            this.messageMode = mode;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (message != null)
                writer.Write("<p class=\"" + (messageMode == MessageMode.Error ? "error" : "message") + "\">" + HttpUtility.HtmlEncode(message) + "</p>");
            base.Render(writer);
        }
    }

    /// <summary>
    /// How a message is shown.
    /// </summary>
    public enum MessageMode
    {
        Normal,
        Error
    }

    /// <summary>
    /// Names the editor type the host opens for a property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class WebEditorAttribute : Attribute
    {
        private string editorTypeName;

        public WebEditorAttribute(string editorTypeName)
        {
            this.editorTypeName = editorTypeName;
        }

        public string EditorTypeName
        {
            get { return editorTypeName; }
        }
    }

    /// <summary>
    /// A control that edits one value and hands the new one back through ValueChanged.
    /// </summary>
    public abstract class WebUITypeEditor<T> : WebControl, INamingContainer
    {
        public abstract T Value { get; set; }

        public virtual bool AutoSelect
        {
            get { return false; }
        }

        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        protected virtual void OnValueChanged(ValueChangedEventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }
    }

    /// <summary>
    /// The value an editor hands back.
    /// </summary>
    public class ValueChangedEventArgs : EventArgs
    {
        private object value;

        public ValueChangedEventArgs(object value)
        {
            this.value = value;
        }

        public object Value
        {
            get { return value; }
        }
    }

    /// <summary>
    /// The host's URL editor: a text box and an OK button.
    /// </summary>
    public class UrlEditorWrapper : WebUITypeEditor<string>
    {
        private TextBox url = new TextBox();

        public override string Value
        {
            get { return url.Text; }
            set { url.Text = value; }
        }

        protected override void CreateChildControls()
        {
            url.ID = "url";
            Controls.Add(url);
            Button ok = new Button();
            ok.ID = "ok";
            ok.Text = "OK";
            ok.Click += new EventHandler(Ok_Click);
            Controls.Add(ok);
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            OnValueChanged(new ValueChangedEventArgs(url.Text));
        }
    }
}
