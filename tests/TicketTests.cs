/*
 * Checks how Ticket's properties treat its Attributes entries: the defaults when a key is absent,
 * reading and writing the estimated hours whatever the culture, and a later set replacing an
 * earlier one.
 */
using System.Globalization;
using Xunit;

namespace Brirera.Trac.Tests
{
    /// <summary>
    /// The field rules of Ticket.
    /// </summary>
    public class TicketTests
    {
        /// <summary>
        /// Estimation in any culture, SunPrio and absent fields.
        /// </summary>
        [Fact]
        public void FieldsReadTheirAttributes()
        {
            // On a new ticket the test expects Owner to be null but SunPrio to be empty, so these
            // two properties treat an absent key differently.
            Ticket ticket = new Ticket();
            Assert.Null(ticket.Owner);
            Assert.Equal(string.Empty, ticket.SunPrio);
            Assert.Equal(0.0d, ticket.Estimation);

            // A comma and a point must both read as 2.5, and text that is not a number must read
            // as 0 rather than throw.
            ticket.Attributes["estimatedhours"] = "2,5";
            Assert.Equal(2.5d, ticket.Estimation);
            ticket.Attributes["estimatedhours"] = "2.5";
            Assert.Equal(2.5d, ticket.Estimation);
            ticket.Attributes["estimatedhours"] = "soon";
            Assert.Equal(0.0d, ticket.Estimation);

            // The setter runs under a culture whose decimal separator is a comma, yet the stored
            // text must be "2.5". The finally block puts the thread's culture back so that later
            // tests are not affected.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            try
            {
                CultureInfo.CurrentCulture = comma;
                ticket.Estimation = 2.5d;
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal("2.5", ticket.Attributes["estimatedhours"]);

            // A second set must overwrite the first value, not add to it.
            ticket.Owner = "anna";
            ticket.Owner = "bert";
            Assert.Equal("bert", ticket.Attributes["owner"]);
        }
    }
}
