using System.Drawing;
using System.IO;
using System.Reflection;

// String and image helpers that ClaudeToast calls (A.r, A.A.z); the first commit lacks them.
namespace A
{
    /// <summary>Key parts and resource prefixes of the toasts.</summary>
    internal static class r
    {
        /// <summary>Prefix of a stacking key for toasts placed on their parent form.</summary>
        internal static string dT() => "form:";

        /// <summary>Prefix of a stacking key for toasts placed on a screen.</summary>
        internal static string dU() => "screen:";

        /// <summary>Separator between the parts of a stacking key.</summary>
        internal static string dV() => "|";

        /// <summary>Prefix of the images embedded in this assembly.</summary>
        internal static string dW() => "TalnoTo.CustomControls.Resources.";
    }

    /// <summary>Loads the images embedded in this assembly.</summary>
    internal static class A
    {
        /// <summary>The embedded image <paramref name="name"/>; a blank 24x24 placeholder when the art is missing.</summary>
        internal static Image z(string name)
        {
            using (Stream stream = typeof(A).Assembly.GetManifestResourceStream(name))
            {
                if (stream == null) return new Bitmap(24, 24);
                using (var image = Image.FromStream(stream))
                {
                    return new Bitmap(image);
                }
            }
        }
    }
}
