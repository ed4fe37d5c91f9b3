using System.Collections.Generic;

namespace SolidQueue
{
    public static class SpecialVariableExtension
    {
        /// <summary>
        /// Returns whether the <see cref="SpecialVariableE"/> requires information read from the file being processed
        /// The file will need to be opened when processing
        /// </summary>
        public static bool RequiresModelData(this SpecialVariableE type)
        {
            // Types that can be evaluated from the path and clock alone. Any type not listed,
            // including newly added ones, counts as needing the model to be opened.
            var modelUnrequired = new List<SpecialVariableE>
            {
                SpecialVariableE.None,
                SpecialVariableE.FileName,
                SpecialVariableE.FileExtension,
                SpecialVariableE.FileDirectory,
                SpecialVariableE.CurrentDate,
                SpecialVariableE.CurrentTime,
                SpecialVariableE.UniqueNumber,
            };

            return modelUnrequired.Contains(type) == false;
        }
    }
}
