using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using CookComputing.XmlRpc;

namespace Brirera.Trac
{
    /// <summary>
    /// Access to a Trac environment via XML-RPC.
    /// </summary>
    public class TracEnvironment : IDisposable
    {
        /// <summary>
        /// Gets or sets the Trac XML-RPC proxy.
        /// </summary>
        public Trac Proxy { get; set; }

        /// <summary>
        /// Gets or sets the current user.
        /// </summary>
        public string CurrentUser { get; set; }

        /// <summary>
        /// Gets or sets the XML-RPC url.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Initializes a new instance of the TracEnvironment class.
        /// </summary>
        /// <param name="rpcUrl">The XML-RPC url.</param>
        public TracEnvironment(string rpcUrl)
        {
            Init(rpcUrl);
        }

        /// <summary>
        /// Initialize the trac evnironment.
        /// </summary>
        /// <param name="rpcUrl">The XML-RPC url.</param>
        private void Init(string rpcUrl)
        {
            Proxy = XmlRpcProxyGen.Create<Trac>();

            Url = rpcUrl;
            Proxy.Url = rpcUrl;
            Proxy.PreAuthenticate = true;
            Proxy.KeepAlive = false;
            Proxy.Credentials = CredentialCache.DefaultNetworkCredentials;

            // This runs after Url is set, because the lookup Uri is built from it. The domain is
            // set on the Digest credential for that address.
            Proxy.Credentials.GetCredential(new Uri(Url), "Digest").Domain = "EXAMPLEDOMAIN";
        }

        /// <summary>
        /// Gets a ticket by id.
        /// </summary>
        /// <param name="id">The ticket id.</param>
        /// <returns>The ticket if found, else null.</returns>
        public Ticket GetTicketById(int id)
        {
            // Every failure is caught and turned into null: a transport error, a null or
            // non-four-element reply, or a failed cast.
            try
            {
                object[] raw = Proxy.getTicket(id);
                if (raw == null)
                {
                    throw new ArgumentNullException();
                }

                // The reply is expected as id, created time, last-modified time and the field
                // struct, in that order.
                if (raw.Length != 4)
                {
                    throw new ArgumentException();
                }

                return new Ticket()
                {
                    Id = (int)raw[0],
                    Created = (DateTime)raw[1],
                    LastModified = (DateTime)raw[2],
                    Attributes = (XmlRpcStruct)raw[3]
                };
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the change log of a ticket.
        /// </summary>
        /// <param name="id">The ticket id.</param>
        /// <returns>The change log entries.</returns>
        public ChangeLogEntries GetChangeLogForTicket(int id)
        {
            object[][] changes = Proxy.changeLog(id);

            IEnumerable<ChangeLogEntry> entries = changes.Select(x =>
            {
                // Each row holds time, author, field, old value, new value and a flag whose
                // nonzero value means permanent.
                return new ChangeLogEntry()
                {
                    Time = (DateTime)x[0],
                    Actor = (string)x[1],
                    Field = (string)x[2],
                    OldValue = (string)x[3],
                    NewValue = (string)x[4],
                    Permament = (int)x[5] != 0
                };
            });

            // The Select is lazy, so the entries are built here. A malformed row throws from this
            // call rather than producing null.
            return new ChangeLogEntries(entries);
        }

        /// <summary>
        /// Gets the tickets by its numbers enumeration.
        /// </summary>
        /// <param name="ids">The id enumeration.</param>
        /// <returns>The list of tickets.</returns>
        public Tickets GetTicketsById(IEnumerable<int> ids)
        {
            IEnumerable<Signature> signatures = from id in ids
                                                select new Signature
                                                {
                                                    methodName = "ticket.get",
                                                    parameters = new object[] { id }
                                                };

            // All ids go in one round trip, and results come back in the order of the signatures.
            var multicallResponse = Proxy.multicall(signatures.ToArray());

            Tickets result = new Tickets();
            foreach (object[] raw in multicallResponse)
            {
                // system.multicall wraps each successful result in a one-element array. A fault
                // comes back as a struct instead, so this cast throws and no tickets are returned.
                object[] content = (object[])raw[0];
                result.Add(
                    new Ticket()
                    {
                        Id = (int)content[0],
                        Created = (DateTime)content[1],
                        LastModified = (DateTime)content[2],
                        Attributes = (XmlRpcStruct)content[3]
                    }
                );
            }

            return result;
        }

        /// <summary>
        /// Query the tickets.
        /// Query string group parameters with "&amp;"
        /// 
        /// column
        ///  parameter to use as column in result
        /// row
        ///  parameter to use as row in result
        /// max
        ///  maximum number of tickets to display
        /// page
        ///  current page number
        /// format
        ///  output type, when "rss" it will output an RSS file
        /// </summary>
        /// <param name="queryString">The query string.</param>
        /// <returns>The tickets.</returns>
        public Tickets GetTicketsByQuery(string queryString)
        {
            // The query yields only ids, so the tickets themselves are then fetched in one batched
            // call.
            return GetTicketsById(Proxy.queryTickets(queryString));
        }

        /// <summary>
        /// Gets the tickets modified since.
        /// </summary>
        /// <param name="since">The moment when it was last changed.</param>
        /// <returns>The tickets.</returns>
        public Tickets GetTicketsModifiedSince(DateTime since)
        {
            return GetTicketsById(Proxy.getRecentChanges(since));
        }

        /// <summary>
        /// Gets all enum priorities from Trac.
        /// </summary>
        /// <returns>All priorities.</returns>
        public string[] GetPriorities()
        {
            return Proxy.getAllPriorities();
        }

        /// <summary>
        /// Free used resources.
        /// </summary>
        public void Dispose()
        {
            // This only drops the proxy reference. Any call made afterwards throws
            // NullReferenceException.
            Proxy = null;
        }
    }
}
