/*
 * View model contract for the playlist: appending, removing and reordering items, loading one, and
 * joining the list. Events report list changes and validation failures.
 */
using System.Collections.Generic;
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.Models;

namespace Elnenor.QuickCut.UI.ViewModels
{
    public interface IFileListViewModel
    {
        event System.EventHandler<FileValidationFailedEventArgs> FileValidationFailed;
        event System.EventHandler FileListChanged;
        List<PlaylistItem> Files { get; }
        void AppendFile(string file);
        void LoadSelectedItem(PlaylistItem fileItem);
        void RemoveItem(PlaylistItem fileItem);
        /// <summary>
        /// MoveUp and MoveDown return a bool to report whether the item moved.
        /// </summary>
        bool MoveUp(PlaylistItem fileItem);
        bool MoveDown(PlaylistItem fileItem);
        bool IsLoaded(PlaylistItem fileItem);
        bool JoinPlaylist();
        IVideoJoinerCapabilities GetVideoJoinerCapabilities();
    }
}
