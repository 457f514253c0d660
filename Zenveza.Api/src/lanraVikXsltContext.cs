/*
 * Provides the XsltContext under which fd:current(), fd:setop() and fd:position() are resolved. It
 * carries the mutable CurrentNode and CurrentPosition values that those functions read, and the
 * XsltExtensions object that setop delegates to. Whitespace is preserved, document order
 * comparison always reports equal, and no variables are resolved.
 */
using System;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml;

namespace Zenveza.Api
{
    internal class lanraVikXsltContext : XsltContext
    {
        private readonly XsltExtensions _xsltExt;

        /// <summary>
        /// These are plain settable values; the functions read them at call time, so they must be
        /// assigned before an fd: call is evaluated.
        /// </summary>
        public XPathNodeIterator CurrentNode { get; set; }
        public int CurrentPosition { get; set; }

        public lanraVikXsltContext(NameTable table, XsltExtensions xsltExt)
            : base(table)
        {
            // Maps "fd" to "urn:lanraVikXsltContext" only if the prefix is not already declared.
            if (!HasNamespace("fd"))
                AddNamespace("fd", "urn:lanraVikXsltContext");

            _xsltExt = xsltExt;
        }

        public XsltExtensions XsltExt
        {
            get
            {
                return _xsltExt;
            }
        }

        #region XsltContext Members

        /// <summary>
        /// Matching is on the literal prefix "fd", not on its namespace URI. A new function object
        /// is created for each resolution.
        /// </summary>
        public override IXsltContextFunction ResolveFunction(string prefix, string name, XPathResultType[] argTypes)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");

            if (prefix == "fd")
            {
                switch (name)
                {
                    case "current":     //returns XPathNodeIterator
                        return new lanraVikXslCurrentNodeFunction();

                    case "setop":       //returns XPathNodeIterator
                        return new lanraVikXslSetOpFunction();

                    case "position":    //returns number
                        return new lanraVikXslPositionFunction();

                    default:
                        // An unknown name under "fd" throws an exception, whereas other prefixes
                        // fall through to null.
                        throw new ArgumentException("Invalid function specified (" + name + ")");
                }
            }

            return null;
        }

        public override int CompareDocument(string baseUri, string nextbaseUri)
        {
            // Returning 0 treats any two documents as having the same order.
            return 0;
        }

        public override bool PreserveWhitespace(XPathNavigator node)
        {
            return true;
        }

        /// <summary>
        /// No variables are resolved; every lookup returns null.
        /// </summary>
        public override IXsltContextVariable ResolveVariable(string prefix, string name)
        {
            return null;
        }

        public override bool Whitespace
        {
            get
            {
                return true;
            }
        }

        #endregion XsltContext Members
    }
}
