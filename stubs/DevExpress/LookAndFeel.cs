// Stand-in for DevExpress.LookAndFeel (not the vendor's code): the look-and-feel only remembers
// the skin and palette names and raises StyleChanged when they change; nothing is repainted and
// system colours come back as they are.
using System;
using System.Drawing;

namespace DevExpress.LookAndFeel
{
    public partial class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();

        public string SkinName { get; private set; } = DevExpress.Skins.SkinManager.DefaultSkinName;

        /// <summary>The palette of the skin, or empty when the skin's default palette is used.</summary>
        public string ActiveSvgPaletteName { get; private set; } = string.Empty;

        public event EventHandler StyleChanged;

        public void SetSkinStyle(string skinName) => SetSkinStyle(skinName, string.Empty);

        public void SetSkinStyle(string skinName, string paletteName)
        {
            skinName = string.IsNullOrEmpty(skinName) ? DevExpress.Skins.SkinManager.DefaultSkinName : skinName;
            paletteName = paletteName ?? string.Empty;
            if (skinName == SkinName && paletteName == ActiveSvgPaletteName) return;
            SkinName = skinName;
            ActiveSvgPaletteName = paletteName;
            StyleChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public static partial class LookAndFeelHelper
    {
        /// <summary>The skin's version of a system colour; plain skins keep the system colour.</summary>
        public static Color GetSystemColor(UserLookAndFeel lookAndFeel, Color color) => color;
    }
}
