// Stands in for the XML-RPC.NET client library (CookComputing.XmlRpc), which no registry here serves.
using System.Net;

namespace CookComputing.XmlRpc
{
    /// <summary>
    /// The connection settings of an XML-RPC proxy.
    /// </summary>
    public interface IXmlRpcProxy
    {
        /// <summary>
        /// Gets or sets the endpoint url.
        /// </summary>
        string Url { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether credentials are sent before the server asks.
        /// </summary>
        bool PreAuthenticate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the connection stays open after a call.
        /// </summary>
        bool KeepAlive { get; set; }

        /// <summary>
        /// Gets or sets the credentials sent to the server.
        /// </summary>
        ICredentials Credentials { get; set; }
    }
}
