using Elnenor.QuickCut.Models;
using Elnenor.QuickCut.Utils;

namespace Elnenor.QuickCut.Validation
{
    public interface IValidator
    {
        ValidationResult Validate(ProjectProperties projectProperties, MediaInformation file);
    }
}
