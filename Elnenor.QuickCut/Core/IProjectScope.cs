/*
 * Contract for the open project: its playlist, active item, properties, joiners and their
 * capabilities, and a modified flag. Callers change this state through the methods and learn of
 * the outcome through the events, which cover activation, file validation, property changes and
 * join runs.
 */
using System.Collections.Generic;
using Elnenor.QuickCut.Models;
using Elnenor.QuickCut.UI.ViewModels;

namespace Elnenor.QuickCut.Core
{
    public interface IProjectScope
    {
        PlaylistItem ActiveItem { get; }
        List<PlaylistItem> Files { get; }
        ProjectProperties ProjectProperties { get; }
        List<IVideoJoiner> Joiners { get; }
        List<IVideoJoinerCapabilities> JoinerCapabilities { get; }
        bool IsModified { get; }

        event System.EventHandler<PlaylistEventArgs> ActivePlaylistItemChanged;
        /// <summary>
        /// Separate Changing and Changed events let listeners act both before and after the active
        /// item is switched.
        /// </summary>
        event System.EventHandler<PlaylistEventArgs> ActivePlaylistItemChanging;
        event System.EventHandler<FileValidationFailedEventArgs> FileValidationFailed;
        event System.EventHandler<ProjectPropertiesChangedEventArgs> ProjectPropertiesChanged;
        event System.EventHandler<JoinProcessStartedEventArgs> JoinProcessStarted;
        event System.EventHandler<JoinProcessEndedEventArgs> JoinProcessEnded;
        event System.EventHandler FilesChanged;

        /// <summary>
        /// AddFile and RemoveItem return a bool to report whether the playlist was changed.
        /// </summary>
        bool AddFile(string file);
        bool RemoveItem(PlaylistItem item);
        void Apply(ProjectProperties projectProperties);
        void Load(string fileName);
        void Save(string fileName);
        void SetActiveItem(PlaylistItem item);
        bool JoinPlaylist(string outputFileName);
        /// <summary>
        /// JoinRegions takes an explicit list of items, while JoinPlaylist takes only the output
        /// file name.
        /// </summary>
        bool JoinRegions(JoinListItem[] items, string outputFileName);
        void SetDropFrame(bool dropframe);
        IVideoJoinerCapabilities GetJoinerCapabilities();
        string[] GetProjectFormats();

    }
}
