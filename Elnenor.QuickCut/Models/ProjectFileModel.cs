namespace Elnenor.QuickCut.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// What a project file (.qkp) holds: the project's properties and its playlist.
    /// </summary>
    public class ProjectFileModel
    {
        public List<PlaylistItem> Files { get; set; }

        public ProjectProperties Properties { get; set; }
    }
}
