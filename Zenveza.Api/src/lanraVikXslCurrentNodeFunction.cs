using System;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace Zenveza.Api
{
    /// <summary>
    /// XPath function fd:current(). It takes no arguments and returns a fresh iterator over the
    /// current node of the context's CurrentNode. It works only under lanraVikXsltContext; any
    /// other context throws NotSupportedException.
    /// </summary>
    internal class lanraVikXslCurrentNodeFunction : IXsltContextFunction
    {
        #region IXsltContextFunction Members

        public object Invoke(XsltContext xsltContext, object[] args, XPathNavigator docContext)
        {
            lanraVikXsltContext ctx = xsltContext as lanraVikXsltContext;
            if (ctx != null)
                return ctx.CurrentNode.Current.Select(".");
            else
                throw new NotSupportedException("Xslt-context of type lanraVikXsltContext required");
        }

        /// <summary>
        /// Null means there are no argument types to convert, since the function takes none.
        /// </summary>
        public XPathResultType[] ArgTypes
        {
            get
            {
                return null;
            }
        }

        public int Maxargs
        {
            get
            {
                return 0;
            }
        }
        public int Minargs
        {
            get
            {
                return 0;
            }
        }
        public XPathResultType ReturnType
        {
            get
            {
                return XPathResultType.NodeSet;
            }
        }

        #endregion IXsltContextFunction Members
    }
}
