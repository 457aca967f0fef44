namespace Elnenor.QuickCut.Config
{
    /// <summary>
    /// A project file in the stored list of recent projects, with how many times it was opened or saved.
    /// </summary>
    public class RecentProject
    {
        public string FilePath { get; set; }

        public int Count { get; set; }
    }
}
