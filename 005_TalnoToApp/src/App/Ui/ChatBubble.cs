/*
 * Shows one chat turn as a round avatar badge, a caption line and a read-only rich text body. The
 * constructor chooses names, caption and avatar visibility from the TurnKind, then styles the
 * control through ApplyFonts and ApplyColors. LayoutBubble sizes the body to its word-wrapped text
 * and sets the control's own Size. ApplyFonts re-runs LayoutBubble with the last stored width, but
 * changing Text or appending does not. Note turns hide the avatar and caption and use italic small
 * text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using App.Strings;
using TalnoTo.App.Assistant;

namespace App.Ui;

internal sealed class ChatBubble : UserControl
{
    /// <summary>
    /// Last width passed to LayoutBubble, already raised to at least 160; ApplyFonts lays out again
    /// with it.
    /// </summary>
    private int layoutWidth = 300;

    /// <summary>
    /// Fill of the avatar circle. ApplyColors sets it and OnPaint draws it.
    /// </summary>
    private Color avatarColor = Color.Gray;

    private IContainer components;

    private Label avatarLabel;

    private Label captionLabel;

    private RichTextBox messageTextBox;

    public TurnKind Kind { get; private set; }

    public bool IsUserTurn
    {
        get
        {
            return Kind == TurnKind.User;
        }
    }

    public string Caption
    {
        get
        {
            return captionLabel.Text;
        }
        set
        {
            captionLabel.Text = value ?? string.Empty;
        }
    }

    public override string Text
    {
        get
        {
            return messageTextBox.Text;
        }
        set
        {
            messageTextBox.Text = value ?? string.Empty;
        }
    }

    /// <summary>
    /// Adds to the body without relayout, so the bubble keeps its old height until LayoutBubble is
    /// called again.
    /// </summary>
    public void AppendText(string text)
    {
        messageTextBox.AppendText(text);
    }

    internal RichTextBox MessageBox
    {
        get
        {
            return messageTextBox;
        }
    }

    /// <summary>
    /// Builds an Assistant turn with a null caption, so the default branch of the main constructor
    /// supplies the caption text.
    /// </summary>
    public ChatBubble()
        : this(TurnKind.Assistant, null)
    {
    }

    public bool ShowTail { get; set; } = true;

    public ChatBubble(TurnKind kind, string caption)
    {
        // Must run first, because the label and text box fields stay null until it creates them.
        InitializeComponent();
        Kind = kind;
        Margin = new Padding(0);
        avatarLabel.BackColor = Color.Transparent;
        // User turns and every kind other than Note get avatar text and a caption, and a null or
        // empty caption falls back to a StringTable string. Note turns hide both the avatar and
        // the caption.
        switch (kind)
        {
            case TurnKind.User:
                Name = StringTable.sh();
                AccessibleName = StringTable.sI();
                avatarLabel.Text = StringTable.si();
                captionLabel.Text = (string.IsNullOrEmpty(caption) ? StringTable.sJ() : caption);
                break;
            case TurnKind.Note:
                Name = StringTable.sj();
                AccessibleName = StringTable.lf();
                avatarLabel.Visible = false;
                captionLabel.Visible = false;
                break;
            default:
                Name = StringTable.sK();
                AccessibleName = StringTable.sk();
                avatarLabel.Text = StringTable.sL();
                captionLabel.Text = (string.IsNullOrEmpty(caption) ? StringTable.Text360() : caption);
                break;
        }
        // Runs after the switch so the body's accessible name extends the name chosen for this
        // kind.
        messageTextBox.AccessibleName = AccessibleName + StringTable.sl();
        // ApplyFonts also performs the first layout, at the initial stored width of 300.
        ApplyFonts();
        ApplyColors();
    }

    public void ApplyFonts()
    {
        // Each call builds a new italic Font from the small font for Note turns. Other kinds use
        // the body font.
        messageTextBox.Font = ((Kind == TurnKind.Note) ? new Font(Theme.GetSmallFont(), FontStyle.Italic) : Theme.GetBodyFont());
        captionLabel.Font = Theme.GetSmallFont();
        avatarLabel.Font = Theme.GetSmallBoldFont();
        // A font change alters the measured text height, so the bubble is laid out again at the
        // stored width.
        LayoutBubble(layoutWidth);
    }

    public void ApplyColors()
    {
        Color background;
        Color foreground;
        Color highlight;
        ThemeColors.LoadBaseColors(out background, out foreground, out highlight);
        BackColor = background;
        messageTextBox.BackColor = background;
        // Only the fore color is used: Note text takes the Error palette's color, and other kinds
        // keep the base foreground.
        ThemeColors.GetBubbleColors((Kind == TurnKind.Note) ? BubbleKind.Error : BubbleKind.Assistant, out var bubbleBack, out var bubbleFore);
        messageTextBox.ForeColor = ((Kind == TurnKind.Note) ? bubbleFore : foreground);
        captionLabel.BackColor = background;
        // The caption gets the first background-to-foreground blend that reaches a 4.5:1 contrast
        // against the background.
        captionLabel.ForeColor = ThemeColors.FindContrastingBlend(background, foreground);
        // User avatars use the muted SecondaryText blend and others use the accent. The badge
        // letter is then black or white, whichever contrasts more with that fill.
        avatarColor = ((Kind == TurnKind.User) ? ThemeColors.SecondaryText : ThemeColors.AccentColor);
        avatarLabel.ForeColor = ThemeColors.ContrastTextFor(avatarColor);
        // Repaints so OnPaint draws the circle in the new avatarColor.
        Invalidate();
    }

    public void LayoutBubble(int width)
    {
        // Narrow widths are clamped, so LayoutBubble(100) lays out at 160.
        layoutWidth = Math.Max(160, width);
        // Note text starts near the left edge, while other kinds are indented past the avatar
        // column.
        int left = ((Kind == TurnKind.Note) ? Theme.Scale(12) : Theme.GetItemHeight());
        int textWidth = Math.Max(60, layoutWidth - left - Theme.Scale(10));
        // An empty body is measured with StringTable.Text26() instead, so the measurement always
        // has some text.
        string text = ((messageTextBox.Text.Length == 0) ? StringTable.Text26() : messageTextBox.Text);
        // Width is fixed at textWidth with WordBreak, so the returned height is the wrapped height
        // of the text.
        Size textSize = TextRenderer.MeasureText(text, messageTextBox.Font, new Size(textWidth, 536870911), TextFormatFlags.Default | TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
        int captionHeight = Theme.GetLineHeight(captionLabel.Font) + Theme.Scale(2);
        // Note bodies sit near the top. Other kinds start below the caption: the top gap, plus the
        // caption height, plus 2 more.
        int top = ((Kind == TurnKind.Note) ? Theme.Scale(4) : (Theme.Scale(8) + captionHeight + Theme.Scale(2)));
        messageTextBox.SetBounds(left, top, textWidth, textSize.Height + Theme.Scale(4));
        captionLabel.SetBounds(left, Theme.Scale(8), textWidth, captionHeight);
        int avatarSize = Theme.GetRowHeight();
        avatarLabel.SetBounds(Theme.Scale(8), Theme.Scale(8), avatarSize, avatarSize);
        // Total height is the body top, the text height plus 4, and a bottom gap of 4 for Note
        // turns or 10 for other kinds.
        Size = new Size(layoutWidth, top + textSize.Height + Theme.Scale(4) + ((Kind == TurnKind.Note) ? Theme.Scale(4) : Theme.Scale(10)));
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        // Draws a separator along the top edge, except on Note turns or when ShowTail is false.
        if (Kind != TurnKind.Note && ShowTail)
        {
            using (Pen pen = new Pen(ThemeColors.SubtleBorder))
            {
                e.Graphics.DrawLine(pen, 0, 0, Width, 0);
            }
        }
        // The circle is painted on the control behind the label. The constructor made the label
        // background transparent so the circle shows through, and the -1 keeps the ellipse inside
        // the label bounds.
        if (avatarLabel.Visible)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using SolidBrush brush = new SolidBrush(avatarColor);
            e.Graphics.FillEllipse(brush, avatarLabel.Left, avatarLabel.Top, avatarLabel.Width - 1, avatarLabel.Height - 1);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Sets up fixed pixel sizes and fonts with automatic scaling off. The constructor replaces
    /// these through ApplyFonts and LayoutBubble.
    /// </summary>
    private void InitializeComponent()
    {
        avatarLabel = new Label();
        captionLabel = new Label();
        messageTextBox = new RichTextBox();
        SuspendLayout();
        avatarLabel.AccessibleRole = AccessibleRole.Graphic;
        avatarLabel.Font = new Font(StringTable.Text136(), 8.5f, FontStyle.Bold);
        avatarLabel.Location = new Point(8, 11);
        avatarLabel.Name = StringTable.sM();
        avatarLabel.Size = new Size(22, 22);
        avatarLabel.TabIndex = 0;
        avatarLabel.Text = StringTable.si();
        avatarLabel.TextAlign = ContentAlignment.MiddleCenter;
        captionLabel.AutoEllipsis = true;
        captionLabel.Font = new Font(StringTable.Text136(), 8.5f);
        captionLabel.Location = new Point(38, 8);
        captionLabel.Name = StringTable.sm();
        captionLabel.Size = new Size(250, 16);
        captionLabel.TabIndex = 1;
        captionLabel.Text = StringTable.sJ();
        captionLabel.TextAlign = ContentAlignment.MiddleLeft;
        messageTextBox.AccessibleRole = AccessibleRole.StaticText;
        messageTextBox.BorderStyle = BorderStyle.None;
        messageTextBox.DetectUrls = false;
        messageTextBox.Font = new Font(StringTable.Text136(), 9.5f);
        messageTextBox.HideSelection = false;
        messageTextBox.Location = new Point(38, 26);
        messageTextBox.Name = StringTable.sN();
        messageTextBox.ReadOnly = true;
        messageTextBox.ScrollBars = RichTextBoxScrollBars.None;
        messageTextBox.ShortcutsEnabled = true;
        messageTextBox.Size = new Size(250, 24);
        messageTextBox.TabIndex = 2;
        messageTextBox.TabStop = false;
        messageTextBox.Text = StringTable.kp();
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.None;
        Controls.Add(messageTextBox);
        Controls.Add(captionLabel);
        Controls.Add(avatarLabel);
        Name = StringTable.sn();
        Size = new Size(300, 60);
        ResumeLayout(performLayout: false);
    }
}
