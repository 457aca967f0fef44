/*
 * Contracts for joining a list of clips into one target file, with progress and errors reported
 * through events and stopping handled through a CancellationToken. A second contract describes a
 * joiner's project format, allowed extensions and media info formats, and an enum lists joiner
 * states.
 */
using System.Threading;
using Elnenor.MAM.Player;
using Elnenor.QuickCut.Models;
using System;

namespace Elnenor.QuickCut.Core
{
    public interface IVideoJoiner
    {
        event EventHandler<JoinerProgressEventArgs> Progress;
        event EventHandler<JoinerErrorEventArgs> Error;

        JoinResult Join(JoinListItem[] joinList, string targetPath, CancellationToken cancellationToken);        
    }

    public interface IVideoJoinerCapabilities
    {
        string ProjectFormat { get; }
        string[] AllowedExtensions { get; }
        string[] MediaInfoFormats { get; }
    }

    /// <summary>
    /// The states mix run outcomes with phases of a run; Unknown is the default value.
    /// </summary>
    public enum JoinerState
    {
        Unknown,
        Running,
        Finished,
        Errorred,
        Cancelled,
        Joining,
        Video,
        Progress,
        Cancelling,
        Parsing,
    }
}
