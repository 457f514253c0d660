/*
 * Implements fd:setop(op, selector). The operation string op is run through the context's
 * XsltExtensions.Select, starting from the context's current node and position. The selector
 * expression is evaluated on each node that Select returns. Each result is wrapped as an <item>
 * element under a new <root> element, and the items are returned as a node-set in the order Select
 * produced them.
 */
using System;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Zenveza.Api
{
    internal class lanraVikXslSetOpFunction : IXsltContextFunction
    {
        #region IXsltContextFunction Members

        public object Invoke(XsltContext xsltContext, object[] args, XPathNavigator docContext)
        {
            lanraVikXsltContext ctx = xsltContext as lanraVikXsltContext;
            if (ctx == null)
                throw new ArgumentException("Xslt-context of type lanraVikXsltContext required", "xsltContext");

            // The function requires exactly two arguments, and both must be strings.
            if (args.Length != 2)
                throw new ArgumentException("Invalid number of arguments supplied");
            string op = args[0] as string;
            string selector = args[1] as string;
            if (op == null || selector == null)
                throw new ArgumentException("Arguments of incorrect type supplied");

            XsltExtensions ext = ctx.XsltExt;
            if (ext == null)
                throw new ArgumentException("No XsltExtensions supplied through XsltContext", "xsltContext");

            XPathNodeIterator funcSource = ctx.CurrentNode; //current walked node pos
            // The selector is compiled once and bound to this context, so fd: functions and
            // prefixes inside it resolve the same way as in the outer expression.
            XPathExpression exp = funcSource.Current.Compile(selector);
            exp.SetContext(ctx);

            // If Select returns null, the function returns null rather than an empty node-set.
            XPathNodeIterator it = ext.Select(funcSource, ctx.CurrentPosition, op, null, "fd:setop(,)", "inline-function");
            if (it == null)
                return null;

            List<object> queryResults = new List<object>();
            while (it.MoveNext())
            {
                // Each node evaluates its own clone of the compiled selector.
                queryResults.Add(it.Current.Evaluate(exp.Clone()));
            }

            // Selecting "item" from the root yields the wrapped results in list order.
            return ObjectListToNode(queryResults).Select("item");
        }

        private XPathNavigator ObjectListToNode(List<object> list)
        {
            XElement root = new XElement("root");
            foreach (var obj in list)
            {
                // Each result becomes element text. For example, a number 3 gives <item>3</item>
                // and a boolean true gives <item>true</item>.
                root.Add(new XElement("item", obj));
            }
            return root.CreateNavigator();
        }

        public XPathResultType[] ArgTypes
        {
            get
            {
                return new XPathResultType[] { XPathResultType.String, XPathResultType.String };
            }
        }

        public int Maxargs
        {
            get
            {
                return 2;
            }
        }
        public int Minargs
        {
            get
            {
                return 2;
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
