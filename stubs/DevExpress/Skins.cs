// Stand-in for DevExpress.Skins and DevExpress.UserSkins (not the vendor's code): skins are names
// only (each with the palette names it offers); a skin's colours are the system colours.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.LookAndFeel;

namespace DevExpress.Skins
{
    /// <summary>A registered skin: its name and the names of its palettes.</summary>
    public partial class SkinContainer
    {
        internal SkinContainer(string skinName, params string[] palettes)
        {
            SkinName = skinName;
            Palettes = palettes;
        }

        public string SkinName { get; }
        internal IList<string> Palettes { get; }
    }

    public partial class SkinContainerCollection : IEnumerable<SkinContainer>
    {
        private readonly List<SkinContainer> _skins = new List<SkinContainer>();

        public int Count => _skins.Count;
        public SkinContainer this[string name] => _skins.FirstOrDefault(skin => skin.SkinName == name);

        internal void Add(SkinContainer skin)
        {
            if (this[skin.SkinName] == null) _skins.Add(skin);
        }

        public IEnumerator<SkinContainer> GetEnumerator() => _skins.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _skins.GetEnumerator();
    }

    public partial class SkinManager
    {
        internal const string DefaultSkinName = "DevExpress Style";

        private SkinManager()
        {
            foreach (var name in new[] { DefaultSkinName, "DevExpress Dark Style", "Office 2019 Colorful" })
                Skins.Add(new SkinContainer(name));
            foreach (var name in new[] { "Basic", "The Bezier", "WXI" })
                Skins.Add(new SkinContainer(name, "Default", "Light", "Dark"));
        }

        public static SkinManager Default { get; } = new SkinManager();

        public SkinContainerCollection Skins { get; } = new SkinContainerCollection();

        /// <summary>Form title bars follow the skin; nothing to do for plain skins.</summary>
        public static void EnableFormSkins() { }
    }

    /// <summary>Colour names a skin is asked for.</summary>
    public static partial class CommonColors
    {
        public const string Window = "Window";
        public const string WindowText = "WindowText";
        public const string Highlight = "Highlight";
        public const string Control = "Control";
        public const string ControlText = "ControlText";
    }

    public partial class SkinColors
    {
        /// <summary>The colour of that name: a plain skin gives the system colour.</summary>
        public Color GetColor(string name)
        {
            Color color = Color.FromName(name);
            return color.IsKnownColor ? color : Color.Empty;
        }
    }

    public partial class Skin
    {
        internal Skin(string name) { Name = name; }

        public string Name { get; }
        public SkinColors Colors { get; } = new SkinColors();
    }

    public static partial class CommonSkins
    {
        public static Skin GetSkin(UserLookAndFeel lookAndFeel) => new Skin(lookAndFeel.SkinName);
    }
}

namespace DevExpress.UserSkins
{
    /// <summary>Adds the bonus skins to <see cref="DevExpress.Skins.SkinManager"/>.</summary>
    public static partial class BonusSkins
    {
        public static void Register()
        {
            foreach (var name in new[] { "Blue", "Caramel", "Coffee", "Dark Side" })
                DevExpress.Skins.SkinManager.Default.Skins.Add(new DevExpress.Skins.SkinContainer(name));
        }
    }
}
