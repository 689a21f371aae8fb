using System;
using System.Drawing;

namespace TalnoTo.CustomControls.Toast
{
    public enum ToastType
    {
        Info,
        Success,
        Warning,
        Danger,
        Error = Danger,
        Primary,
        Dark
    }

    public enum ToastAnimation
    {
        Default,
        Fade,
        SlideDown,
        SlideUp,
        SlideLeft,
        SlideRight,
        SlideInOffscreen
    }

    public enum VerticalPosition
    {
        Top,
        Center,
        Bottom
    }

    public enum HorizontalPosition
    {
        Left,
        Center,
        Right
    }

    /// <summary>The colours of one toast kind.</summary>
    public sealed class ToastStyleConfig
    {
        public ToastType Type { get; private set; }
        public Color BackgroundColor { get; private set; }
        public Color BorderColor { get; private set; }
        public Color AccentColor { get; private set; }
        public Color TitleColor { get; private set; }
        public Color TextColor { get; private set; }

        public static ToastStyleConfig GetStyle(ToastType type)
        {
            switch (type)
            {
                case ToastType.Success: return Light(type, Color.FromArgb(40, 167, 69));
                case ToastType.Warning: return Light(type, Color.FromArgb(230, 150, 0));
                case ToastType.Danger: return Light(type, Color.FromArgb(220, 53, 69));
                case ToastType.Primary: return Light(type, Color.FromArgb(0, 102, 204));
                case ToastType.Dark:
                    return new ToastStyleConfig
                    {
                        Type = type,
                        BackgroundColor = Color.FromArgb(43, 45, 49),
                        BorderColor = Color.FromArgb(70, 72, 77),
                        AccentColor = Color.FromArgb(120, 180, 255),
                        TitleColor = Color.White,
                        TextColor = Color.FromArgb(220, 221, 222)
                    };
                default: return Light(ToastType.Info, Color.FromArgb(23, 162, 184));
            }
        }

        private static ToastStyleConfig Light(ToastType type, Color accent)
        {
            return new ToastStyleConfig
            {
                Type = type,
                BackgroundColor = Color.White,
                BorderColor = Color.FromArgb(60, accent),
                AccentColor = accent,
                TitleColor = Color.FromArgb(33, 37, 41),
                TextColor = Color.FromArgb(73, 80, 87)
            };
        }
    }

    /// <summary>A link in a toast's text was clicked; set <see cref="Handled"/> to keep it from opening.</summary>
    public class ToastLinkClickedEventArgs : EventArgs
    {
        public ToastLinkClickedEventArgs(string url)
        {
            Url = url;
        }

        public string Url { get; }
        public bool Handled { get; set; }
    }
}
