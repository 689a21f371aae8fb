// Stand-in for DevExpress.XtraEditors.Repository (not the vendor's code): the settings of each
// editor. A setting that changes raises PropertiesChanged, and the owning editor applies it to
// the WinForms control it stands on (not while BeginInit/EndInit is open).
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItem : Component, ISupportInitialize
    {
        private int _initCount;
        private bool _readOnly;
        private BorderStyles _borderStyle;

        public RepositoryItem()
        {
            Appearance.Changed += delegate { OnPropertiesChanged(); };
            AppearanceFocused.Changed += delegate { OnPropertiesChanged(); };
            AppearanceReadOnly.Changed += delegate { OnPropertiesChanged(); };
        }

        /// <summary>The editor these settings belong to, if any.</summary>
        internal Control Owner { get; set; }

        /// <summary>Raised when a setting changes, so that the owner applies it.</summary>
        internal event EventHandler PropertiesChanged;

        public string Name { get; set; }
        public bool AutoHeight { get; set; } = true;
        public bool ReadOnly { get => _readOnly; set { _readOnly = value; OnPropertiesChanged(); } }
        public BorderStyles BorderStyle { get => _borderStyle; set { _borderStyle = value; OnPropertiesChanged(); } }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();
        public AppearanceObject AppearanceReadOnly { get; } = new AppearanceObject();

        public void BeginInit() => _initCount++;

        public void EndInit()
        {
            if (_initCount > 0 && --_initCount == 0) OnPropertiesChanged();
        }

        protected internal void OnPropertiesChanged()
        {
            if (_initCount == 0) PropertiesChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>The edit mask; "N0" and the like give the number of decimals of a spin editor.</summary>
    public partial class MaskProperties
    {
        private readonly RepositoryItem _owner;
        private string _editMask;

        internal MaskProperties(RepositoryItem owner) { _owner = owner; }

        public string EditMask { get => _editMask; set { _editMask = value; _owner.OnPropertiesChanged(); } }
    }

    public partial class RepositoryItemTextEdit : RepositoryItem
    {
        private int _maxLength;
        private bool _useSystemPasswordChar;

        public RepositoryItemTextEdit() { Mask = new MaskProperties(this); }

        public int MaxLength { get => _maxLength; set { _maxLength = value; OnPropertiesChanged(); } }
        public bool UseSystemPasswordChar { get => _useSystemPasswordChar; set { _useSystemPasswordChar = value; OnPropertiesChanged(); } }
        public MaskProperties Mask { get; }
    }

    public partial class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        private ScrollBars _scrollBars = ScrollBars.Vertical;
        private bool _wordWrap = true;

        public ScrollBars ScrollBars { get => _scrollBars; set { _scrollBars = value; OnPropertiesChanged(); } }
        public bool WordWrap { get => _wordWrap; set { _wordWrap = value; OnPropertiesChanged(); } }
    }

    public partial class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private TextEditStyles _textEditStyle;

        public RepositoryItemButtonEdit()
        {
            Buttons.Changed += delegate { OnPropertiesChanged(); };
        }

        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get => _textEditStyle; set { _textEditStyle = value; OnPropertiesChanged(); } }

        public event ButtonPressedEventHandler ButtonClick;

        internal void RaiseButtonClick(object sender, EditorButton button) => ButtonClick?.Invoke(sender, new ButtonPressedEventArgs(button));
    }

    public partial class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        private int _dropDownRows = 7;

        public RepositoryItemComboBox() : this(new ComboBoxItemCollection()) { }

        internal RepositoryItemComboBox(ComboBoxItemCollection items)
        {
            Items = items;
        }

        public ComboBoxItemCollection Items { get; }
        public int DropDownRows { get => _dropDownRows; set { _dropDownRows = value; OnPropertiesChanged(); } }
    }

    public partial class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        private ImageCollection _smallImages;

        public RepositoryItemImageComboBox() : base(new ImageComboBoxItemCollection()) { }

        public new ImageComboBoxItemCollection Items => (ImageComboBoxItemCollection)base.Items;
        public ImageCollection SmallImages { get => _smallImages; set { _smallImages = value; OnPropertiesChanged(); } }
    }

    public partial class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        private bool _isFloatValue = true;
        private decimal _minValue, _maxValue;

        public bool IsFloatValue { get => _isFloatValue; set { _isFloatValue = value; OnPropertiesChanged(); } }
        public decimal MinValue { get => _minValue; set { _minValue = value; OnPropertiesChanged(); } }
        public decimal MaxValue { get => _maxValue; set { _maxValue = value; OnPropertiesChanged(); } }
    }

    public partial class RepositoryItemColorPickEdit : RepositoryItemButtonEdit { }

    public partial class RepositoryItemSearchControl : RepositoryItemButtonEdit { }

    public partial class RepositoryItemCheckEdit : RepositoryItem
    {
        private string _caption;

        public string Caption { get => _caption; set { _caption = value; OnPropertiesChanged(); } }
    }

    public partial class RepositoryItemPictureEdit : RepositoryItem
    {
        private PictureSizeMode _sizeMode;

        public PictureSizeMode SizeMode { get => _sizeMode; set { _sizeMode = value; OnPropertiesChanged(); } }
        public bool ShowMenu { get; set; } = true;
    }

    public partial class RepositoryItemProgressBar : RepositoryItem
    {
        private int _minimum, _maximum = 100;
        private bool _percentView, _showTitle;

        public int Minimum { get => _minimum; set { _minimum = value; OnPropertiesChanged(); } }
        public int Maximum { get => _maximum; set { _maximum = value; OnPropertiesChanged(); } }
        public bool PercentView { get => _percentView; set { _percentView = value; OnPropertiesChanged(); } }
        public bool ShowTitle { get => _showTitle; set { _showTitle = value; OnPropertiesChanged(); } }
    }
}
