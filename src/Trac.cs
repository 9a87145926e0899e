using System;
using CookComputing.XmlRpc;

namespace Brirera.Trac
{
    /// <summary>
    /// Trac RPCService
    /// http://trac-hacks.org/wiki/XmlRpcPlugin
    /// </summary>
    [XmlRpcUrl("https://tracserver.example/trac/project/login/xmlrpc")]
    public interface Trac : IXmlRpcProxy
    {
        /// <summary>
        /// Gets recent ticket changes.
        /// </summary>
        /// <returns>A list with ticket ids.</returns>
        [XmlRpcMethod("ticket.getRecentChanges")]
        int[] getRecentChanges(DateTime since);

        /// <summary>
        /// Query tickets.
        /// Query string group parameters with "&amp;"
        /// 
        /// column
        /// parameter to use as column in result
        /// row
        /// parameter to use as row in result
        /// max
        /// maximum number of tickets to display
        /// page
        ///  current page number
        /// format
        ///  output type, when "rss" it will output an RSS file
        /// </summary>
        /// <param name="query">The query string.</param>
        /// <returns>A list with ticket ids.</returns>
        [XmlRpcMethod("ticket.query")]
        int[] queryTickets(string query);

        /// <summary>
        /// Gets a ticket by ticketid.
        /// </summary>
        /// <param name="id">The ticket id.</param>
        /// <returns>The ticket.</returns>
        [XmlRpcMethod("ticket.get")]
        object[] getTicket(int id);

        /// <summary>
        /// Gets the available ticket fields.
        /// </summary>
        /// <param name="query">The query string.</param>
        /// <returns>The ticket fields.</returns>
        [XmlRpcMethod("ticket.getTicketFields")]
        object[] getTicketFields(string query);

        /// <summary>
        /// Gets the change log for a ticket.
        /// </summary>
        /// <param name="id">The ticket id.</param>
        /// <returns>The change log entries.</returns>
        [XmlRpcMethod("ticket.changeLog")]
        object[][] changeLog(int id);

        /// <summary>
        /// Returns a list of all pages.
        /// </summary>
        /// <returns>All pages.</returns>
        [XmlRpcMethod("wiki.getAllPages")]
        string[] getAllPages();

        /// <summary>
        /// Create or update a wiki page.
        /// </summary>
        /// <param name="pagename">Page to save.</param>
        /// <param name="content">Content of the page.</param>
        /// <param name="attr">PageAttributes.</param>
        /// <returns>True, if success.</returns>
        [XmlRpcMethod("wiki.putPage")]
        bool putPage(string pagename, string content, PageAttributes attr);

        /// <summary>
        /// Gets all enum priorities from Trac.
        /// </summary>
        /// <returns>All priorities.</returns>
        [XmlRpcMethod("ticket.priority.getAll")]
        string[] getAllPriorities();

        /// <summary>
        /// Multiple calls to reduce the roundtrips of the target.
        /// </summary>
        [XmlRpcMethod("system.multicall")]
        object[] multicall(Signature[] signatures);
    }
}
