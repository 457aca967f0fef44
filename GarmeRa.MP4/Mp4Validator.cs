using System.ComponentModel.Composition;
using Elnenor.QuickCut.Models;
using Elnenor.QuickCut.Utils;
using Elnenor.QuickCut.Validation;

namespace GarmeRa.MP4
{
    [Export(typeof(IValidator))]
    public class MP4VideoFormatValidator : IValidator
    {
        public ValidationResult Validate(ProjectProperties projectProperties, MediaInformation file)
        {
            return ValidationResult.OK;
        }
    }
}
