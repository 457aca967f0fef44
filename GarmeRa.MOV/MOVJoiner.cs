using System;
using System.IO;
using System.Threading;
using System.ComponentModel.Composition;
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.Models;
using Elnenor.QuickCut;
using Elnenor.QuickCut.Utils;
using Elnenor.Media.Quicktime;
using log4net;

namespace GarmeRa.MOV
{
    [VideoJoiner(AllowedExtensions = new[] { ".mov" }, ProjectFormat = "MOV", MediaInfoFormats = new[] { "MOV" })]
    public class MOVJoiner : IVideoJoiner
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(MOVJoiner));

        [Import]
        private IMediaInfoExtractor m_infoExtractor;
        ObmenoQtTrimmer m_Editor = null; 

        public event EventHandler<JoinerProgressEventArgs> Progress;
        public event EventHandler<JoinerErrorEventArgs> Error;

        public JoinResult Join(JoinListItem[] joinList, string targetPath, CancellationToken cancellationToken)
        {
            QT_ERROR _errorCode = QT_ERROR.Success;
            try
            {
                m_Editor = new ObmenoQtTrimmer();
                m_Editor.OnProgress += new ProgressEvent(m_Editor_OnProgress);

                cancellationToken.Register(() =>
                {
                    try
                    {
                        _errorCode = m_Editor.Stop();
                    }
                    catch { }
                });

                //ignore canceled job
                if (cancellationToken.IsCancellationRequested)
                {
                    return JoinResult.Cancelled();
                }
                JoinListItem item = joinList[0];

                //commence trim
                _errorCode = m_Editor.Trim(item.Source, targetPath, item.IN / TimeCode.DSMultiplier, item.OUT / TimeCode.DSMultiplier);

                //an operation can be cancelled through cancellationToken
                if (cancellationToken.IsCancellationRequested)
                {
                    //since a file is created along the way, there might be need to delete unwanted artifact
                    try
                    {
                        System.IO.File.Delete(targetPath);
                    }
                    catch(Exception ex)
                    {
                        logger.Error("MOV Join:", ex);

                    }
                    return JoinResult.Cancelled();
                }
                if(_errorCode != QT_ERROR.Success)
                {
                    string _msg = "MOV Join Error code:" + _errorCode.ToString();
                    logger.Error(_msg);
                    return JoinResult.Error(_msg);
                }

            }
            catch (Exception e)
            {
                logger.Error("MOV Join:", e);

                return JoinResult.Error(e.Message);
            }
            finally
            {
                if (m_Editor != null)
                {
                    m_Editor.OnProgress -= m_Editor_OnProgress;

                    m_Editor.Dispose();
                }
            }
            return JoinResult.Success();
        }

        protected virtual void OnProgress(JoinerProgressEventArgs e)
        {
            var handler = Progress;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnError(JoinerErrorEventArgs e)
        {
            var handler = Error;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        void m_Editor_OnProgress(int _Progress)
        {
            OnProgress(new JoinerProgressEventArgs(JoinerState.Joining, _Progress));
        }
    }
}
