/*
 * Runs TracEnvironment's calls against the XML-RPC server that TracServerFixture starts once for
 * this class, and compares the results with the sample data given to that server. Each test opens
 * its own TracEnvironment in a using block, so it is disposed when the test ends. The later tests
 * call Proxy directly, without a TracEnvironment method between them and the server.
 */
using System;
using System.Linq;
using CookComputing.XmlRpc;
using Xunit;

namespace Brirera.Trac.Tests
{
    /// <summary>
    /// The jobs of TracEnvironment, against the Trac stand-in with stubs/trac_data.json.
    /// </summary>
    public class TracEnvironmentTests : IClassFixture<TracServerFixture>
    {
        /// <summary>
        /// The stand-in's endpoint.
        /// </summary>
        private readonly string _url;

        /// <summary>
        /// Initializes a new instance of the TracEnvironmentTests class.
        /// </summary>
        /// <param name="server">The running stand-in.</param>
        public TracEnvironmentTests(TracServerFixture server)
        {
            // Only the url is kept, because the fixture owns the server process and stops it.
            _url = server.Url;
        }

        /// <summary>
        /// Job 2: one ticket by id.
        /// </summary>
        [Fact]
        public void GetTicketByIdReadsTheTicket()
        {
            using (TracEnvironment env = new TracEnvironment(_url))
            {
                Ticket ticket = env.GetTicketById(1);
                Assert.Equal(1, ticket.Id);
                // The expected DateTime values carry no time zone, which matches
                // XmlRpcClientProtocol: it parses dateTime.iso8601 text with ParseExact and no
                // zone.
                Assert.Equal(new DateTime(2026, 11, 2, 9, 15, 0), ticket.Created);
                Assert.Equal(new DateTime(2026, 11, 10, 14, 30, 0), ticket.LastModified);
                Assert.Equal("Login page rejects valid passwords", ticket.Summary);
                Assert.Equal(2.5d, ticket.Estimation);
            }
        }

        /// <summary>
        /// Job 3: several tickets in one multicall, in the order of the ids.
        /// </summary>
        [Fact]
        public void GetTicketsByIdKeepsTheOrderOfTheIds()
        {
            using (TracEnvironment env = new TracEnvironment(_url))
            {
                // The ids are asked for out of order, so the result has to follow the request and
                // not the server's id order.
                Tickets tickets = env.GetTicketsById(new[] { 2, 1 });
                Assert.Equal(new[] { 2, 1 }, tickets.Select(x => x.Id));
                Assert.Equal("high", tickets[0].SunPrio);
                Assert.Equal(new DateTime(2026, 11, 20, 8, 45, 0), tickets[0].LastModified);
            }
        }

        /// <summary>
        /// An unknown id gives null alone, and throws among several.
        /// </summary>
        [Fact]
        public void UnknownIdsFail()
        {
            using (TracEnvironment env = new TracEnvironment(_url))
            {
                // A single unknown id must give null, while the same id among known ones must make
                // the batch call throw InvalidCastException.
                Assert.Null(env.GetTicketById(99));
                Assert.Throws<InvalidCastException>(() => env.GetTicketsById(new[] { 1, 99 }));
            }
        }

        /// <summary>
        /// Job 4: tickets by query.
        /// </summary>
        [Fact]
        public void GetTicketsByQueryGivesTheMatchingTickets()
        {
            using (TracEnvironment env = new TracEnvironment(_url))
            {
                // Two conditions are joined with &. Tickets 1 and 2 are the open ones owned by
                // anna, and they are expected in that order.
                Tickets tickets = env.GetTicketsByQuery("status!=closed&owner=anna");
                Assert.Equal(new[] { 1, 2 }, tickets.Select(x => x.Id));
                Assert.Equal("Export tickets as CSV", tickets[1].Summary);
            }
        }

        /// <summary>
        /// Job 5: tickets changed since a moment.
        /// </summary>
        [Fact]
        public void GetTicketsModifiedSinceGivesTheChangedTickets()
        {
            using (TracEnvironment env = new TracEnvironment(_url))
            {
                // The DateTime has no time part, so it stands for midnight at the start of that
                // day. Ticket 1 is left out because its LastModified, checked in the first test,
                // falls before that moment.
                Tickets tickets = env.GetTicketsModifiedSince(new DateTime(2026, 11, 15));
                Assert.Equal(new[] { 2, 3 }, tickets.Select(x => x.Id));
            }
        }

        /// <summary>
        /// Job 6: a ticket's change log.
        /// </summary>
        [Fact]
        public void GetChangeLogForTicketReadsTheRows()
        {
            using (TracEnvironment env = new TracEnvironment(_url))
            {
                // Ticket 3 has two rows. The first is a comment, whose old value must be an empty
                // string and not null, and which is not permanent. The second is the change to
                // closed, which is permanent.
                ChangeLogEntries entries = env.GetChangeLogForTicket(3);
                Assert.Equal(2, entries.Count);
                Assert.Equal(new DateTime(2026, 11, 30, 17, 0, 0), entries[0].Time);
                Assert.Equal("bert", entries[0].Actor);
                Assert.Equal("comment", entries[0].Field);
                Assert.Equal(string.Empty, entries[0].OldValue);
                Assert.Equal("Fixed in the renderer.", entries[0].NewValue);
                Assert.False(entries[0].Permament);
                Assert.Equal("closed", entries[1].NewValue);
                Assert.True(entries[1].Permament);
            }
        }

        /// <summary>
        /// Job 7: the priorities.
        /// </summary>
        [Fact]
        public void GetPrioritiesGivesThemInOrder()
        {
            using (TracEnvironment env = new TracEnvironment(_url))
            {
                // Assert.Equal compares the two sequences item by item, so the order of the
                // priorities is checked as well.
                Assert.Equal(new[] { "blocker", "critical", "major", "minor", "trivial" }, env.GetPriorities());
            }
        }

        /// <summary>
        /// Job 9: the ticket field definitions.
        /// </summary>
        [Fact]
        public void GetTicketFieldsGivesTheDefinitions()
        {
            using (TracEnvironment env = new TracEnvironment(_url))
            {
                // FromValue reads every XML-RPC struct as an XmlRpcStruct, so each item of the
                // array is cast to it before being indexed by member name.
                object[] fields = env.Proxy.getTicketFields(string.Empty);
                Assert.Equal(10, fields.Length);
                Assert.Equal("summary", ((XmlRpcStruct)fields[0])["name"]);
                Assert.Equal("Summary", ((XmlRpcStruct)fields[0])["label"]);
            }
        }

        /// <summary>
        /// Job 10: the wiki pages.
        /// </summary>
        [Fact]
        public void PutPageAddsAWikiPage()
        {
            using (TracEnvironment env = new TracEnvironment(_url))
            {
                // putPage must return true, and getAllPages must then list the new page after
                // WikiStart.
                Assert.True(env.Proxy.putPage("Roadmap", "= Roadmap =", new PageAttributes { comment = "first draft" }));
                Assert.Equal(new[] { "WikiStart", "Roadmap" }, env.Proxy.getAllPages());
            }
        }
    }
}
