/*
 * Draws a placeholder tile for a project from its name and Guid. Words splits the name into words,
 * and Letters takes up to two initials from them. ColorFor picks a palette color from bytes of the
 * Guid and darkens it until white text has enough contrast. Render fills a rounded square with
 * that color and centers the letters in white. The static palette is the only state, so the same
 * name and Guid always give the same tile.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace TalnoTo.App.Projects;

/// <summary>
/// Simgesi olmayan projeler için baş harfli, renkli bir kare simge üretir.
/// Renk proje kimliğinden türetilir; aynı proje her zaman aynı rengi alır.
/// </summary>
public static class ProjectTile
{
	/// <summary>
	/// Eight colors. The index is taken modulo Palette.Length, so adding or reordering entries
	/// changes the color of existing projects.
	/// </summary>
	private static readonly Color[] Palette =
	{
		Color.FromArgb(0x2B, 0x6C, 0xD9),
		Color.FromArgb(0x1F, 0x8A, 0x70),
		Color.FromArgb(0xC0, 0x62, 0x1B),
		Color.FromArgb(0x8E, 0x44, 0xAD),
		Color.FromArgb(0xB0, 0x3A, 0x48),
		Color.FromArgb(0x2E, 0x86, 0xAB),
		Color.FromArgb(0x6B, 0x7A, 0x99),
		Color.FromArgb(0x4C, 0x9A, 0x2A),
	};

	/// <summary>Proje adı için baş harfler: "ABC Proje" → "AP", "A" → "A".</summary>
	public static string Letters(string name)
	{
		System.Collections.Generic.List<string> words = Words(name);
		// A null or blank name, or one made only of separators, gives "?".
		if (words.Count == 0)
		{
			return "?";
		}
		if (words.Count >= 2)
		{
			// Takes the first letter of the first two words and ignores any later words.
			return char.ToUpperInvariant(words[0][0]) + char.ToUpperInvariant(words[1][0]).ToString();
		}
		string only = words[0];
		// A single word gives one uppercased letter if it is one character long, otherwise an
		// uppercase letter followed by a lowercase one. "sales" gives "Sa".
		return only.Length == 1
			? only.ToUpperInvariant()
			: char.ToUpperInvariant(only[0]) + char.ToLowerInvariant(only[1]).ToString();
	}

	/// <summary>Proje adını ayraçlardan ve büyük harf geçişlerinden kelimelere ayırır.</summary>
	public static System.Collections.Generic.List<string> Words(string name)
	{
		var words = new System.Collections.Generic.List<string>();
		var current = new System.Text.StringBuilder();
		// Null is treated as empty, and outer whitespace is trimmed before splitting.
		string text = (name ?? string.Empty).Trim();

		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (IsSeparator(c))
			{
				Flush(words, current);
				continue;
			}

			// Küçük harf veya rakamdan sonra gelen büyük harf ve kısaltmanın son büyük harfi yeni kelime başlatır.
			if (current.Length > 0 && char.IsUpper(c))
			{
				// This lookup is in range because a non-empty buffer means at least one earlier
				// character was appended. Example: "MyDBTool" splits at D (after y) and at T (B
				// before it, o after it), giving "My", "DB", "Tool". "Sql2Go" gives "Sql2", "Go".
				char prev = text[i - 1];
				bool lowerThenUpper = char.IsLower(prev) || char.IsDigit(prev);
				bool acronymEnd = char.IsUpper(prev) && i + 1 < text.Length && char.IsLower(text[i + 1]);
				if (lowerThenUpper || acronymEnd)
				{
					Flush(words, current);
				}
			}

			current.Append(c);
		}
		Flush(words, current);
		return words;
	}

	private static bool IsSeparator(char c)
	{
		// Only these characters split words, so punctuation such as '.' stays inside a word.
		return c == ' ' || c == '-' || c == '_' || c == '/' || c == '\\' || c == '|' || c == '\t';
	}

	private static void Flush(System.Collections.Generic.List<string> words, System.Text.StringBuilder current)
	{
		if (current.Length > 0)
		{
			words.Add(current.ToString());
		}
		// The buffer is cleared even when it held nothing, so consecutive separators add no empty
		// words.
		current.Clear();
	}

	/// <summary>Projenin rengi kimliğinden seçilir; beyaz yazı okunacak kadar koyulaştırılır.</summary>
	public static Color ColorFor(Guid projectId)
	{
		byte[] bytes = projectId.ToByteArray();
		// Weighted sum of three Guid bytes. For bytes 10, 2 and 1, the sum is 10+6+7=23, and 23 %
		// 8 gives index 7.
		int index = (bytes[0] + bytes[7] * 3 + bytes[15] * 7) % Palette.Length;
		Color color = Palette[index];

		// Each pass blends the original palette color with black using a larger t, rather than
		// building on the previous result. The loop stops once the contrast reaches 4.6 or t
		// reaches 1.
		for (double t = 0; t < 1.0 && global::App.Ui.ColorPalette.ContrastRatio(Color.White, color) < 4.6; t += 0.04)
		{
			color = global::App.Ui.ColorPalette.Blend(Color.Black, Palette[index], t);
		}
		return color;
	}

	/// <summary>Simgeyi çizer (kenarları yuvarlatılmış kare).</summary>
	public static Bitmap Render(string name, Guid projectId, int size)
	{
		var bmp = new Bitmap(size, size);
		using (Graphics g = Graphics.FromImage(bmp))
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

			// A sixth of the size, but never below 3. Size 48 gives 8, and size 12 gives 3.
			int radius = Math.Max(3, size / 6);
			// The bounds are size-1 so the right and bottom arcs stay inside the bitmap.
			using (var path = RoundedRect(new Rectangle(0, 0, size - 1, size - 1), radius))
			using (var fill = new SolidBrush(ColorFor(projectId)))
			{
				g.FillPath(fill, path);
			}

			// Pixel units make the letter height scale with the tile. Size 48 gives about 20 px.
			using (var font = new Font("Segoe UI", size * 0.42f, FontStyle.Bold, GraphicsUnit.Pixel))
			using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
			{
				g.DrawString(Letters(name), font, Brushes.White,
					new RectangleF(0, 0, size, size), format);
			}
		}
		// The caller owns the bitmap and must dispose it.
		return bmp;
	}

	private static GraphicsPath RoundedRect(Rectangle bounds, int radius)
	{
		// Four quarter arcs go clockwise from the top-left corner. The path joins consecutive arcs
		// with straight sides, and CloseFigure closes the last side.
		int diameter = radius * 2;
		var path = new GraphicsPath();
		path.AddArc(bounds.Left, bounds.Top, diameter, diameter, 180, 90);
		path.AddArc(bounds.Right - diameter, bounds.Top, diameter, diameter, 270, 90);
		path.AddArc(bounds.Right - diameter, bounds.Bottom - diameter, diameter, diameter, 0, 90);
		path.AddArc(bounds.Left, bounds.Bottom - diameter, diameter, diameter, 90, 90);
		path.CloseFigure();
		return path;
	}
}
