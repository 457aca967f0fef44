/*
 * Contract that reads full or general MediaInformation for a file and resolves a main file's
 * source files and play path.
 */
using System.Collections.Generic;

namespace Elnenor.QuickCut.Utils
{
    public interface IMediaInfoExtractor
    {        
        MediaInformation GetInfo(string fileName);
        MediaInformation GetGeneralInfo(string fileName);
        List<string> GetSourceFiles(string mainFilePath);
        string GetPlayPath(string mainFilePath);
    }
}
