/*
 * Builds log entries that serialize as data contracts and ranks entry types by severity. An
 * entry's colour is either derived from its type or passed in directly. Member names come from
 * nameof, so renaming a property also renames its serialized member.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;

namespace SolidQueue
{
    [DataContract]
    public class ReportEntry : IReportEntry
    {
        [DataMember(Name = nameof(ReportEntryType))]
        private ReportEntryTypeE _reportEntryType;

        [DataMember(Name = nameof(Message))]
        private string _message;

        [DataMember(Name = nameof(TextColour))]
        private Color _textColour;

        /// <summary>
        /// Serialized as TimeStamp rather than Time; the initializer stamps the local creation
        /// time, but data-contract deserialization skips it and keeps the stored value.
        /// </summary>
        [DataMember(Name = "TimeStamp")]
        private DateTime _timeStamp = DateTime.Now;


        /// <summary>
        /// Protected so that serializers and subclasses can create an entry; used alone, it leaves
        /// a null message, type 0 and Color.Empty.
        /// </summary>
        protected ReportEntry()
        {

        }

        /// <summary>
        /// The message is stored as given, so null stays null here, unlike the other constructor.
        /// </summary>
        public ReportEntry(ReportEntryTypeE reportEntryType, string message)
        {
            _reportEntryType = reportEntryType;
            _message = message;


            // Colour follows the type; PDM, Log and Progress, and any combined flags, fall to black.
            switch (reportEntryType)
            {
                case ReportEntryTypeE.KeyInformation:
                    _textColour = Color.Green;
                    break;

                case ReportEntryTypeE.Error:
                    _textColour = Color.Red;
                    break;

                case ReportEntryTypeE.Warning:
                    _textColour = Color.Orange;
                    break;

                case ReportEntryTypeE.Information:
                    _textColour = Color.Blue;
                    break;

                default:
                    _textColour = Color.Black;
                    break;
            }
        }

        /// <summary>
        /// Always typed Log. A null message becomes empty and a null colour becomes black; for
        /// example, new ReportEntry("Saved") gives "Saved", Log, Black.
        /// </summary>
        public ReportEntry(string message, Color? textColour = null)
        {
            _message = message ?? string.Empty;
            _textColour = textColour ?? Color.Black;
            _reportEntryType = ReportEntryTypeE.Log;
        }

        public ReportEntryTypeE ReportEntryType => _reportEntryType;

        public string Message => _message;

        public Color TextColour => _textColour;

        public DateTime Time => _timeStamp;

        /// <summary>
        /// For example, "Opened" of type Error gives "Opened - &lt;local time&gt; [Error]", with
        /// the time formatted by the current culture.
        /// </summary>
        public override string ToString()
        {
            return $"{Message} - {Time} [{ReportEntryType}]";
        }
    }

    public static class ReportEntryExtension
    {
        /// <summary>
        /// Picks the most severe single type present: Error, Warning, KeyInformation, Information,
        /// else Log. Combined flag values, PDM and Progress match none, so they give Log, as does an empty
        /// sequence.
        /// </summary>
        public static ReportEntryTypeE GetWorstReportEntryLevel(this System.Collections.Generic.IEnumerable<ReportEntryTypeE> reportEntryTypes)
        {
            // The order of these checks sets the precedence, so {Information, Warning} gives
            // Warning. A lazy sequence may be enumerated up to four times, and a null one throws.
            if (reportEntryTypes.Contains(ReportEntryTypeE.Error))
                return ReportEntryTypeE.Error;

            if (reportEntryTypes.Contains(ReportEntryTypeE.Warning))
                return ReportEntryTypeE.Warning;

            if (reportEntryTypes.Contains(ReportEntryTypeE.KeyInformation))
                return ReportEntryTypeE.KeyInformation;

            if (reportEntryTypes.Contains(ReportEntryTypeE.Information))
                return ReportEntryTypeE.Information;

            return ReportEntryTypeE.Log;
        }
    }
}
