/*
 * Holds one clip entry for joining: source file, IN and OUT positions and frame rate, with
 * ToString putting all four on one readable line.
 */
using Elnenor.QuickCut.Core;

namespace Elnenor.QuickCut.Models
{
    public class JoinListItem
    {
        public string Source { get; set; }
        public long IN { get; set; }
        public long OUT { get; set; }
        public double FrameRate { get; set; }

        override public string ToString()
        {
            return string.Format("File: {0}, IN:{1}, OUT: {2}, FrameRate: {3}", this.Source, this.IN, this.OUT, this.FrameRate);
        }
    }
}
