namespace Elnenor.QuickCut.Models
{
    /// <summary>
    /// A region (IN to OUT, in seconds) marked on a file's timeline.
    /// </summary>
    public class MarkerRegion
    {
        public MarkerRegion()
        {
        }

        public MarkerRegion(string id, double start, double end)
        {
            ID = id;
            Start = start;
            End = end;
        }

        public string ID { get; set; }

        public double Start { get; set; }

        public double End { get; set; }
    }
}
