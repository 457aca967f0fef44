/*
 * Carries a validator's verdict: a null message means valid, and any message, even an empty one,
 * means invalid. OK is the shared valid result.
 */
using Elnenor.QuickCut.Models;
using Elnenor.QuickCut.Utils;

namespace Elnenor.QuickCut.Validation
{
    public interface IValidator
    {
        ValidationResult Validate(ProjectProperties projectProperties, MediaInformation file);
    }

    public class ValidationResult
    {
        public static readonly ValidationResult OK = new ValidationResult(null);

        public ValidationResult(string message)
        {
            Message = message;
        }

        public bool IsValid
        {
            get { return Message == null; }
        }

        public string Message { get; private set; }
    }
}
