/*
 * Contract that reads a ProjectFileModel from a file and writes one back.
 */
using Elnenor.QuickCut.Models;

namespace Elnenor.QuickCut.Core
{
    public interface IProjectFilePersister
    {
        ProjectFileModel Load(string fileName);
        void Save(ProjectFileModel projectFileModel,string fileName);
    }
}
