/*
 * Per-frame record serialized to XML; Selected is marked XmlIgnore, so only FileIndex, Visible and
 * Delay persist.
 */
using System.Xml.Serialization;

namespace GoonCam
{
    public class FrameInfo
    {
        public int FileIndex { get; set; }
        public bool Visible { get; set; }
        public int Delay { get; set; }
        [XmlIgnore]
        public bool Selected { get; set; }

        public FrameInfo()
        {
        }
    }
}
