/*
 * Supplies the value of fd:position() when XPath is evaluated under the custom
 * lanraVikXsltContext. The value is whatever was last assigned to the context's CurrentPosition;
 * nothing here changes it.
 */
using System;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace Zenveza.Api
{
    /// <summary>
    /// XPath function fd:position(). It takes no arguments and returns CurrentPosition of the
    /// lanraVikXsltContext. Any other context throws ArgumentException.
    /// </summary>
    internal class lanraVikXslPositionFunction : IXsltContextFunction
    {
        #region IXsltContextFunction Members

        /// <summary>
        /// The args and docContext parameters are ignored; only the context's stored position
        /// matters.
        /// </summary>
        public object Invoke(XsltContext xsltContext, object[] args, XPathNavigator docContext)
        {
            lanraVikXsltContext ctx = xsltContext as lanraVikXsltContext;
            if (ctx == null)
                throw new ArgumentException("lanraVikXsltContext required", "xsltContext");

            return ctx.CurrentPosition;
        }

        /// <summary>
        /// A null ArgTypes together with zero Minargs and Maxargs declares a function that takes no
        /// arguments.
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
        /// <summary>
        /// The int position is boxed and reported to the XPath engine as a number result.
        /// </summary>
        public XPathResultType ReturnType
        {
            get
            {
                return XPathResultType.Number;
            }
        }

        #endregion IXsltContextFunction Members
    }
}
