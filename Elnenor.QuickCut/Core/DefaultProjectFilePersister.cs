using System.ComponentModel.Composition;
using System.IO;
using System.Xml.Serialization;
using Elnenor.QuickCut.Models;

namespace Elnenor.QuickCut.Core
{
    /// <summary>
    /// Saves and loads project files (.qkp) as XML.
    /// </summary>
    [Export(typeof(IProjectFilePersister))]
    public class DefaultProjectFilePersister : IProjectFilePersister
    {
        public ProjectFileModel Load(string fileName)
        {
            var serializer = new XmlSerializer(typeof(ProjectFileModel));
            using (var stream = File.OpenRead(fileName))
            {
                return (ProjectFileModel)serializer.Deserialize(stream);
            }
        }

        public void Save(ProjectFileModel projectFileModel, string fileName)
        {
            var serializer = new XmlSerializer(typeof(ProjectFileModel));
            using (var stream = File.Create(fileName))
            {
                serializer.Serialize(stream, projectFileModel);
            }
        }
    }
}
