using Elnenor.QuickCut;
using Elnenor.QuickCut.Models;
using Elnenor.QuickCut.Utils;
using Elnenor.QuickCut.Validation;
using System.ComponentModel.Composition;

namespace GarmeRa.MOV
{
    [Export(typeof(IValidator))]
    public class MOVVideoFormatValidator : IValidator
    {
        public ValidationResult Validate(ProjectProperties projectProperties, MediaInformation file)
        {
            return ValidationResult.OK;
        }
    }

}
