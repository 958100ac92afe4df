namespace Quasaren.Core.Xml
{
	#region Using Directive

	using System;
	using System.Web;
	using System.Xml;
	using System.IO;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Collections.Generic;
	using System.Data.SqlClient;
    using Quasaren.Core.Collections.Generic;
    using Quasaren.Core.Text;
    using System.Reflection;

	#endregion

	/// <summary>
	/// Classe utilitaire afin de réaliser certaines opérations sur le XML.
	/// </summary>
	public static class XmlHelper
	{
        /// <summary>
        /// Characters replaced by '_' in element names, on top of those that XML names forbid.
        /// </summary>
        private static readonly Set<Char> _invalidAttributeChars;

        static XmlHelper()
        {
            _invalidAttributeChars = new Set<Char>();
            _invalidAttributeChars.AddMany(Path.GetInvalidPathChars());
            _invalidAttributeChars.AddMany(Path.GetInvalidFileNameChars());
            // Invalid in Windows file names, but not in Path's lists on other systems.
            _invalidAttributeChars.AddMany("\"<>|:*?\\");
            // Space, '.', '+' and '$' are also replaced, although '.' is legal in XML names.
            _invalidAttributeChars.Add(' ');
            _invalidAttributeChars.Add('.');
            _invalidAttributeChars.Add('+');
            _invalidAttributeChars.Add('$');
        }

		#region Methods
		/// <summary>
		/// Renomer le tag XML
		/// </summary>
		/// <param name="element">Élément XML.</param>
		/// <param name="newLocalName">Nouveau nom.</param>
		public static XmlElement RenameElement(XmlElement element, String newLocalName)
		{
			#region Parameters Validation
			if (element == null)
			{
				// The parameter name is read by reflection, so the message follows a rename of the
				// parameter.
				throw new ArgumentNullException(MethodBase.GetCurrentMethod().GetParameters()[0].Name);
			}

			if (String.IsNullOrEmpty(newLocalName))
			{
				throw new ArgumentNullException(MethodBase.GetCurrentMethod().GetParameters()[1].Name);
			}

			// The element must be attached, since the new element takes its place through the
			// parent.
			if (element.ParentNode == null)
			{
				throw new ArgumentNullException(MethodBase.GetCurrentMethod().GetParameters()[0].Name + ".ParentNode");
			}

			if (element.OwnerDocument == null)
			{
				throw new ArgumentNullException(MethodBase.GetCurrentMethod().GetParameters()[0].Name + ".OwnerDocument");
			}
			#endregion
			// Prefix and namespace are kept; only the local name changes.
			XmlElement newElement = element.OwnerDocument.CreateElement
				(element.Prefix, newLocalName, element.NamespaceURI);

			// Append des éléments fils
			List<XmlNode> children = new List<XmlNode>();

			// Children are copied to a list first, because AppendChild moves each node out of
			// element.ChildNodes, which would shift while being enumerated.
			foreach (XmlNode node in element.ChildNodes)
			{
				children.Add(node);
			}

			foreach (XmlNode node in children)
			{
				newElement.AppendChild(node);
			}

			// Copie des attributs du vieux tag vers le nouveau
			List<XmlAttribute> attributes = new List<XmlAttribute>();

			// Copied for the same reason: appending an attribute to the new element detaches it
			// from the old one.
			foreach (XmlAttribute att in element.Attributes)
			{
				attributes.Add(att);
			}

			foreach (XmlAttribute att in attributes)
			{
				newElement.Attributes.Append(att);
			}

			// On réèplace l'ancien tag par le nouveau dans le conteneur
			element.ParentNode.ReplaceChild(newElement, element);

			// On retourne le nouveau noeud
			return newElement;
		}

        /// <summary>
        /// Ajouter les entêtes pour les espaces de noms.
        /// </summary>
        public static void CreateXmlNamespaceWrapper(Set<String> ns, StringBuilder sb, out XmlNamespaceManager nsmgr)
        {
            // With a null or empty set, the manager stays empty and nothing is appended.
            nsmgr = new XmlNamespaceManager(new NameTable());
            if (ns == null || ns.Count <= 0) return;

            // The default namespace and every prefix get a fresh random URI, so prefixed tags in
            // arbitrary text still parse. The manager maps each prefix to the same URI.
            sb.Append(@"xmlns=""" + Guid.NewGuid().ToString("N") + @""" ");
            foreach (var prefix in ns)
            {
                string uri = Guid.NewGuid().ToString("N");
                sb.Append(@"xmlns:" + prefix + @"=""" + uri + @""" ");
                nsmgr.AddNamespace(prefix, uri);
            }
        }

        /// <summary>
        /// Récupère la chaîne intérieur sans le corps.
        /// </summary>
        public static String GetInnerXmlWithoutXmlNamespace(XmlNode node)
        {
            string innerXml = node.InnerXml;
            // Drops everything up to the first '>' and from the last '<', that is, the wrapping
            // element's tags. For example, "<div xmlns=\"x\" >a<b/>c</div>" gives "a<b/>c".
            int start = innerXml.IndexOf('>') + 1;
            int end = innerXml.LastIndexOf('<');
            int length = end - start;
            return innerXml.Substring(start, length);
        }

        /// <summary>
        /// Convertit une chaîne en chaîne formaté HTML. Remplace les < par des balises, autorise la balise BR et crée des &apos;
        /// Attention, XmlHelper travail beaucoup avec son propre type d'espace de nom.
        /// </summary>
        public static String GetHtmlEncodedString(String inputText)
        {
            return GetHtmlEncodedString(inputText, new Set<String>());
        }

        /// <summary>
        /// Convertit une chaîne en chaîne formaté HTML. Remplace les < par des balises, autorise la balise BR et crée des &apos;
        /// Attention, XmlHelper travail beaucoup avec son propre type d'espace de nom.
        /// </summary>
        public static String GetHtmlEncodedString(String inputText, Set<String> ns)
        {
            // Null, empty and whitespace-only input all return an empty string.
            if (String.IsNullOrEmpty(inputText) || String.IsNullOrEmpty(inputText.Trim()))
                return String.Empty;

            var sb = new StringBuilder();
            XmlNamespaceManager nsmgr;
            XmlHelper.CreateXmlNamespaceWrapper(ns, sb, out nsmgr);

            var xmlDoc = new XmlDocument(nsmgr.NameTable);
            // <br> becomes <br /> so it parses as XML. &nbsp; becomes a space because XML does not
            // define that entity.
            inputText = Regex.Replace(inputText, "<br>", "<br />", RegexOptions.IgnoreCase);
            inputText = inputText.Replace("&nbsp;", " ");
            try
            {
                // The namespace declarations sit on the div, so prefixed tags in the input
                // resolve.
                xmlDoc.LoadXml(@"<div " + sb.ToString() + @" >" + inputText + @"</div>");
            }
            catch (XmlException)
            {
                // Text that isn't well-formed markup (a bare & or <, an HTML entity) is encoded
                // whole, its BR tags kept.
                return EncodeText(inputText).Replace("&lt;br /&gt;", "<br />");
            }
            CleanHtmlNodesValues(xmlDoc.ChildNodes);

            // InnerXml escapes the already encoded text once more and HtmlDecode undoes that. For
            // example, text "a < b" becomes "a &lt; b" in the result.
            return HttpUtility.HtmlDecode(GetInnerXmlWithoutXmlNamespace(xmlDoc));
        }

        /// <summary>
        /// Nettoyer les noeuds.
        /// </summary>
        private static void CleanHtmlNodesValues(XmlNodeList xmlNodeList)
        {
            foreach (XmlNode node in xmlNodeList)
            {
                // Only text nodes are encoded; comments and CDATA keep their content.
                if (node.NodeType == XmlNodeType.Text)
                    node.InnerText = EncodeText(node.InnerText);

                // Attribute values are cleaned as text is, so the final decode can't turn them
                // into markup.
                if (node.Attributes != null)
                    foreach (XmlAttribute attribute in node.Attributes)
                        attribute.Value = EncodeText(attribute.Value);
                
                if (node.HasChildNodes)
                    CleanHtmlNodesValues(node.ChildNodes);
            }
        }

        /// <summary>
        /// Text HTML-encoded once, whatever entities it held, with its apostrophes as &amp;#39;.
        /// </summary>
        private static string EncodeText(string text)
        {
            // Decoding first keeps existing entities from being doubled, so "&amp;" stays "&amp;"
            // and does not become "&amp;amp;".
            return HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(text)).Replace("'", "&#39;");
        }

        /// <summary>
        /// Permet d'obtenir le nom d'un élément qui est valide pour XML.
        /// Retourne une chaîne vide sinon.
        /// </summary>
        public static String GetCleanElementName(String elementName)
        {
            // Diacritics are removed first, so "é" becomes "e" rather than being kept or replaced.
            var withoutDiacritics = StringHelper.RemoveDiacritics(elementName);

            var cleanName = new StringBuilder();
            foreach (var c in withoutDiacritics)
            {
                //Remplacer les caractères suivants par _
                if (_invalidAttributeChars.Contains(c) || !XmlConvert.IsNCNameChar(c))
                {
                    // One underscore per rejected character. For example, "1st name" becomes
                    // "1st_name", and then "_1st_name" below.
                    cleanName.Append('_');
                    continue;
                }

                cleanName.Append(c);
            }

            // A name can't start with a digit, a hyphen or a period.
            if (cleanName.Length > 0 && !XmlConvert.IsStartNCNameChar(cleanName[0]))
                cleanName.Insert(0, '_');

            // An empty name stays empty.
            return cleanName.ToString();
        }

        /// <summary>
        /// Récupère une valeur d'attribut d'un noeud.
        /// </summary>
        public static string GetAttributeValue(XmlNode node, string attName, string defaultValue)
        {
            // The node must be an element; other node types have no attribute collection. A
            // missing attribute returns defaultValue.
            if (node.Attributes[attName] != null)
                return node.Attributes[attName].Value;
            else
                return defaultValue;
        }

		#endregion
	}
}
