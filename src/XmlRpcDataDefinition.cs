using CookComputing.XmlRpc;

namespace Brirera.Trac
{
    /// <summary>
    /// Struct trac attributes.
    /// </summary>
    public struct PageAttributes
    {
        /// <summary>
        /// Comment for a page.
        /// </summary>
        public string comment;
    }

    /// <summary>
    /// Struct trac signature.
    /// </summary>
    public struct Signature
    {
        /// <summary>
        /// Name of the method.
        /// </summary>
        public string methodName;

        /// <summary>
        /// Paramater of the method.
        /// </summary>
        [XmlRpcMember("params")]
        public object[] parameters;
    }
}
