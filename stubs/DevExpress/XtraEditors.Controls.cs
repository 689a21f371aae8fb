// Stand-in for DevExpress.XtraEditors.Controls (not the vendor's code): editor buttons, list
// items and the event arguments of the editors, as the project uses them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
    public enum ButtonPredefines { Ellipsis, Glyph, Combo, Close, Right, Left, Up, Down, OK, Plus, Minus, Delete, Search, Clear }
    public enum PictureSizeMode { Clip, Stretch, Zoom, Squeeze, StretchHorizontal, StretchVertical }

    /// <summary>A button inside a <see cref="ButtonEdit"/>; a change of its caption or width redraws it.</summary>
    public partial class EditorButton
    {
        private string _caption = string.Empty;
        private int _width = -1;
        private string _toolTip;
        private bool _visible = true;
        private bool _enabled = true;

        public EditorButton() : this(ButtonPredefines.Ellipsis) { }

        public EditorButton(ButtonPredefines kind) { Kind = kind; }

        internal event EventHandler Changed;

        public ButtonPredefines Kind { get; set; }
        public string Caption { get => _caption; set { _caption = value ?? string.Empty; OnChanged(); } }
        public int Width { get => _width; set { _width = value; OnChanged(); } }
        public string ToolTip { get => _toolTip; set { _toolTip = value; OnChanged(); } }
        public bool Visible { get => _visible; set { _visible = value; OnChanged(); } }
        public bool Enabled { get => _enabled; set { _enabled = value; OnChanged(); } }
        public object Tag { get; set; }

        /// <summary>The text drawn on the button: the caption of a glyph button, else the kind's sign.</summary>
        internal string DisplayText
        {
            get
            {
                if (_caption.Length > 0) return _caption;
                switch (Kind)
                {
                    case ButtonPredefines.Combo: case ButtonPredefines.Down: return "\u25BE";
                    case ButtonPredefines.Close: case ButtonPredefines.Delete: case ButtonPredefines.Clear: return "\u00D7";
                    case ButtonPredefines.Plus: return "+";
                    case ButtonPredefines.Minus: return "-";
                    case ButtonPredefines.OK: return "OK";
                    case ButtonPredefines.Glyph: return string.Empty;
                    default: return "\u2026";
                }
            }
        }

        private void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    public partial class EditorButtonCollection : IEnumerable<EditorButton>
    {
        private readonly List<EditorButton> _buttons = new List<EditorButton>();

        internal event EventHandler Changed;

        public int Count => _buttons.Count;
        public EditorButton this[int index] => _buttons[index];

        public int Add(EditorButton button)
        {
            _buttons.Add(button);
            button.Changed += OnButtonChanged;
            OnChanged();
            return _buttons.Count - 1;
        }

        public void AddRange(EditorButton[] buttons)
        {
            foreach (var button in buttons) { _buttons.Add(button); button.Changed += OnButtonChanged; }
            OnChanged();
        }

        public void Clear()
        {
            foreach (var button in _buttons) button.Changed -= OnButtonChanged;
            _buttons.Clear();
            OnChanged();
        }

        public IEnumerator<EditorButton> GetEnumerator() => _buttons.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _buttons.GetEnumerator();

        private void OnButtonChanged(object sender, EventArgs e) => OnChanged();
        private void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    /// <summary>The items of a combo box editor; a change is passed on to the combo box that shows them.</summary>
    public partial class ComboBoxItemCollection : IList
    {
        private readonly List<object> _items = new List<object>();

        internal event EventHandler Changed;

        public int Count => _items.Count;
        public object this[int index] { get => _items[index]; set { _items[index] = value; OnChanged(); } }
        public int Add(object item) { _items.Add(item); OnChanged(); return _items.Count - 1; }
        public void AddRange(object[] items) { _items.AddRange(items); OnChanged(); }
        public void Clear() { _items.Clear(); OnChanged(); }
        public bool Contains(object item) => _items.Contains(item);
        public int IndexOf(object item) => _items.IndexOf(item);
        public void Insert(int index, object item) { _items.Insert(index, item); OnChanged(); }
        public void Remove(object item) { if (_items.Remove(item)) OnChanged(); }
        public void RemoveAt(int index) { _items.RemoveAt(index); OnChanged(); }
        public IEnumerator GetEnumerator() => _items.GetEnumerator();

        bool IList.IsReadOnly => false;
        bool IList.IsFixedSize => false;
        object ICollection.SyncRoot => this;
        bool ICollection.IsSynchronized => false;
        void ICollection.CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);

        internal object[] ToArray() => _items.ToArray();
        private void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>An item of an <see cref="ImageComboBoxEdit"/>: shown text, value and image index.</summary>
    public partial class ImageComboBoxItem
    {
        public ImageComboBoxItem() { }
        public ImageComboBoxItem(string description, object value, int imageIndex)
        {
            Description = description;
            Value = value;
            ImageIndex = imageIndex;
        }

        public string Description { get; set; }
        public object Value { get; set; }
        public int ImageIndex { get; set; } = -1;
        public override string ToString() => Description ?? Convert.ToString(Value);
    }

    public partial class ImageComboBoxItemCollection : ComboBoxItemCollection
    {
        public new ImageComboBoxItem this[int index] => (ImageComboBoxItem)base[index];
    }

    /// <summary>An item of a <see cref="CheckedListBoxControl"/>: value, shown text and check state.</summary>
    public partial class CheckedListBoxItem
    {
        public CheckedListBoxItem() { }
        public CheckedListBoxItem(object value) : this(value, null, CheckState.Unchecked) { }
        public CheckedListBoxItem(object value, string description) : this(value, description, CheckState.Unchecked) { }
        public CheckedListBoxItem(object value, string description, CheckState checkState)
        {
            Value = value;
            Description = description;
            CheckState = checkState;
        }

        public object Value { get; set; }
        public string Description { get; set; }
        public CheckState CheckState { get; set; }
        public bool Enabled { get; set; } = true;
        public override string ToString() => Description ?? Convert.ToString(Value);
    }

    /// <summary>Raised after an item's check state changed.</summary>
    public class ItemCheckEventArgs : EventArgs
    {
        public ItemCheckEventArgs(int index, CheckState state) { Index = index; State = state; }
        public int Index { get; }
        public CheckState State { get; }
    }

    public delegate void ItemCheckEventHandler(object sender, ItemCheckEventArgs e);

    /// <summary>Raised before an item's check state changes; Cancel keeps the old state.</summary>
    public class ItemCheckingEventArgs : CancelEventArgs
    {
        public ItemCheckingEventArgs(int index, CheckState newValue, CheckState oldValue) { Index = index; NewValue = newValue; OldValue = oldValue; }
        public int Index { get; }
        public CheckState NewValue { get; }
        public CheckState OldValue { get; }
    }

    public delegate void ItemCheckingEventHandler(object sender, ItemCheckingEventArgs e);
}
