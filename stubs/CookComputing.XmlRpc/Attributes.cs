// Stands in for the XML-RPC.NET client library (CookComputing.XmlRpc), which no registry here serves.
using System;

namespace CookComputing.XmlRpc
{
    /// <summary>
    /// The endpoint that a proxy of the interface calls until its Url is set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public class XmlRpcUrlAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the XmlRpcUrlAttribute class.
        /// </summary>
        /// <param name="uri">The endpoint url.</param>
        public XmlRpcUrlAttribute(string uri)
        {
            Uri = uri;
        }

        /// <summary>
        /// Gets the endpoint url.
        /// </summary>
        public string Uri { get; }
    }

    /// <summary>
    /// The XML-RPC method name that an interface method calls.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class XmlRpcMethodAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the XmlRpcMethodAttribute class.
        /// </summary>
        /// <param name="method">The XML-RPC method name.</param>
        public XmlRpcMethodAttribute(string method)
        {
            Method = method;
        }

        /// <summary>
        /// Gets the XML-RPC method name.
        /// </summary>
        public string Method { get; }
    }

    /// <summary>
    /// The XML-RPC member name under which a struct field is sent.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class XmlRpcMemberAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the XmlRpcMemberAttribute class.
        /// </summary>
        /// <param name="member">The XML-RPC member name.</param>
        public XmlRpcMemberAttribute(string member)
        {
            Member = member;
        }

        /// <summary>
        /// Gets the XML-RPC member name.
        /// </summary>
        public string Member { get; }
    }
}
