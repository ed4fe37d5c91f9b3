/*
 * Adds IDataErrorInfo to NotifyBase by running DataAnnotations validation and reporting the
 * messages for each property.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;


namespace SolidQueue;

public abstract class ValidateNotifyBase : NotifyBase, IDataErrorInfo
{
    public string Error
    {
        get
        {
            // Validates every public property by name and joins the non-blank messages with
            // newlines. Each name starts a full object validation.
            IEnumerable<string> errors =
                GetType()
                    .GetProperties()
                    .Select(p => OnValidate(p.Name))
                    .Where(s => !string.IsNullOrWhiteSpace(s));

            return string.Join(System.Environment.NewLine, errors);
        }
    }

    public string this[string columnName] => OnValidate(columnName);

    /// <summary>
    /// TryValidateObject validates the whole object. Only the first message that names the
    /// requested property is returned, and an empty string is returned if none does.
    /// </summary>
    protected virtual string OnValidate(string propertyName)
    {
        ValidationContext validationContext = new ValidationContext(this)
        {
            MemberName = propertyName
        };

        Collection<ValidationResult> validationResults = new Collection<ValidationResult>();
        Validator.TryValidateObject(this, validationContext, validationResults, true);

        foreach (ValidationResult validationResult in validationResults)
        {
            if (validationResult.MemberNames.Any(m => m == propertyName))
            {
                return validationResult.ErrorMessage;
            }
        }

        return string.Empty;
    }
}
