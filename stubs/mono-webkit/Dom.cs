// Part of the stand-in browser engine (see WebBrowser.cs): the DOM objects that Mono's WinForms asks for.
// Mono.WebBrowser's DOM interfaces are large; each object is a proxy that answers, by name, only the members
// that Mono's HtmlDocument, HtmlElement and HtmlElementCollection call for this program.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Xml;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    class Dom : RealProxy
    {
        readonly WebBrowser browser;
        readonly object node;

        Dom(WebBrowser browser, object node, Type type) : base(type)
        {
            this.browser = browser;
            this.node = node;
        }

        // node: the engine (its navigation), a document, an element, a list of elements, or, as an IDocument,
        // an element's view of its document, whose scripts act on that element.
        internal static object Wrap(WebBrowser browser, object node, Type type)
        {
            return node == null ? null : new Dom(browser, node, type).GetTransparentProxy();
        }

        internal static IEnumerable<XmlElement> Below(XmlNode node, string tag)
        {
            return node.SelectNodes("descendant::*").Cast<XmlElement>().Where(e => tag == null || e.LocalName == tag);
        }

        public override IMessage Invoke(IMessage message)
        {
            IMethodCallMessage call = (IMethodCallMessage)message;
            string name = call.ArgCount > 0 ? call.GetArg(0) as string : null;
            XmlElement element = this.node as XmlElement;
            object result = null;
            switch (call.MethodName)
            {
                case "Go":
                    this.browser.Go(name);
                    break;
                case "Reload":
                    this.browser.Reload();
                    break;
                case "GetElementsByTagName":
                    result = this.Wrap(Below((XmlNode)this.node, name).ToList());
                    break;
                case "get_All":
                    result = this.Wrap(Below(element, null).ToList());
                    break;
                case "get_DocumentElement":
                    result = this.Wrap(((XmlDocument)this.node).DocumentElement);
                    break;
                case "CreateElement":
                    result = this.Wrap(((XmlDocument)this.node).CreateElement(name));
                    break;
                case "GetElementById":
                    result = this.Wrap(this.browser.ById(name));
                    break;
                case "get_Owner":
                    result = Wrap(this.browser, element, typeof(IDocument));
                    break;
                case "InvokeScript":
                    // Mono's HtmlElement.InvokeMember("click") sends "eval ('click()');" to the element's document view.
                    if (name.Contains("'click()'"))
                    {
                        this.browser.Click(element);
                    }
                    break;
                case "GetAttribute":
                    result = element.HasAttribute(name) ? element.GetAttribute(name) : null;
                    break;
                case "SetAttribute":
                    element.SetAttribute(name, (string)call.GetArg(1));
                    break;
                case "AppendChild":
                    element.AppendChild((XmlNode)((Dom)RemotingServices.GetRealProxy(call.GetArg(0))).node);
                    result = call.GetArg(0);
                    break;
                case "get_InnerText":
                    result = element.InnerText == "" ? null : element.InnerText;
                    break;
                case "get_Disabled":
                    result = element.HasAttribute("disabled");
                    break;
                case "GetEnumerator":
                    result = ((List<XmlElement>)this.node).Select(this.Wrap).GetEnumerator();
                    break;
                default:
                    throw new NotSupportedException(call.MethodName);
            }
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }

        object Wrap(object node)
        {
            return Wrap(this.browser, node, node is List<XmlElement> ? typeof(IElementCollection) : typeof(IElement));
        }
    }
}
