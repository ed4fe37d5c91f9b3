/*
 * Holds the outcome of a check-out attempt; a failed attempt always reports CheckedOutOfPdm as
 * false, whatever flag the caller passed.
 */
using System;

namespace SolidQueue
{
    public class CheckOutFileResult
    {
        internal CheckOutFileResult(Boolean processedSuccessfully, Boolean checkedOutOfPdm = false)
        {
            ProcessedSuccessfully = processedSuccessfully;

            if (!processedSuccessfully)
            {
                CheckedOutOfPdm = false;
                return;
            }

            CheckedOutOfPdm = checkedOutOfPdm;
        }

        public Boolean ProcessedSuccessfully { get; }
        public Boolean CheckedOutOfPdm { get; }
    }


}
