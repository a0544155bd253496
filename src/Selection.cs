using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace GoonCam
{
    /// <summary>
    /// The frames a command works on: runs of selected frames in ascending order, and the anchor
    /// frame. A command keeps it in the recording's .xml, so it must survive XmlSerializer.
    /// </summary>
    public class Selection
    {
        public int LastSelectedFrame { get; set; }

        public List<Range> SelectedRanges { get; set; }

        /// <summary>
        /// Every selected frame index, range by range.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<int> Indexes
        {
            get { return SelectedRanges.SelectMany(r => Enumerable.Range(r.StartIndex, r.Count)); }
        }

        public Selection()
        {
            SelectedRanges = new List<Range>();
        }

        public void AddRange(int startIndex, int count)
        {
            SelectedRanges.Add(new Range(startIndex, count));
        }

        /// <summary>
        /// The ranges joined by commas, for example "1-2,4".
        /// </summary>
        public override string ToString()
        {
            return string.Join(",", SelectedRanges.Select(r => r.ToString()));
        }
    }
}
