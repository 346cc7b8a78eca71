using System.Drawing;

namespace TextPlusEx.Properties
{
    /// <summary>
    /// The dialog's button images, embedded as "TextPlusEx.Properties.&lt;name&gt;.png" and read the
    /// way the other effects read their icons.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap AlignL { get { return new Bitmap(typeof(Resources), "AlignL.png"); } }
        internal static Bitmap AlignC { get { return new Bitmap(typeof(Resources), "AlignC.png"); } }
        internal static Bitmap AlignR { get { return new Bitmap(typeof(Resources), "AlignR.png"); } }
        internal static Bitmap AlignEQ { get { return new Bitmap(typeof(Resources), "AlignEQ.png"); } }
        internal static Bitmap AlignVE { get { return new Bitmap(typeof(Resources), "AlignVE.png"); } }
        internal static Bitmap AlignVJ { get { return new Bitmap(typeof(Resources), "AlignVJ.png"); } }
    }
}
