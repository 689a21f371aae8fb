// Stand-in for DevExpress.Utils.Svg (not the vendor's code): an SVG image keeps its text and
// draws a blank bitmap of the asked size; no SVG renderer stands behind it.
using System.Drawing;
using System.IO;

namespace DevExpress.Utils.Svg
{
    public partial class SvgImage
    {
        public SvgImage() { }

        public SvgImage(Stream stream)
        {
            using (var reader = new StreamReader(stream)) Text = reader.ReadToEnd();
        }

        public string Text { get; set; }

        public static SvgImage FromStream(Stream stream) => new SvgImage(stream);

        public static SvgImage FromFile(string path)
        {
            using (var stream = File.OpenRead(path)) return new SvgImage(stream);
        }

        public Image Render(Size size) => new Bitmap(System.Math.Max(1, size.Width), System.Math.Max(1, size.Height));
    }
}
