using System.Collections.Generic;

namespace Brirera.Trac
{
    /// <summary>
    /// Tickets list.
    /// </summary>
    public class Tickets : List<Ticket>
    {
        /// <summary>
        /// Initializes a new instance of the Tickets class.
        /// </summary>
        public Tickets()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Tickets class.
        /// </summary>
        /// <param name="tickets">The enumerable tickets.</param>
        public Tickets(IEnumerable<Ticket> tickets)
            : base(tickets)
        {
        }
    }
}
