using System;

namespace Brirera.Trac
{
    /// <summary>
    /// ChangeLogEntry class: one change of a ticket.
    /// </summary>
    public class ChangeLogEntry
    {
        /// <summary>
        /// Gets or sets the time of the change.
        /// </summary>
        /// <value>Value Time.</value>
        public DateTime Time { get; set; }

        /// <summary>
        /// Gets or sets the author of the change.
        /// </summary>
        /// <value>Value Actor.</value>
        public string Actor { get; set; }

        /// <summary>
        /// Gets or sets the name of the changed field.
        /// </summary>
        /// <value>Value Field.</value>
        public string Field { get; set; }

        /// <summary>
        /// Gets or sets the value before the change.
        /// </summary>
        /// <value>Value OldValue.</value>
        public string OldValue { get; set; }

        /// <summary>
        /// Gets or sets the value after the change.
        /// </summary>
        /// <value>Value NewValue.</value>
        public string NewValue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the change is permanent.
        /// </summary>
        /// <value>Value Permament.</value>
        public bool Permament { get; set; }
    }
}
