/*
 * Joins segments of AAF sources into one output by feeding them to an Avid cut-join object, and is
 * found as a joiner through its attribute. Join checks the list and files, asks the imported
 * media-info extractor for each item's source files, adds each item with its in and out points in
 * milliseconds, then starts the join and forwards its progress through the Progress event.
 * Cancellation is checked between items and is hooked to abort a running join. The join object is
 * unhooked and disposed in the finally block however Join leaves the try.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using log4net;
using Elnenor.MAM.AVID;
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.Models;
using Elnenor.QuickCut.Utils;

namespace GarmeRa.AAF
{
    [VideoJoiner(AllowedExtensions = new[] { ".aaf" }, ProjectFormat = AAFJoiner.FORMAT_NAME, MediaInfoFormats = new[] { AAFJoiner.FORMAT_NAME })]
    public class AAFJoiner : IVideoJoiner
    {
        public const string FORMAT_NAME = "AAF";

        private static readonly ILog logger = LogManager.GetLogger(typeof(AAFJoiner));

        #region Imports

        // Filled in by MEF composition; Join calls it without a null check, so composition must
        // happen before Join runs.
        [Import]
        private IMediaInfoExtractor m_infoExtractor;
        #endregion

        #region IVideoJoiner Members

        public event EventHandler<JoinerProgressEventArgs> Progress;
        public event EventHandler<JoinerErrorEventArgs> Error;
        public JoinResult Join(JoinListItem[] joinList, string targetPath, CancellationToken cancellationToken)
        {
            if (joinList == null || joinList.Length == 0)
            {
                return JoinResult.Error("No items in the join list");
            }

            //Missing file?
            var missingFile = joinList.FirstOrDefault(x => !File.Exists(x.Source));
            if (missingFile != null)
            {
                return JoinResult.Error(string.Format("File '{0}' is missing", missingFile.Source));
            }

            var _joiner = new ObmenoAvidCutJoin();

            try
            {
                for (int i = 0; i < joinList.Length; i++)
                {
                    var item = joinList[i];
                    var sourceFiles = m_infoExtractor.GetSourceFiles(item.Source);
                    // Fewer than two entries leaves no media beyond the first entry, so one such
                    // item fails the whole join.
                    if (sourceFiles == null || sourceFiles.Count < 2)
                    {
                        return JoinResult.Error(string.Format("Source files for '{0}' could not be found.", item.Source));
                    }

                    //Lets remove the first item since that is the .aaf file itself
                    sourceFiles.RemoveAt(0);

                    // IN and OUT are in ticks; casting to double before dividing by
                    // TicksPerMillisecond (10,000) keeps fractions, e.g. 50,000,000 ticks gives
                    // 5000.0 ms.
                    _joiner.AddSourceFile(item.Source, sourceFiles.ToArray(), (double)item.IN / TimeSpan.TicksPerMillisecond, (double)item.OUT / TimeSpan.TicksPerMillisecond);

                    // The check comes after AddSourceFile, so the current item is still added
                    // before the loop stops.
                    if (cancellationToken.IsCancellationRequested)
                        break;
                }

                bool outputStatus = false;

                string targetName = Path.GetFileNameWithoutExtension(targetPath);
                // The output path is the target without its extension, e.g. D:\out\clip.aaf
                // becomes D:\out\clip.
                string directoryFilePath = Path.Combine(Path.GetDirectoryName(targetPath), targetName);

                if (!cancellationToken.IsCancellationRequested)
                {
                    // Registering only here means cancellation during Start aborts the running
                    // join.
                    cancellationToken.Register(() => _joiner.Abort());
                    _joiner.OnProgress += _joiner_OnProgress;
                    outputStatus = _joiner.Start(directoryFilePath);
                }

                // A false status after cancellation is not reported as an error; the cancellation
                // branch below handles it.
                if (!cancellationToken.IsCancellationRequested)
                {
                    if (!outputStatus)
                    {
                        return JoinResult.Error("Couldn't output segment. Error:" + _joiner.LastError);
                    }
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    try
                    {
                        File.Delete(targetPath);
                    }
                    catch (Exception ex)
                    {
                        logger.Error("AAF Join, target file deletion error:", ex);
                    }


                    return JoinResult.Cancelled();
                }



                // Directory.Delete without the recursive flag removes only an empty Creating
                // folder, and any failure is ignored.
                String tempPath = Path.Combine(directoryFilePath, "Creating");

                if (Directory.Exists(tempPath))
                {
                    try
                    {
                        Directory.Delete(tempPath);
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes an error result; the finally block still runs for this
                // return and for the returns inside the try.
                return JoinResult.Error("Error occured. Error message:" + ex.Message);
            }
            finally
            {
                _joiner.OnProgress -= _joiner_OnProgress;
                _joiner.Dispose();
            }


            return JoinResult.Success();
        }

        // Each integer progress value from the join object is forwarded as a Joining state; with
        // no subscribers nothing is raised.
        void _joiner_OnProgress(int _Progress)
        {
            if (Progress != null) Progress(this, new JoinerProgressEventArgs(JoinerState.Joining, _Progress));
        }

        #endregion
    }
}
