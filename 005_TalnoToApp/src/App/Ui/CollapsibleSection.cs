/*
 * Stacks ToggleLabel rows under an optional link header that collapses and expands them. Until
 * ShowHeader is called the header stays hidden and the rows are always shown. ShowHeader turns the
 * header on and collapses the list, and clicking the header flips IsExpanded and asks the parent
 * to re-lay out. SetWidth is where the section computes its own Size from the header and visible
 * rows, and every change of state calls it with the stored width.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.Strings;
using TalnoTo.CustomControls;

namespace App.Ui;

internal sealed class CollapsibleSection : UserControl
{
    /// <summary>
    /// Starts false and becomes true in ShowHeader. No method sets it back.
    /// </summary>
    private bool headerShown;

    private readonly List<ToggleLabel> items = new List<ToggleLabel>();

    /// <summary>
    /// Last width given to SetWidth, at least 160, reused by every relayout.
    /// </summary>
    private int sectionWidth = 300;

    private IContainer components;

    private LinkText headerLink;

    private FlowLayoutPanel itemsPanel;

    public IReadOnlyList<ToggleLabel> Items
    {
        get
        {
            return items;
        }
    }

    public bool IsHeaderVisible
    {
        get
        {
            return headerShown;
        }
    }

    public bool IsExpanded { get; private set; } = true;

    public string HeaderText
    {
        get
        {
            if (!headerShown)
            {
                // Returns null while the header is hidden, even though the link already holds
                // text.
                return null;
            }
            return headerLink.Text;
        }
    }

    internal LinkText Header
    {
        get
        {
            return headerLink;
        }
    }

    public CollapsibleSection()
    {
        InitializeComponent();
        Name = StringTable.Rv();
        AccessibleName = StringTable.sO();
        Margin = new Padding(0);
        headerLink.Font = Theme.GetSmallFont();
        ApplyColors();
    }

    /// <summary>
    /// Each row gets a 2-pixel bottom margin, which SetWidth counts in the height. Relayout follows
    /// so the section grows.
    /// </summary>
    public ToggleLabel AddItem(string text)
    {
        ToggleLabel item = new ToggleLabel(text, null);
        item.Margin = new Padding(0, 0, 0, 2);
        items.Add(item);
        itemsPanel.Controls.Add(item);
        SetWidth(sectionWidth);
        return item;
    }

    /// <summary>
    /// Only the first call has an effect, and that call collapses the list.
    /// </summary>
    public void ShowHeader()
    {
        if (!headerShown)
        {
            headerShown = true;
            IsExpanded = false;
            UpdateHeader();
            SetWidth(sectionWidth);
        }
    }

    /// <summary>
    /// Ignored while the header is hidden, so a section without a header cannot collapse.
    /// </summary>
    public void SetExpanded(bool expanded)
    {
        if (headerShown)
        {
            IsExpanded = expanded;
            UpdateHeader();
            SetWidth(sectionWidth);
        }
    }

    private void UpdateHeader()
    {
        headerLink.Visible = headerShown;
        // The text is built from a prefix, the item count, StringTable.sp() when the count is 1 or
        // sP() otherwise, and a last piece that depends on IsExpanded.
        headerLink.Text = StringTable.so() + items.Count + ((items.Count == 1) ? StringTable.sp() : StringTable.sP()) + (IsExpanded ? StringTable.sq() : StringTable.sQ());
        itemsPanel.Visible = IsExpanded;
    }

    private void OnHeaderLinkClicked(object sender, EventArgs e)
    {
        SetExpanded(!IsExpanded);
        // The section's height has just changed, so the parent re-lays out to move the controls
        // around it.
        if (Parent != null)
        {
            Parent.PerformLayout();
        }
    }

    public void ApplyFontToItems()
    {
        headerLink.Font = Theme.GetSmallFont();
        headerLink.Height = Theme.GetLineHeight(headerLink.Font) + Theme.Scale(4);
        foreach (ToggleLabel item in items)
        {
            item.ApplyFont();
        }
        SetWidth(sectionWidth);
    }

    public void ApplyColors()
    {
        Color background;
        Color foreground;
        Color highlight;
        ThemeColors.LoadBaseColors(out background, out foreground, out highlight);
        BackColor = background;
        itemsPanel.BackColor = background;
        headerLink.BackColor = background;
        Color linkColor = ThemeColors.FindContrastingBlend(background, foreground);
        headerLink.LinkColor = linkColor;
        headerLink.ActiveLinkColor = foreground;
        headerLink.VisitedLinkColor = linkColor;
        foreach (ToggleLabel item in items)
        {
            item.ApplyColors();
        }
    }

    public void SetWidth(int width)
    {
        sectionWidth = Math.Max(160, width);
        // The left padding indents the rows by Theme.GetItemHeight(), and the bottom padding
        // leaves a small gap.
        Padding = new Padding(Theme.GetItemHeight(), 0, 0, Theme.Scale(2));
        headerLink.Height = Theme.GetLineHeight(headerLink.Font) + Theme.Scale(4);
        // Rows fill the width that remains after the horizontal padding.
        int itemWidth = sectionWidth - Padding.Horizontal;
        foreach (ToggleLabel item in items)
        {
            item.ApplyWidth(itemWidth);
        }
        // Height is the bottom padding, plus the header if shown, plus each row's height and
        // margins if expanded, with a minimum of 4. Example: no header, two rows of 20 each plus 2
        // margin gives the bottom padding plus 44.
        int height = Padding.Bottom;
        if (headerShown)
        {
            height += headerLink.Height;
        }
        if (IsExpanded)
        {
            height += items.Sum((ToggleLabel entry) => entry.Height + entry.Margin.Vertical);
        }
        Size = new Size(sectionWidth, Math.Max(4, height));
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
    /// The header docks to the top and the panel fills the rest. The panel flows top-down without
    /// wrapping, so the rows stack in one column.
    /// </summary>
    private void InitializeComponent()
    {
        headerLink = new LinkText();
        itemsPanel = new FlowLayoutPanel();
        SuspendLayout();
        headerLink.AccessibleName = StringTable.sR();
        headerLink.Dock = DockStyle.Top;
        headerLink.Font = new Font(StringTable.Text136(), 8.5f);
        headerLink.Location = new Point(38, 0);
        headerLink.Name = StringTable.sr();
        headerLink.Size = new Size(262, 18);
        headerLink.TabIndex = 0;
        headerLink.TabStop = true;
        headerLink.Text = StringTable.sS();
        headerLink.TextAlign = ContentAlignment.MiddleLeft;
        headerLink.Visible = false;
        headerLink.LinkClicked += OnHeaderLinkClicked;
        itemsPanel.Dock = DockStyle.Fill;
        itemsPanel.FlowDirection = FlowDirection.TopDown;
        itemsPanel.Location = new Point(38, 18);
        itemsPanel.Name = StringTable.ss();
        itemsPanel.Size = new Size(262, 22);
        itemsPanel.TabIndex = 1;
        itemsPanel.WrapContents = false;
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.None;
        Controls.Add(itemsPanel);
        Controls.Add(headerLink);
        Name = StringTable.sT();
        Padding = new Padding(38, 0, 0, 2);
        Size = new Size(300, 44);
        ResumeLayout(performLayout: false);
    }
}
