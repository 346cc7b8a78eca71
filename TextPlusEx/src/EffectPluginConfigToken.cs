using PaintDotNet.Effects;

namespace TextPlusEx
{
    /// <summary>
    /// The settings of the Text+ dialog. A new token holds what a fresh dialog shows; Clone copies
    /// every field.
    /// </summary>
    public class EffectPluginConfigToken : EffectConfigToken
    {
        public string tptext = "";
        public string font = "Arial";
        public decimal size = 20;
        public float aspratio = 1;
        public bool bold;
        public bool italic;
        public byte colorB;
        public byte colorG;
        public byte colorR;
        public bool lspacecheck;
        public int linespace = 30;
        public bool lheadcheck;
        public int linehead;
        public bool mpitchcheck;
        public int munualpitch = 26;
        public bool position;
        public int positionX = 20;
        public int positionY = 20;
        public int equalspace = 200;
        public int rotate;
        public bool canvasclear = true;
        // 0 left, 1 centred, 2 right, 3 justified, 4 vertical (turned), 5 vertical (upright)
        public int style;
    }
}
