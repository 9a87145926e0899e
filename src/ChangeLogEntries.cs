using System.Collections.Generic;

namespace Brirera.Trac
{
    /// <summary>
    /// ChangeLogEntries class.
    /// </summary>
    public class ChangeLogEntries : List<ChangeLogEntry>
    {
        /// <summary>
        /// Initializes a new instance of the ChangeLogEntries class.
        /// </summary>
        /// <param name="entries">The enumerable change log entries.</param>
        public ChangeLogEntries(IEnumerable<ChangeLogEntry> entries)
            : base(entries)
        {
        }
    }
}
