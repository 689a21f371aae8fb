/*
 * Builds a flat, positioned list of TextBlock drawing items for one HelpEntry, measuring each
 * string with TextRenderer against a given Graphics and panel width. Create stores the inputs,
 * then AddEntry walks the entry's sections in a fixed order: banner, meta tags, summary,
 * description, syntax, parameters, returns, example, notes and related commands. Each Add helper
 * places its items at the shared cursorY and then advances it, so the order of calls is the
 * vertical order on screen. All horizontal placement comes from margin and ContentWidth, and every
 * spacing goes through the scale callback. TotalHeight is the final cursor plus a bottom margin,
 * so a caller can size its panel before drawing Items.
 */
using App.Strings;
using TalnoTo.Modules.QueryExecutor.KeywordHelp;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Completion
{
    /// <summary>도움말 항목의 텍스트 계산과 그리기 항목 조립을 담당합니다.</summary>
    internal sealed class EntryLayout
    {
        /// <summary>
        /// Used for multi-line text: WordBreak wraps to the width passed to Measure, so the height
        /// grows with the line count, and NoPrefix keeps ampersands literal instead of treating
        /// them as mnemonics.
        /// </summary>
        private const TextFormatFlags kwHelpWrapPreserveTextFlags =
            TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding;
        /// <summary>
        /// Used for names, labels and chips that must stay on one row; the two-argument Measure
        /// always measures with these flags.
        /// </summary>
        private const TextFormatFlags kwHelpSingleLineValueTextFlags =
            TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding;

        /// <summary>
        /// Output of the layout, in placement order; the slot AddCodeBlock reserves is null only
        /// until that method fills it, before Create returns.
        /// </summary>
        public readonly List<TextBlock> Items = new List<TextBlock>();
        /// <summary>
        /// Set once by Create after all sections are laid out: the last cursorY plus scale(10) of
        /// bottom padding.
        /// </summary>
        public int TotalHeight;
        /// <summary>
        /// Measuring context only; nothing in this class draws with it.
        /// </summary>
        private Graphics graphics;
        private FontSet fonts;
        /// <summary>
        /// Converts a base pixel amount to display scale; every margin, gap and minimum width
        /// passes through it.
        /// </summary>
        private Func<int, int> scale;
        private int panelWidth;
        private int margin;
        /// <summary>
        /// Running top edge for the next item; each Add helper places items at this value and then
        /// moves it down by the space it used.
        /// </summary>
        private int cursorY;
        /// <summary>
        /// Decides for each related-command name whether it becomes a link; never null after
        /// Create.
        /// </summary>
        private Func<string, bool> linkFilter;
        /// <summary>
        /// When non-blank, AddEntry puts a highlighted banner above everything else.
        /// </summary>
        private string bannerText;
        /// <summary>
        /// Enables the copy chips on the syntax and example headers, and the trailing label after
        /// linkable related commands.
        /// </summary>
        private bool showActions;
        /// <summary>
        /// The first three colors are the badge backgrounds chosen by AddExampleBadge's three
        /// branches; the last two are the banner's background and text.
        /// </summary>
        public static readonly Color PassColor = Color.FromArgb(40, 150, 85);
        public static readonly Color FailColor = Color.FromArgb(205, 125, 20);
        public static readonly Color SkipColor = Color.FromArgb(120, 128, 140);
        public static readonly Color HighlightColor = Color.FromArgb(255, 205, 90);
        public static readonly Color InkColor = Color.FromArgb(60, 38, 0);

        /// <summary>
        /// Read on every access, so items built after a theme change get the matching variant,
        /// while items already built keep the Color value they copied.
        /// </summary>
        public static Color LinkColor
        {
            get
            {
                if (!ThemeColors.IsDarkTheme())
                    return Color.FromArgb(30, 90, 200);
                return Color.FromArgb(110, 170, 255);
            }
        }

        /// <summary>
        /// Theme-dependent like LinkColor; used for parameter types and return text.
        /// </summary>
        public static Color CodeColor
        {
            get
            {
                if (!ThemeColors.IsDarkTheme())
                    return Color.FromArgb(21, 115, 130);
                return Color.FromArgb(86, 200, 200);
            }
        }

        /// <summary>
        /// Usable text width: the panel width minus both margins and scale(4), but never below
        /// scale(60). At scale 1, a 400px panel gives 376, while a 50px panel gives 60 instead of
        /// 26.
        /// </summary>
        private int ContentWidth => Math.Max(this.scale(60), this.panelWidth - this.margin * 2 - this.scale(4));

        /// <summary>
        /// The fields must be set before AddEntry runs, because every helper reads graphics, fonts,
        /// scale and margin. A null canLink falls back to rejecting all links, so related commands
        /// render muted. topicFavoriteToken drives the banner and showSyntaxCopy the action chips.
        /// </summary>
        public static EntryLayout Create(
            HelpEntry entry, Graphics graphics, int panelWidth,
            FontSet fonts, Func<int, int> scale,
            Func<string, bool> canLink, string topicFavoriteToken = null,
            bool showSyntaxCopy = false)
        {
            var builder = new EntryLayout();
            builder.graphics = graphics;
            builder.fonts = fonts;
            builder.scale = scale;
            builder.panelWidth = panelWidth;
            builder.margin = scale(10);
            builder.cursorY = scale(10);   // top margin 보강
            builder.linkFilter = canLink ?? RejectAllHelpTokenLinks;
            builder.bannerText = topicFavoriteToken;
            builder.showActions = showSyntaxCopy;
            builder.AddEntry(entry);
            builder.TotalHeight = builder.cursorY + scale(10);
            return builder;
        }
        // ─────────────────────────────────────────────────────────────
        //  내부 구현
        // ─────────────────────────────────────────────────────────────
        private void AddEntry(HelpEntry entry)
        {
            // A section that is blank or empty is skipped entirely, header included, so cursorY
            // only grows for content that is present.
            if (!string.IsNullOrWhiteSpace(this.bannerText))
                this.AddBanner(this.bannerText);

            this.AddMetaTags(entry);

            // 개요
            if (!string.IsNullOrWhiteSpace(entry.Summary))
                this.AddParagraph(StringTable.GetString1473(),
                         entry.Summary, this.fonts.SummaryFont, ThemeColors.GetWindowTextColor(), this.scale(6));

            // 설명
            if (!string.IsNullOrWhiteSpace(entry.Description))
                this.AddParagraph(StringTable.GetString1474(),
                         entry.Description, this.fonts.DescriptionFont, ThemeColors.GetWindowTextColor(), this.scale(8));

            // 구문
            if (entry.Syntax.Count > 0)
            {
                // The header's title rectangle is kept so the copy chip can be right-aligned on
                // the same row.
                var sectionHeaderRect = this.AddSectionHeader(StringTable.GetString1475(),
                                                StringTable.GetString1476());

                // The chip takes its position from the header row, so it does not move cursorY;
                // its copy text joins all syntax lines with a string-table separator.
                if (this.showActions)
                    this.AddActionChips(sectionHeaderRect, StringTable.GetString1475(),
                            new[] { Tuple.Create(StringTable.LoadString431(),
                                      StringTable.GetString1477(),
                                      string.Join(StringTable.Text331(), entry.Syntax)) });

                this.AddCodeBlock(StringTable.GetString1475(), entry.Syntax);
            }

            // 인수
            if (entry.Parameters.Count > 0)
            {
                var parametersHeader = StringTable.GetString1478();
                var parameterIcon    = StringTable.GetString1479();
                var count            = entry.Parameters.Count;
                // The header text is the icon, the parameter count and a suffix concatenated; for
                // example, three parameters put "3" between icon and suffix.
                this.AddSectionHeader(parametersHeader, parameterIcon + count.ToString() + StringTable.Text244());
                foreach (var param in entry.Parameters)
                    this.AddParameter(param);
                // Extra gap after the last parameter, on top of each parameter's own trailing
                // scale(4).
                this.cursorY += this.scale(4);
            }

            // 반환값
            if (!string.IsNullOrWhiteSpace(entry.Returns))
            {
                this.AddSectionHeader(StringTable.GetString1480(), StringTable.GetString1481());
                // The return text reuses the header's label as its Kind and is drawn in CodeColor.
                this.AddParagraph(StringTable.GetString1480(), entry.Returns,
                        this.fonts.DescriptionFont, CodeColor, this.scale(8));
            }

            // 예제
            if (entry.Example != null && !string.IsNullOrWhiteSpace(entry.Example.Sql))
            {
                // Entered only when Example exists and its Sql is non-blank; a result or status
                // without Sql shows nothing.
                var exampleHeaderRect = this.AddSectionHeader(StringTable.GetString1482(),
                                                StringTable.GetString1483());

                if (this.showActions)
                {
                    // The same token replacement is applied here and to the displayed lines, so
                    // both chips copy exactly what the block shows.
                    var copySql = entry.Example.Sql.Replace(StringTable.GetString775(), StringTable.Text331());
                    this.AddActionChips(exampleHeaderRect, StringTable.GetString1482(), new[]
                    {
                        Tuple.Create(StringTable.LoadString431(), StringTable.GetString1484(), copySql),
                        Tuple.Create(StringTable.GetString1485(), StringTable.GetString1486(), copySql),
                    });
                }

                // After the replacement the SQL is split on '\n' only, giving one code line per
                // piece, and each piece may still wrap inside the block.
                this.AddCodeBlock(StringTable.GetString1482(),
                        entry.Example.Sql.Replace(StringTable.GetString775(), StringTable.Text331()).Split(new[] { '\n' }));

                if (!string.IsNullOrWhiteSpace(entry.Example.Result))
                {
                    // The label is placed at the current cursor without advancing it, so the
                    // result text below shares its row.
                    this.AddText(StringTable.Text269(),
                            StringTable.GetString1487(),
                            this.fonts.ResultFont, ThemeColors.GetMutedTextColor(), this.margin, this.cursorY,
                            kwHelpSingleLineValueTextFlags);

                    // The label's unwrapped width becomes the left offset of the result, which
                    // wraps in ContentWidth minus that width. For example, ContentWidth 376 with a
                    // 50px label leaves 326px, and Measure raises any limit under scale(20) up to
                    // scale(20).
                    var labelSizeR = this.Measure(StringTable.GetString1487(), this.fonts.ResultFont);
                    var labelWidthR = labelSizeR.Width;
                    var resultTextSize = this.Measure(entry.Example.Result, this.fonts.DescriptionFont,
                                 this.ContentWidth - labelWidthR, kwHelpWrapPreserveTextFlags);
                    var resultH = resultTextSize.Height;

                    this.Items.Add(new TextBlock
                    {
                        Kind      = StringTable.Text269(),
                        Text      = entry.Example.Result,
                        Font      = this.fonts.DescriptionFont,
                        ForeColor = ThemeColors.GetWindowTextColor(),
                        Flags     = kwHelpWrapPreserveTextFlags,
                        Bounds    = new Rectangle(this.margin + labelWidthR, this.cursorY, this.ContentWidth - labelWidthR, resultH),
                    });
                    // The cursor advances by the wrapped result height plus scale(6).
                    this.cursorY += resultH + this.scale(6);
                }

                // The badge follows the SQL and the optional result, whatever the status is.
                this.AddExampleBadge(entry.Example);
            }

            // 노트
            if (entry.Notes.Count > 0)
            {
                this.AddSectionHeader(StringTable.Text41(), StringTable.GetString1488());
                foreach (var note in entry.Notes)
                {
                    // Each note is a bullet column scale(12) wide followed by the note text
                    // wrapped in the rest of ContentWidth; the bullet takes the text's height so
                    // both share one row.
                    var noteBulletWidth = this.scale(12);
                    var noteTextSize = this.Measure(note, this.fonts.DescriptionFont,
                                 this.ContentWidth - noteBulletWidth, kwHelpWrapPreserveTextFlags);
                    var textH = noteTextSize.Height;

                    this.Items.Add(new TextBlock
                    {
                        Kind      = StringTable.Text41(),
                        Text      = StringTable.GetString1489(),
                        Font      = this.fonts.DescriptionFont,
                        ForeColor = ThemeColors.GetMutedTextColor(),
                        Flags     = kwHelpSingleLineValueTextFlags,
                        Bounds    = new Rectangle(this.margin + this.scale(2), cursorY, noteBulletWidth, textH),
                    });
                    this.Items.Add(new TextBlock
                    {
                        Kind      = StringTable.Text41(),
                        Text      = note,
                        Font      = this.fonts.DescriptionFont,
                        ForeColor = ThemeColors.GetWindowTextColor(),
                        Flags     = kwHelpWrapPreserveTextFlags,
                        Bounds    = new Rectangle(this.margin + noteBulletWidth, cursorY, ContentWidth - noteBulletWidth, textH),
                    });
                    // scale(3) separates notes, and scale(4) more follows the list.
                    this.cursorY += textH + this.scale(3);
                }
                this.cursorY += this.scale(4);
            }

            // 관련 명령
            if (entry.SeeAlso.Count > 0)
            {
                this.AddSectionHeader(StringTable.GetString1490(), StringTable.GetString1491());

                // Flow layout: names go left to right at xCursor and wrap to a new row of height
                // lineH when the next one would pass the right edge.
                var xCursor    = this.margin;
                var separator  = StringTable.GetString1492();
                // The row height is the separator string's single-line height plus scale(3), so
                // all names share one row height whatever their own size.
                var lineH      = this.Measure(separator, this.fonts.DescriptionFont).Height + this.scale(3);

                foreach (var cmd in entry.SeeAlso)
                {
                    // The xCursor > margin test means the first name on a row is never pushed
                    // down, even when it is wider than ContentWidth, so an over-long name cannot
                    // create an empty row. For example, with margin 10, ContentWidth 376, xCursor
                    // 300 and a 100px name, 400 > 386, so the name moves to a new row at x 10.
                    var cmdWidth = this.Measure(cmd, this.fonts.DescriptionFont).Width;
                    // 줄 끝을 넘으면 다음 줄로
                    if (xCursor > this.margin && xCursor + cmdWidth > this.margin + this.ContentWidth)
                    {
                        xCursor  = this.margin;
                        this.cursorY  += lineH;
                    }
                    // Only names the filter accepts become links, in LinkColor with LinkTarget set
                    // to the name; the rest are muted and have no target.
                    bool canLink = this.linkFilter(cmd);
                    Items.Add(new TextBlock
                    {
                        Kind       = StringTable.GetString1490(),
                        Text       = cmd,
                        Font       = this.fonts.DescriptionFont,
                        Flags      = kwHelpSingleLineValueTextFlags,
                        Bounds     = new Rectangle(xCursor, this.cursorY, cmdWidth, lineH - this.scale(3)),
                        ForeColor  = canLink ? LinkColor : ThemeColors.GetMutedTextColor(),
                        IsLink     = canLink,
                        LinkTarget = canLink ? cmd : null,
                    });
                    // Each name is followed by a fixed scale(14) horizontal gap; no separator item
                    // is drawn between names.
                    xCursor += cmdWidth + this.scale(14);
                }

                // With actions on and at least one linkable name, a trailing label in LabelFont is
                // appended after the names, using the same wrap rule and shifted down scale(1).
                if (showActions && entry.SeeAlso.Any(this.linkFilter))
                {
                    var separatorSize = Measure(StringTable.GetString1493(), this.fonts.LabelFont);
                    var separatorWidthLocal = separatorSize.Width;
                    if (xCursor > margin && xCursor + separatorWidthLocal > margin + ContentWidth)
                    {
                        xCursor = margin;
                        this.cursorY += lineH;
                    }
                    Items.Add(new TextBlock
                    {
                        Kind      = StringTable.GetString1490(),
                        Text      = StringTable.GetString1493(),
                        Font      = this.fonts.LabelFont,
                        Flags     = kwHelpSingleLineValueTextFlags,
                        Bounds    = new Rectangle(xCursor, cursorY + this.scale(1), separatorWidthLocal, lineH - this.scale(3)),
                        ForeColor = ThemeColors.GetMutedTextColor(),
                    });
                }
                // Closes the last row; until here cursorY still points at that row's top.
                this.cursorY += lineH;
            }
        }

        // ── 상단 구분선/식별 정보 ────────────────────────────────────
        private void AddBanner(string entryFavoriteToken)
        {
            // The banner text is a string-table prefix plus the token, wrapped within ContentWidth
            // less padding on both sides; the box height is that text height plus padding above
            // and below.
            var bannerLine = StringTable.GetString1494() + entryFavoriteToken;
            var padding    = this.scale(6);
            var textSize   = TextRenderer.MeasureText(graphics, bannerLine, this.fonts.SummaryFont,
                new Size(ContentWidth - padding * 2, int.MaxValue),
                TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
            var boxRect    = new Rectangle(this.margin, this.cursorY, ContentWidth, textSize.Height + padding * 2);

            // The inset bounds given here are overwritten right after, so the stored item covers
            // the whole box, padding included.
            Items.Add(new TextBlock
            {
                Kind      = StringTable.GetString1495(),
                IsBox     = true,
                Text      = bannerLine,
                Font      = this.fonts.SummaryFont,
                ForeColor = InkColor,
                BackColor = HighlightColor,
                Flags     = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding,
                Bounds    = new Rectangle(boxRect.X + padding, boxRect.Y,
                                          boxRect.Width - padding * 2, boxRect.Height),
            });
            // 전체 박스 영역
            Items[Items.Count - 1].Bounds = boxRect;

            // Leaves a scale(8) gap below the banner.
            this.cursorY += boxRect.Height + this.scale(8);
        }

        private void AddMetaTags(HelpEntry entry)
        {
            // Collects version, platform and deprecation labels in a fixed order; Since and
            // CompatLevel merge into one label when both exist, and otherwise CompatLevel gets its
            // own wording.
            var labels = new List<string>();
            if (!string.IsNullOrWhiteSpace(entry.Since))
                labels.Add(StringTable.GetString1496() + entry.Since
                           + (entry.CompatLevel.HasValue ? StringTable.GetString1497() + entry.CompatLevel.Value.ToString() + StringTable.GetString1498() : string.Empty));
            else if (entry.CompatLevel.HasValue)
                labels.Add(StringTable.GetString1499() + entry.CompatLevel.Value.ToString() + StringTable.GetString1500());

            if (!string.IsNullOrWhiteSpace(entry.Platform))
                labels.Add(entry.Platform);

            if (!string.IsNullOrWhiteSpace(entry.Until))
                labels.Add(entry.Until);

            if (!string.IsNullOrWhiteSpace(entry.Deprecated))
                labels.Add(StringTable.GetString1501() + entry.Deprecated);

            // Each label becomes its own paragraph in the muted label font, scale(2) apart; the
            // extra scale(6) below is added only when at least one label was emitted.
            foreach (var lbl in labels)
                this.AddParagraph(StringTable.GetString1502(), lbl, this.fonts.LabelFont, ThemeColors.GetMutedTextColor(), this.scale(2));

            if (labels.Count > 0) this.cursorY += this.scale(6);
        }

        // ── 텍스트 크기 계산 헬퍼 ────────────────────────────────────
        private Size Measure(string text, Font font)
        {
            // Unbounded single-line size, used for the widths of names, labels and chips and for
            // the heights of one-row items.
            return TextRenderer.MeasureText(graphics, text, font,
                new Size(int.MaxValue, int.MaxValue),
                kwHelpSingleLineValueTextFlags);
        }

        private Size Measure(string text, Font font, int maxWidth,
                      TextFormatFlags flags)
        {
            // Wrapped measurement: a null or empty text is measured as a string-table substitute
            // instead, and the width limit is raised to at least scale(20), so a narrow or
            // negative remainder still gives a usable height.
            return TextRenderer.MeasureText(graphics,
                string.IsNullOrEmpty(text) ? StringTable.Text311() : text,
                font,
                new Size(Math.Max(this.scale(20), maxWidth), int.MaxValue), flags);
        }

        // ── 단일 텍스트 블록 항목 생성 ───────────────────────────────
        private void AddText(string section, string text, Font font,
                       Color color, int x, int y,
                       TextFormatFlags flags)
        {
            // The size always comes from the unbounded single-line Measure, whatever flags are
            // passed; the flags only reach the item. cursorY is not moved, so callers advance it
            // themselves.
            var size = Measure(text, font);
            Items.Add(new TextBlock
            {
                Kind      = section,
                Text      = text,
                Font      = font,
                ForeColor = color,
                Flags     = flags,
                Bounds    = new Rectangle(x, y, size.Width, size.Height),
            });
        }

        // ── 자동 줄바꿈 텍스트 블록 ─────────────────────────────────
        private void AddParagraph(string section, string text, Font font,
                       Color color, int gap)
        {
            // Spans the full ContentWidth at the left margin; the cursor then advances by the
            // wrapped height plus the caller's gap.
            var height = this.Measure(text, font, this.ContentWidth, kwHelpWrapPreserveTextFlags).Height;
            Items.Add(new TextBlock
            {
                Kind      = section,
                Text      = text,
                Font      = font,
                ForeColor = color,
                Flags     = kwHelpWrapPreserveTextFlags,
                Bounds    = new Rectangle(this.margin, this.cursorY, this.ContentWidth, height),
            });
            this.cursorY += height + gap;
        }

        // ── 섹션 헤더 (제목 + 하단 구분선) ─────────────────
        private Rectangle AddSectionHeader(string section, string title)
        {
            // The title height comes from LabelFont, and the title is stored upper-cased with the
            // invariant culture. A 1px rule sits scale(1) below the title, inside the scale(5)
            // that the cursor skips afterwards.
            var lineH = Measure(title, this.fonts.LabelFont).Height;
            var titleRect = new Rectangle(this.margin, this.cursorY, ContentWidth, lineH);

            // 제목
            Items.Add(new TextBlock
            {
                Kind      = section,
                Text      = title.ToUpperInvariant(),
                Font      = this.fonts.LabelFont,
                ForeColor = ThemeColors.GetMutedTextColor(),
                Flags     = kwHelpSingleLineValueTextFlags,
                Bounds    = titleRect,
            });
            // 구분선
            Items.Add(new TextBlock
            {
                Kind      = section,
                IsRule    = true,
                ForeColor = ThemeColors.GetControlEdgeColor(),
                Bounds    = new Rectangle(this.margin, this.cursorY + lineH + this.scale(1), this.ContentWidth, 1),
            });
            this.cursorY += lineH + this.scale(5);
            // The title rectangle is returned so AddActionChips can anchor to this row.
            return titleRect;
        }

        // ── 복사 chip 푸터 (제목 줄 우측) ──────────────────────────────
        // actions: Item1=라벨, Item2=툴팁, Item3=대상 텍스트 — 마지막 항목부터 오른쪽 끝에 배치
        private void AddActionChips(Rectangle titleRect, string entryFavoriteToken,
                        Tuple<string, string, string>[] actions)
        {
            // Chips are laid out right to left from the title's right edge, each as wide as its
            // label plus scale(8) per side and separated by scale(5). For example, with Right at
            // 386, a last chip of width 50 and a first chip of width 40, the last spans 336–386
            // and the first spans 291–331.
            var rightX   = titleRect.Right;
            var hPad     = this.scale(8);
            var gap      = this.scale(5);
            var height   = titleRect.Height + this.scale(4);

            for (int i = actions.Length - 1; i >= 0; i--)
            {
                var width = this.Measure(actions[i].Item1, this.fonts.LabelFont).Width + hPad * 2;
                // Chips start scale(2) above the title and are scale(4) taller, so they straddle
                // the title row without moving cursorY.
                var rect  = new Rectangle(rightX - width, titleRect.Y - this.scale(2),
                                          width, height);
                // Item2 goes to Hint and Item3, the text to copy, to Tooltip; Kind takes the
                // caller's section name.
                Items.Add(new TextBlock
                {
                    Kind        = entryFavoriteToken,
                    IsBox       = true,
                    IsSyntaxTag = true,
                    Text        = actions[i].Item1,
                    Font        = this.fonts.LabelFont,
                    ForeColor   = ThemeColors.GetWindowTextColor(),
                    BackColor   = ThemeColors.GetControlShadeColor(),
                    Flags       = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding,
                    Bounds      = rect,
                    Hint        = actions[i].Item2,
                    Tooltip     = actions[i].Item3,
                });
                rightX = rect.Left - gap;
            }
        }

        // ── 코드 블록 ────────────────────────
        private void AddCodeBlock(string section, IEnumerable<string> lines)
        {
            // Lines are inset by pad on each side and wrap within blockW, while the background
            // spans the full ContentWidth.
            var pad      = this.scale(6);
            var blockW   = this.ContentWidth - pad * 2;
            var blockX   = this.margin;
            var startY   = this.cursorY;

            // 블록 배경 (나중에 높이 정해지면 그림)
            var bgChunkIndex = Items.Count;
            // A null slot is reserved so the background sits ahead of its lines in Items; it is
            // replaced below once the total height is known, and nothing here reads Items in
            // between.
            Items.Add(null); // placeholder

            var contentY = startY + pad;
            foreach (var line in lines)
            {
                // One string-table token is replaced by another before measuring, so measured and
                // stored text agree.
                var displayLine = line.Replace(StringTable.GetString1503(), StringTable.GetString1504());
                var lineH       = this.Measure(displayLine, this.fonts.SyntaxFont, blockW, kwHelpWrapPreserveTextFlags).Height;
                Items.Add(new TextBlock
                {
                    Kind      = section,
                    Text      = displayLine,
                    Font      = this.fonts.SyntaxFont,
                    ForeColor = ThemeColors.GetWindowTextColor(),
                    Flags     = kwHelpWrapPreserveTextFlags,
                    Bounds    = new Rectangle(blockX + pad, contentY, blockW, lineH),
                });
                contentY += lineH;
            }
            // The background height covers all line heights plus pad above and below. For example,
            // with pad 6, startY 100 and two 15px lines, contentY runs 106, 121, 136 and then 142,
            // giving height 42 and a next cursor of 148.
            contentY += pad;

            // 배경 블록 확정
            Items[bgChunkIndex] = new TextBlock
            {
                Kind      = section,
                BackColor = ThemeColors.GetControlShadeColor(),
                ForeColor = ThemeColors.GetControlEdgeColor(),
                Bounds    = new Rectangle(blockX, startY, this.ContentWidth, contentY - startY),
            };

            this.cursorY = contentY + this.scale(6);
        }

        // ── 매개변수 항목 ────────────────────────────────────────────
        private void AddParameter(HelpParameter param)
        {
            // The first row holds the name, then the type in CodeColor if present, then the
            // optional tag, each placed scale(8) after the previous item's width.
            int xCursor = this.margin;

            // 이름
            var nameSize = Measure(param.Name ?? string.Empty, this.fonts.SummaryFont);
            // A null name is measured as an empty string, but the stored Text is param.Name as it
            // stands.
            Items.Add(new TextBlock
            {
                Kind      = StringTable.GetString1478(),
                Text      = param.Name,
                Font      = this.fonts.SummaryFont,
                ForeColor = ThemeColors.GetWindowTextColor(),
                Flags     = kwHelpSingleLineValueTextFlags,
                Bounds    = new Rectangle(xCursor, cursorY, nameSize.Width,
                                          nameSize.Height),
            });
            xCursor += nameSize.Width + scale(8);

            // 타입
            if (!string.IsNullOrWhiteSpace(param.Type))
            {
                var typeSize = Measure(param.Type, this.fonts.DescriptionFont);
                Items.Add(new TextBlock
                {
                    Kind      = StringTable.GetString1478(),
                    Text      = param.Type,
                    Font      = this.fonts.DescriptionFont,
                    ForeColor = CodeColor,
                    Flags     = kwHelpSingleLineValueTextFlags,
                    Bounds    = new Rectangle(xCursor, cursorY, typeSize.Width,
                                              typeSize.Height),
                });
                xCursor += typeSize.Width + scale(8);
            }

            // (선택) 표시
            if (param.Optional)
            {
                var optTag  = StringTable.GetString1505();
                var optSize = Measure(optTag, this.fonts.ResultFont);
                Items.Add(new TextBlock
                {
                    Kind      = StringTable.GetString1478(),
                    Text      = optTag,
                    Font      = this.fonts.ResultFont,
                    ForeColor = ThemeColors.GetMutedTextColor(),
                    Flags     = kwHelpSingleLineValueTextFlags,
                    Bounds    = new Rectangle(xCursor, cursorY,
                                              optSize.Width, optSize.Height),
                });
            }

            // Only the name's height advances the row, so the type and the tag are top-aligned on
            // it.
            this.cursorY += nameSize.Height + scale(1);

            // 설명 (들여쓰기)
            if (!string.IsNullOrWhiteSpace(param.Text))
            {
                // The description goes below on its own wrapped line, indented scale(10), with no
                // gap beyond its height; scale(4) then separates parameters.
                int indentX = this.scale(10);
                var textH   = this.Measure(param.Text, this.fonts.DescriptionFont,
                                     ContentWidth - indentX,
                                     kwHelpWrapPreserveTextFlags).Height;
                Items.Add(new TextBlock
                {
                    Kind      = StringTable.GetString1478(),
                    Text      = param.Text,
                    Font      = this.fonts.DescriptionFont,
                    ForeColor = ThemeColors.GetWindowTextColor(),
                    Flags     = kwHelpWrapPreserveTextFlags,
                    Bounds    = new Rectangle(margin + indentX, cursorY, ContentWidth - indentX,
                                              textH),
                });
                this.cursorY += textH;
            }

            this.cursorY += this.scale(4);
        }

        // ── 예제 상태 뱃지 ────────────────────────────────────
        private void AddExampleBadge(HelpExample example)
        {
            // 응답 상태 뱃지
            string badgeText;
            Color badgeColor;
            // Status is compared against two string-table values, and any other value, null
            // included, takes the last branch with fixed text and SkipColor. The first branch
            // appends the upper-cased server or a fallback, the second the upper-cased reason or
            // nothing.
            if (example.Status == StringTable.GetString1506())
            {
                badgeText  = StringTable.GetString1507() + (string.IsNullOrWhiteSpace(example.Server) ? StringTable.GetString1508() : example.Server.ToUpperInvariant());
                badgeColor = PassColor;
            }
            else if (example.Status == StringTable.GetString1509())
            {
                badgeText  = StringTable.GetString1510() + (example.Reason ?? string.Empty).ToUpperInvariant();
                badgeColor = FailColor;
            }
            else
            {
                badgeText  = StringTable.GetString1511();
                badgeColor = SkipColor;
            }

            // The text wraps within ContentWidth less scale(8); the box is the text size plus
            // scale(10) in width and scale(4) in height, with the width capped at ContentWidth.
            var badgeSize = TextRenderer.MeasureText(graphics, badgeText, this.fonts.LabelFont,
                new Size(ContentWidth - this.scale(8), int.MaxValue),
                kwHelpWrapPreserveTextFlags);

            var badgeRect = new Rectangle(this.margin, this.cursorY,
                                           Math.Min(ContentWidth, badgeSize.Width + this.scale(10)),
                                           badgeSize.Height + this.scale(4));
            this.Items.Add(new TextBlock
            {
                Kind      = StringTable.GetString1512(),
                IsBox     = true,
                Text      = badgeText,
                Font      = this.fonts.LabelFont,
                ForeColor = Color.White,
                BackColor = badgeColor,
                Flags     = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding,
                Bounds    = badgeRect
            });
            // scale(10) below the badge closes the example section.
            this.cursorY += badgeRect.Height + this.scale(10);
        }

        /// <summary>
        /// Default link filter used when Create receives none, so every related command renders
        /// unlinked.
        /// </summary>
        private static bool RejectAllHelpTokenLinks(string candidate) => false;
    }
}
