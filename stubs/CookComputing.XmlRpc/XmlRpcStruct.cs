// Stands in for the XML-RPC.NET client library (CookComputing.XmlRpc), which no registry here serves.
using System.Collections;

namespace CookComputing.XmlRpc
{
    /// <summary>
    /// An XML-RPC struct: member names mapped to their values.
    /// </summary>
    public class XmlRpcStruct : Hashtable
    {
    }
}
