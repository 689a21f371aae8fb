// The texts ClaudeToast reads from DY.Resources; the first commit lacks them.
namespace DY
{
    internal static class Resources
    {
        internal static string ClaudeToast_ClaudeToast_Title => "Notification";
        internal static string ClaudeToast_ClaudeToast_Description => string.Empty;
        /// <summary>Stand-in text measured when the title or description is null.</summary>
        internal static string ClaudeToast_CalculateSize => " ";
        /// <summary>Line breaks that start a new line in a description with links.</summary>
        internal static string ClaudeToast_BuildLinkLayout => "\n";
        internal static string ClaudeToast_BuildLinkLayout_1 => "\r\n";
        /// <summary>Icon glyphs: success, danger, warning, info, primary.</summary>
        internal static string ClaudeToast_GetIconChar => "\u2713";
        internal static string ClaudeToast_GetIconChar_1 => "\u2715";
        internal static string ClaudeToast_GetIconChar_2 => "!";
        internal static string ClaudeToast_GetIconChar_3 => "i";
        internal static string ClaudeToast_GetIconChar_4 => "\u2605";
        internal static string ClaudeToast_InitializeComponent_Name => "ClaudeToast";
        internal static string ClaudeToast_InitializeComponent_Text => "ClaudeToast";
        /// <summary>Image of the question's no button.</summary>
        internal static string Icons_8_32_png => "Icons_8_32.png";
        /// <summary>Image of the question's reply button.</summary>
        internal static string reply_24x24_png => "reply_24x24.png";
    }
}
