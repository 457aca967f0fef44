/*
 * Holds the recent-project list in memory, reading it once in the constructor from an XML file.
 * Every AddOrIncrease or Remove rewrites the whole file, while GetRecents reads only memory. The
 * class is exported through MEF as IRecentProjectsController.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Elnenor.QuickCut.Config;
using Elnenor.QuickCut.Core;

namespace Elnenor.QuickCut.Utils
{
    /// <summary>
    /// Keeps the project files opened or saved, with how many times each was used, in the user's
    /// application data folder.
    /// </summary>
    [Export(typeof(IRecentProjectsController))]
    public class RecentProjectsController : IRecentProjectsController
    {
        /// <summary>
        /// A fixed path under the roaming application data folder, shared by every instance.
        /// </summary>
        private static readonly string s_fileName = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Elnenor.QuickCut.Recents.xml");

        private readonly XmlSerializer m_serializer = new XmlSerializer(typeof(List<RecentProject>));
        private readonly List<RecentProject> m_recents;

        public RecentProjectsController()
        {
            if (File.Exists(s_fileName))
            {
                try
                {
                    using (var stream = File.OpenRead(s_fileName))
                    {
                        // Only InvalidOperationException is caught, which XmlSerializer throws for
                        // malformed XML; I/O errors while opening the file still propagate.
                        m_recents = (List<RecentProject>)m_serializer.Deserialize(stream);
                    }
                }
                catch (InvalidOperationException)
                {
                    // a corrupt or truncated list starts over
                    m_recents = new List<RecentProject>();
                }
            }
            else
            {
                m_recents = new List<RecentProject>();
            }
        }

        public void AddOrIncrease(string filePath)
        {
            // Paths are compared with ordinal, case-sensitive string equality, so differently
            // cased paths become separate entries.
            var recent = m_recents.FirstOrDefault(r => r.FilePath == filePath);
            if (recent == null)
            {
                recent = new RecentProject { FilePath = filePath };
                m_recents.Add(recent);
            }

            recent.Count++;
            Store();
        }

        public void Remove(string filePath)
        {
            // RemoveAll drops every entry with this path; an unknown path still rewrites the file.
            m_recents.RemoveAll(r => r.FilePath == filePath);
            Store();
        }

        public string[] GetRecents(int count)
        {
            // With counts A=3, B=5 and C=1 and a count of 2, this yields B then A. The stable sort
            // keeps insertion order on ties, a count above the list size returns everything, and
            // zero or less returns nothing.
            return m_recents.OrderByDescending(r => r.Count).Take(count).Select(r => r.FilePath).ToArray();
        }

        private void Store()
        {
            // CreateDirectory does nothing if the folder exists; File.Create truncates the old
            // file, so the full list is written each time.
            Directory.CreateDirectory(Path.GetDirectoryName(s_fileName));
            using (var stream = File.Create(s_fileName))
            {
                m_serializer.Serialize(stream, m_recents);
            }
        }
    }
}
