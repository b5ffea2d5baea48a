/*
 * One isolate filter: the field it tests and the values, age range or date range that an isolate
 * must (or, when excluding, must not) match. It is a value type, as the criteria list grows with
 * Array.Resize and its new elements are filled member by member.
 */
using System;

namespace TorroTec
{
    /// <summary>
    /// A filter on one field. ImportRoutines.CheckTextAndDateCriteria applies the list of them to
    /// each isolate.
    /// </summary>
    public struct Criteria
    {
        /// <summary>The index in the field table of the field tested; 0 or less when unused.</summary>
        public int VariableFieldNumber;

        /// <summary>True when isolates that match are left out rather than kept.</summary>
        public bool ExcludeIsolate;

        /// <summary>The accepted values, each enclosed in tabs; "*" is a wildcard.</summary>
        public string TextValues;

        /// <summary>The first value of a text range.</summary>
        public string StartTextRange;

        /// <summary>The last value of a text range.</summary>
        public string EndTextRange;

        /// <summary>The lowest age: a number of years, or of days, weeks or months when followed by d, w or m.</summary>
        public string StartAge;

        /// <summary>The highest age, written like StartAge.</summary>
        public string EndAge;

        /// <summary>The earliest date.</summary>
        public DateTime StartDate;

        /// <summary>The latest date.</summary>
        public DateTime EndDate;

        /// <summary>The filter as shown to the user.</summary>
        public string DisplayText;

        /// <summary>The filter as shown in English.</summary>
        public string DisplayTextEnglish;
    }
}
