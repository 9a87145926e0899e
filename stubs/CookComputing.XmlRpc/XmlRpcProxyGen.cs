// Stands in for the XML-RPC.NET client library (CookComputing.XmlRpc), which no registry here serves.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace CookComputing.XmlRpc
{
    /// <summary>
    /// Makes proxies that send the calls of an XML-RPC interface to a server.
    /// </summary>
    public static class XmlRpcProxyGen
    {
        /// <summary>
        /// Creates a proxy for the interface T, pointed at the url of its XmlRpcUrl attribute.
        /// </summary>
        /// <typeparam name="T">The interface with XmlRpcMethod attributes.</typeparam>
        /// <returns>The proxy.</returns>
        public static T Create<T>()
        {
            T proxy = DispatchProxy.Create<T, XmlRpcClientProtocol>();
            ((XmlRpcClientProtocol)(object)proxy).Url = typeof(T).GetCustomAttribute<XmlRpcUrlAttribute>()?.Uri;
            return proxy;
        }
    }

    /// <summary>
    /// The proxy behind XmlRpcProxyGen: each interface call becomes one XML-RPC methodCall over HTTP POST.
    /// </summary>
    public class XmlRpcClientProtocol : DispatchProxy
    {
        /// <summary>
        /// The wire format of dateTime.iso8601 values.
        /// </summary>
        private const string DateFormat = "yyyyMMdd'T'HH:mm:ss";

        /// <summary>
        /// Gets or sets the endpoint url.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether credentials are sent before the server asks.
        /// </summary>
        public bool PreAuthenticate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the connection stays open after a call.
        /// </summary>
        public bool KeepAlive { get; set; } = true;

        /// <summary>
        /// Gets or sets the credentials sent to the server.
        /// </summary>
        public ICredentials Credentials { get; set; }

        /// <summary>
        /// Handles a call on the proxy.
        /// </summary>
        /// <param name="targetMethod">The interface method called.</param>
        /// <param name="args">The call's arguments.</param>
        /// <returns>The server's reply as the method's return type.</returns>
        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            // The IXmlRpcProxy settings are the properties of this class.
            if (targetMethod.DeclaringType == typeof(IXmlRpcProxy))
            {
                return typeof(XmlRpcClientProtocol).GetMethod(targetMethod.Name).Invoke(this, args);
            }

            XElement call = new XElement(
                "methodCall",
                new XElement("methodName", targetMethod.GetCustomAttribute<XmlRpcMethodAttribute>().Method),
                new XElement("params", args.Select(x => new XElement("param", ToValue(x)))));

            using (HttpClientHandler handler = new HttpClientHandler { Credentials = Credentials, PreAuthenticate = PreAuthenticate })
            using (HttpClient client = new HttpClient(handler))
            using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, Url))
            {
                request.Content = new StringContent(call.ToString(), Encoding.UTF8, "text/xml");
                request.Headers.ConnectionClose = !KeepAlive;
                using (HttpResponseMessage response = client.Send(request))
                {
                    response.EnsureSuccessStatusCode();
                    XElement reply = XElement.Load(response.Content.ReadAsStream());
                    XElement fault = reply.Element("fault");
                    if (fault != null)
                    {
                        XmlRpcStruct detail = (XmlRpcStruct)FromValue(fault.Element("value"));
                        throw new InvalidOperationException(
                            string.Format("XML-RPC fault {0}: {1}", detail["faultCode"], detail["faultString"]));
                    }

                    return ChangeType(FromValue(reply.Element("params").Element("param").Element("value")), targetMethod.ReturnType);
                }
            }
        }

        /// <summary>
        /// Writes a .NET value as an XML-RPC value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The value element.</returns>
        private static XElement ToValue(object value)
        {
            switch (value)
            {
                case int number:
                    return new XElement("value", new XElement("i4", number));
                case bool flag:
                    return new XElement("value", new XElement("boolean", flag ? 1 : 0));
                case double number:
                    return new XElement("value", new XElement("double", number));
                case DateTime time:
                    return new XElement("value", new XElement("dateTime.iso8601", time.ToString(DateFormat, CultureInfo.InvariantCulture)));
                case null:
                case string:
                    return new XElement("value", new XElement("string", value));
                case IEnumerable items:
                    return new XElement("value", new XElement("array", new XElement("data", items.Cast<object>().Select(ToValue))));
                default:
                    // A .NET struct goes out as an XML-RPC struct of its public fields.
                    return new XElement("value", new XElement("struct", value.GetType().GetFields().Select(x => new XElement(
                        "member",
                        new XElement("name", x.GetCustomAttribute<XmlRpcMemberAttribute>()?.Member ?? x.Name),
                        ToValue(x.GetValue(value))))));
            }
        }

        /// <summary>
        /// Reads an XML-RPC value: arrays as object[], structs as XmlRpcStruct.
        /// </summary>
        /// <param name="value">The value element.</param>
        /// <returns>The .NET value.</returns>
        private static object FromValue(XElement value)
        {
            XElement content = value.Elements().FirstOrDefault();
            switch (content?.Name.LocalName)
            {
                case null:
                    return value.Value;
                case "i4":
                case "int":
                    return int.Parse(content.Value, CultureInfo.InvariantCulture);
                case "boolean":
                    return content.Value.Trim() == "1";
                case "double":
                    return double.Parse(content.Value, CultureInfo.InvariantCulture);
                case "dateTime.iso8601":
                    return DateTime.ParseExact(content.Value.Trim(), DateFormat, CultureInfo.InvariantCulture);
                case "array":
                    return content.Element("data").Elements("value").Select(FromValue).ToArray();
                case "struct":
                    XmlRpcStruct result = new XmlRpcStruct();
                    foreach (XElement member in content.Elements("member"))
                    {
                        result[member.Element("name").Value] = FromValue(member.Element("value"));
                    }

                    return result;
                default:
                    return content.Value;
            }
        }

        /// <summary>
        /// Converts a read value to the declared type, element by element for arrays.
        /// </summary>
        /// <param name="value">The read value.</param>
        /// <param name="type">The declared type.</param>
        /// <returns>The converted value.</returns>
        private static object ChangeType(object value, Type type)
        {
            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            if (type.IsArray)
            {
                object[] items = (object[])value;
                Array result = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    result.SetValue(ChangeType(items[i], type.GetElementType()), i);
                }

                return result;
            }

            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
