/*
 * Contract for recording, removing and listing recently used project paths.
 */
namespace Elnenor.QuickCut.Core
{
    public interface IRecentProjectsController
    {
        void AddOrIncrease(string filePath);
        void Remove(string filePath);
        string[] GetRecents(int count);
    }
}
