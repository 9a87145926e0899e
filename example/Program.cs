using System;

namespace Brirera.Trac.Example
{
    /// <summary>
    /// Prints the priorities of a Trac server, then the tickets of a query with their change logs.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Entry point.
        /// </summary>
        /// <param name="args">The XML-RPC endpoint and the query string.</param>
        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: example URL QUERY, e.g. http://127.0.0.1:8000/login/xmlrpc \"status!=closed\"");
                return;
            }

            using (TracEnvironment env = new TracEnvironment(args[0]))
            {
                Console.WriteLine("Priorities: " + string.Join(", ", env.GetPriorities()));
                foreach (Ticket ticket in env.GetTicketsByQuery(args[1]))
                {
                    Console.WriteLine("#{0} [{1}] {2}: {3} ({4} h)", ticket.Id, ticket.Status, ticket.Owner, ticket.Summary, ticket.Estimation);
                    foreach (ChangeLogEntry entry in env.GetChangeLogForTicket(ticket.Id))
                    {
                        Console.WriteLine("    {0:yyyy-MM-dd HH:mm} {1} {2}: {3} -> {4}", entry.Time, entry.Actor, entry.Field, entry.OldValue, entry.NewValue);
                    }
                }
            }
        }
    }
}
