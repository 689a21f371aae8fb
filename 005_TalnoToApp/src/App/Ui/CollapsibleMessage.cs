/*
 * Shows a titled, read-only text body that stays collapsed to a few lines until its toggle link is
 * clicked. SetContent stores the body, counts its lines with AssistantPrompts.LineCount, then
 * applies fonts, colours and the collapsed state. Every layout change ends in SetWidth, which
 * sizes the control from the number of visible lines. A toggle click flips the state and asks the
 * parent to lay out again. OnPaint draws a theme-coloured stripe down the left edge.
 */
using App.Strings;

namespace App.Ui;
internal sealed class CollapsibleMessage : System.Windows.Forms.UserControl
{
/// <summary>
/// A body with more lines than this counts as long, which shows the toggle link; the collapsed view
/// shows at most this many lines.
/// </summary>
public const int CollapsedLineLimit =
4;
/// <summary>
/// The expanded view shows at most this many lines; a longer body gets a vertical scrollbar.
/// </summary>
public const int ExpandedLineLimit =
16;
private bool isDarkTheme;
private bool expanded;
private System.ComponentModel.IContainer components;
private System.Windows.Forms.Label titleLabel;
private System.Windows.Forms.RichTextBox bodyBox;
private TalnoTo.CustomControls.LinkText toggleLink;
private string bodyText = string.Empty;
/// <summary>
/// Starts at 1, which is what LineCount returns for empty text.
/// </summary>
private int lineCount = 1;
/// <summary>
/// Kept so that ApplyExpandState and ApplyFonts can resize without being given a width.
/// </summary>
private int messageWidth = 300;
/// <summary>
/// Only ApplyFonts reads this, so a change takes effect at the next ApplyFonts call.
/// </summary>
private bool leftMargin = true;
public CollapsibleMessage() : this(StringTable.TG(), string.Empty, false)
{
}
public CollapsibleMessage(string title, string body, bool dark = false)
{
InitializeComponent();
Name = StringTable.Rt();
Margin = new System.Windows.Forms.Padding(Theme.GetItemHeight(), 0, 0, Theme.Scale(8));
SetContent(title, body, dark);
}
public void SetContent(string title, string body, bool dark = false)
{
SetDarkTheme(dark);
titleLabel.Text = title ?? string.Empty;
// The stored text uses one separator form, and trailing '\n' characters are trimmed so they add no
// counted lines. The displayed text is converted back on the next line.
bodyText = (body ?? string.Empty).Replace(StringTable.CachedString804(), StringTable.nb()).TrimEnd('\n');
lineCount = TalnoTo.App.Assistant.AssistantPrompts.LineCount(bodyText);
bodyBox.Text = bodyText.Replace(StringTable.nb(), StringTable.CachedString804());
ApplyFonts();
ApplyColors();
// New content always starts collapsed, but a short body still ends up marked as expanded.
ApplyExpandState(false);
}
public bool IsDarkTheme()
{
return isDarkTheme;
}
private void SetDarkTheme(bool value)
{
isDarkTheme = value;
}
public string GetTitle()
{
return titleLabel.Text;
}
public string GetBodyText()
{
return bodyText;
}
public bool IsExpanded()
{
return expanded;
}
private void SetExpanded(bool value)
{
expanded = value;
}
public bool IsLongBody()
{
return lineCount > CollapsedLineLimit;
}
internal TalnoTo.CustomControls.LinkText GetToggleLink()
{
return toggleLink;
}
/// <summary>
/// For a 10-line body this gives 4 when collapsed and 10 when expanded; a 30-line expanded body
/// gives 16.
/// </summary>
public int GetVisibleLineCount()
{
if (!IsExpanded())
{
return System.Math.Min(lineCount, CollapsedLineLimit);
}
return System.Math.Min(lineCount, ExpandedLineLimit);
}
public void ApplyExpandState(bool expand)
{
// A body that is not long is always treated as expanded, so its link is hidden. For example, a
// 3-line body is expanded and shows no link.
SetExpanded(expand || !IsLongBody());
toggleLink.Visible = IsLongBody();
toggleLink.Text = IsExpanded() ? StringTable.Th() : StringTable.Tg() + lineCount.ToString() + StringTable.TH();
// Only the expanded view scrolls; the collapsed view simply clips the extra lines.
bodyBox.ScrollBars = IsExpanded() && lineCount > ExpandedLineLimit
? System.Windows.Forms.RichTextBoxScrollBars.Vertical
: System.Windows.Forms.RichTextBoxScrollBars.None;
SetWidth(messageWidth);
}
private void ExpandClicked(object sender, System.EventArgs e)
{
// The parent re-runs layout so that its siblings can move to fit the new height.
System.Windows.Forms.Control parent = Parent;
ApplyExpandState(!IsExpanded());
if (parent != null)
{
parent.PerformLayout();
}
}
public bool HasLeftMargin()
{
return leftMargin;
}
public void SetLeftMargin(bool value)
{
leftMargin = value;
}
public void ApplyFonts()
{
titleLabel.Font = Theme.GetSmallBoldFont();
toggleLink.Font = Theme.GetSmallFont();
bodyBox.Font = Theme.GetCodeFont();
Margin = new System.Windows.Forms.Padding(
HasLeftMargin() ? Theme.GetItemHeight() : 0,
0, 0, Theme.Scale(8));
Padding = new System.Windows.Forms.Padding(
Theme.Scale(12),
Theme.Scale(4),
Theme.Scale(6),
Theme.Scale(4)
);
titleLabel.Height = Theme.GetLineHeight(titleLabel.Font) + Theme.Scale(4);
toggleLink.Height = Theme.GetLineHeight(toggleLink.Font) + Theme.Scale(4);
SetWidth(messageWidth);
}
public void ApplyColors()
{
ThemeColors.LoadBaseColors(out System.Drawing.Color background, out System.Drawing.Color foreground,
out System.Drawing.Color accent);
System.Drawing.Color surface = ThemeColors.Blend(background, foreground, 0.06);
BackColor = surface;
titleLabel.BackColor = surface;
titleLabel.ForeColor = IsDarkTheme() ? ThemeColors.MakeErrorReadable(surface) : ThemeColors
.FindContrastingBlend(surface, foreground);
bodyBox.BackColor = surface;
// Text uses the theme foreground only when it reaches a 4.5:1 contrast ratio, the WCAG AA
// threshold for normal text; otherwise a derived contrasting colour is used.
bodyBox.ForeColor = ThemeColors.ContrastRatio(foreground, surface) >= 4.5 ? foreground : ThemeColors.ContrastTextFor(surface);
toggleLink.BackColor = surface;
System.Drawing.Color linkColor = ThemeColors.MakeAccentReadable(accent);
// When the accent colour is still below 4.5:1 against the surface, the link falls back to a
// foreground blend.
if (ThemeColors.ContrastRatio(linkColor, surface) < 4.5)
{
linkColor = ThemeColors.FindContrastingBlend(surface, foreground);
}
toggleLink.LinkColor = linkColor;
toggleLink.ActiveLinkColor = linkColor;
toggleLink.VisitedLinkColor = linkColor;
Invalidate();
}
public void SetWidth(int value)
{
// Height is the vertical padding, plus the title, plus visible lines times the line height, plus 4
// scaled pixels, plus the link when it is visible. Width is the stored width minus the left
// margin, but never less than 100.
messageWidth = System.Math.Max(120, value);
titleLabel.Height = Theme.GetLineHeight(titleLabel.Font) + Theme.Scale(4);
toggleLink.Height = Theme.GetLineHeight(toggleLink.Font) + Theme.Scale(4);
int lineHeight = Theme.GetLineHeight(bodyBox.Font);
int height = Padding.Vertical
+ titleLabel.Height
+ GetVisibleLineCount() * lineHeight + Theme.Scale(4)
+ (toggleLink.Visible ? toggleLink.Height : 0);
Size = new System.Drawing.Size(System.Math.Max(100, messageWidth - Margin.Left), height);
}
protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
{
base.OnPaint(e);
System.Drawing.Color background, foreground, accent;
ThemeColors.LoadBaseColors(out background, out foreground, out accent);
using (var brush = new System.Drawing.SolidBrush(IsDarkTheme() ? ThemeColors.MakeErrorReadable(background) : ThemeColors.MakeAccentReadable(accent)))
{
// The stripe is 3 pixels wide and spans the full height.
e.Graphics.FillRectangle(brush, 0, 0, 3, Height);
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
/// The body box is added first so it docks last and fills the space left by the title, docked at
/// the top, and the link, docked at the bottom. Fonts, sizes and margins set here are overwritten
/// by ApplyFonts and SetWidth.
/// </summary>
private void InitializeComponent()
{
titleLabel = new System.Windows.Forms.Label();
bodyBox = new System.Windows.Forms.RichTextBox();
toggleLink = new TalnoTo.CustomControls.LinkText();
SuspendLayout();
titleLabel.AutoEllipsis = true;
titleLabel.Dock = System.Windows.Forms.DockStyle.Top;
titleLabel.Font = new System.Drawing.Font(StringTable.Text136(), 8.5f, System.Drawing.FontStyle.Bold);
titleLabel.Location = new System.Drawing.Point(12, 4);
titleLabel.Name = StringTable.Text54();
titleLabel.Size = new System.Drawing.Size(282, 18);
titleLabel.TabIndex = 0;
titleLabel.Text = StringTable.TI();
titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
bodyBox.AccessibleName = StringTable.Ti();
bodyBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
bodyBox.DetectUrls = false;
bodyBox.Dock = System.Windows.Forms.DockStyle.Fill;
bodyBox.Font = new System.Drawing.Font(StringTable.CachedString978(), 9f);
bodyBox.HideSelection = false;
bodyBox.Location = new System.Drawing.Point(12, 22);
bodyBox.Name = StringTable.TJ();
bodyBox.ReadOnly = true;
bodyBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
bodyBox.Size = new System.Drawing.Size(282, 48);
bodyBox.TabIndex = 1;
bodyBox.TabStop = false;
bodyBox.Text = StringTable.kp();
bodyBox.WordWrap = false;
toggleLink.AccessibleName = StringTable.Tj();
toggleLink.Dock = System.Windows.Forms.DockStyle.Bottom;
toggleLink.Font = new System.Drawing.Font(StringTable.Text136(), 8.5f);
toggleLink.Location = new System.Drawing.Point(12, 70);
toggleLink.Name = StringTable.TK();
toggleLink.Size = new System.Drawing.Size(282, 18);
toggleLink.TabIndex = 2;
toggleLink.TabStop = true;
toggleLink.Text = StringTable.Tk();
toggleLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
toggleLink.LinkClicked += new System.EventHandler(ExpandClicked);
AccessibleName = StringTable.TL();
AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
Controls.Add(bodyBox);
Controls.Add(toggleLink);
Controls.Add(titleLabel);
Name = StringTable.Tl();
Padding = new System.Windows.Forms.Padding(12, 4, 6, 4);
Size = new System.Drawing.Size(300, 96);
ResumeLayout(performLayout: false);
}
}
