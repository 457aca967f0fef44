using System;
using System.ComponentModel.Composition;

namespace GarmeRa.MPEG
{
    [Export(typeof(Elnenor.QuickCut.Validation.IValidator))]
    public class MPEGVideoFormatValidator: Elnenor.QuickCut.Validation.IValidator
    {
        public Elnenor.QuickCut.Validation.ValidationResult Validate(Elnenor.QuickCut.Models.ProjectProperties projectProperties, Elnenor.QuickCut.Utils.MediaInformation file)
        {
            if (projectProperties.ProjectFormat == "MPEG" && file.Format != "MPEG-PS" && file.Format != "MPEG-TS")
                return new Elnenor.QuickCut.Validation.ValidationResult(String.Format("Format of this file '{0}' does not match the format of the project: {1}", file.Format, projectProperties.ProjectFormat));

            return Elnenor.QuickCut.Validation.ValidationResult.OK;
        }
    }
}
