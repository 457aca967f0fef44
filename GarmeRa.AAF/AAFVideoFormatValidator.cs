/*
 * Blocks a non-AAF file from an AAF project by comparing both formats to the joiner's format name;
 * projects of any other format accept every file. It is exported through MEF as an IValidator.
 */
using System;
using System.ComponentModel.Composition;
using Elnenor.QuickCut.Models;
using Elnenor.QuickCut.Utils;
using Elnenor.QuickCut.Validation;

namespace GarmeRa.AAF
{
    [Export(typeof(IValidator))]
    public class AAFVideoFormatValidator : IValidator
    {
        #region IValidator Members

        public ValidationResult Validate(ProjectProperties projectProperties, MediaInformation file)
        {
            if (projectProperties.ProjectFormat == AAFJoiner.FORMAT_NAME && file.Format != AAFJoiner.FORMAT_NAME)
            {
                return new ValidationResult(String.Format("Format of this file '{0}' does not match the format of the project: {1}", file.Format, projectProperties.ProjectFormat));
            }

            return ValidationResult.OK;
        }

        #endregion
    }
}
