namespace TextBinding
{
    using System;
    using DevExpress.XtraEditors;

    /// <summary>
    /// Writes a text edit's value from code without treating it as a user change, and stops
    /// writing once the value was changed from elsewhere or writes were suppressed.
    /// </summary>
    internal sealed class TextEditBinder
    {
        private readonly TextEdit edit;
        private bool programmatic;
        private bool defaultsSuppressed;

        public TextEditBinder(TextEdit edit)
        {
            this.edit = edit;
            edit.EditValueChanged += OnEditValueChanged;
        }

        public bool IsSuppressed()
        {
            return defaultsSuppressed;
        }

        public void Suppress()
        {
            defaultsSuppressed = true;
        }

        public void SetEditValue(string value)
        {
            if (IsSuppressed())
            {
                return;
            }

            programmatic = true;
            try
            {
                edit.EditValue = string.IsNullOrEmpty(value) ? null : (object)value;
            }
            finally
            {
                programmatic = false;
            }
        }

        public string ReadText()
        {
            string raw = Convert.ToString(edit.EditValue) ?? string.Empty;
            return raw.Trim().Length == 0 ? null : raw.Trim();
        }

        private void OnEditValueChanged(object sender, EventArgs e)
        {
            // A change that did not come from this binder stops further writes.
            if (!programmatic)
            {
                defaultsSuppressed = true;
            }
        }
    }
}
