/*
 * Writes a snapshot of the current ASP.NET request as nested XML: an HttpContext element holding
 * request, response, session, application and cache sections, each a child element whose entries
 * become attributes. Every method that writes opens its element before a try and closes it after,
 * so a failure while reading state or writing attributes still leaves the XML balanced. The
 * exception goes into the caller's list instead of propagating, and the later sections still run.
 * Names pass through XmlConvert.EncodeName so that arbitrary keys become legal XML names.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Principal;
using System.Web;
using System.Web.SessionState;
using System.Xml;

namespace Quasaren.Core.Web
{
    public static class HttpContextHelper
    {
        /// <summary>
        /// The HttpContext element is closed even if a section throws. HttpContext.Current is null
        /// outside a request, and then every section is written as an empty element.
        /// </summary>
        public static void WriteHttpContextDescription(XmlWriter writer, List<Exception> exceptionWhileLoggingList)
        {
            writer.WriteStartElement("HttpContext");
            try
            {
                HttpContext context = null;
                context = HttpContext.Current;

                // Sections are written in this fixed order; each one catches its own exceptions,
                // so a failing section does not stop the next.
                AppendHttpRequestDescription(writer, context, exceptionWhileLoggingList);
                AppendHttpResponseDescription(writer, context, exceptionWhileLoggingList);
                AppendHttpSessionStateDescription(writer, context, exceptionWhileLoggingList);
                AppendHttpApplicationStateDescription(writer, context, exceptionWhileLoggingList);
                AppendCacheDescription(writer, context, exceptionWhileLoggingList);
            }
            catch (Exception ex)
            {
                // Exceptions are collected, not rethrown, so a failure here does not abort the
                // surrounding log output.
                exceptionWhileLoggingList.Add(ex);
            }
            writer.WriteEndElement();
        }

        #region Retrieve State Info

        /// <summary>
        /// Each request collection becomes its own child element; a throw inside one is caught by
        /// WriteElementAttributes, so the remaining collections are still written.
        /// </summary>
        public static void AppendHttpRequestDescription(XmlWriter writer, HttpContext context, List<Exception> exceptionWhileLoggingList)
        {
            writer.WriteStartElement("HttpRequest");
            try
            {
                if (context != null)
                {
                    // If reading context.Request throws, the catch below lists the exception and
                    // the section is closed empty.
                    HttpRequest request = context.Request;
                    if (request != null)
                    {
                        WriteElementAttributes(writer, request.Form, "Form", exceptionWhileLoggingList);
                        // AcceptTypes is a string array; if it is null, reading its Length throws
                        // inside that overload's try, so the exception is listed and an empty
                        // element is still written.
                        WriteElementAttributes(writer, request.AcceptTypes, "AccepTypes", exceptionWhileLoggingList);
                        WriteElementAttributes(writer, request.Headers, "Headers", exceptionWhileLoggingList);
                        WriteElementAttributes(writer, request.Params, "Params", exceptionWhileLoggingList);
                        WriteElementAttributes(writer, request.QueryString, "QueryString", exceptionWhileLoggingList);
                        WriteElementAttributes(writer, request.ServerVariables, "ServerVariables", exceptionWhileLoggingList);
                        // Strings go to the single-value overload, so an AnonymousID of "abc"
                        // gives <AnonymousID AnonymousID="abc" />.
                        WriteElementAttributes(writer, request.AnonymousID, "AnonymousID", exceptionWhileLoggingList);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionWhileLoggingList.Add(ex);
            }
            writer.WriteEndElement();
        }

        public static void AppendHttpResponseDescription(XmlWriter writer, HttpContext context, List<Exception> exceptionWhileLoggingList)
        {
            writer.WriteStartElement("Response");
            try
            {
                if (context != null)
                {
                    HttpResponse response = context.Response;
                    if (response != null)
                    {
                        WriteElementAttributes(writer, response.Cookies, "ResponseCookies", exceptionWhileLoggingList);
                        WriteElementAttributes(writer, response.RedirectLocation, "RedirectLocation", exceptionWhileLoggingList);
                        // Status is the full status line, for example "200 OK".
                        WriteElementAttributes(writer, response.Status, "Status", exceptionWhileLoggingList);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionWhileLoggingList.Add(ex);
            }
            writer.WriteEndElement();
        }

        public static void AppendHttpSessionStateDescription(XmlWriter writer, HttpContext context, List<Exception> exceptionWhileLoggingList)
        {
            writer.WriteStartElement("Session");
            try
            {
                if (context != null)
                {
                    // Session is null when the handler runs without session state, which leaves an
                    // empty Session element.
                    HttpSessionState session = context.Session;
                    if (session != null)
                    {
                        // CookieMode is written by its enum name.
                        WriteElementAttributes(writer, session.CookieMode.ToString(), "CookieMode", exceptionWhileLoggingList);
                        WriteElementAttributes(writer, session.SessionID, "SessionID", exceptionWhileLoggingList);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionWhileLoggingList.Add(ex);
            }
            writer.WriteEndElement();
        }

        public static void AppendHttpApplicationStateDescription(XmlWriter writer, HttpContext context, List<Exception> exceptionWhileLoggingList)
        {
            writer.WriteStartElement("Application");
            try
            {
                if (context != null)
                {
                    HttpApplicationState application = context.Application;
                    if (application != null)
                    {
                        for (int i = 0; i < application.Count; i++)
                        {
                            // The key names the element and its attribute, the value's ToString()
                            // is the attribute's value. A null entry throws and stops the rest of
                            // the application section.
                            WriteElementAttributes(writer, application[i].ToString(), application.GetKey(i), exceptionWhileLoggingList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionWhileLoggingList.Add(ex);
            }
            writer.WriteEndElement();
        }

        public static void AppendCacheDescription(XmlWriter writer, HttpContext context, List<Exception> exceptionWhileLoggingList)
        {
            writer.WriteStartElement("Cache");
            try
            {
                if (context != null)
                {
                    System.Web.Caching.Cache cache = context.Cache;
                    if (cache != null)
                    {
                        foreach (System.Collections.DictionaryEntry cacheItem in cache)
                        {
                            // The key names the element and its attribute, the value's ToString()
                            // is the attribute's value.
                            WriteElementAttributes(writer, cacheItem.Value.ToString(), (string)cacheItem.Key, exceptionWhileLoggingList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionWhileLoggingList.Add(ex);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Public overload for a NameValueCollection: one element named by title, with one
        /// attribute per key holding that key's value. Multi-valued keys come out comma-joined
        /// through the indexer, so a=1&amp;a=2 gives a="1,2".
        /// </summary>
        public static void WriteElementAttributes(XmlWriter writer, NameValueCollection collection, string title, List<Exception> exceptionWhileLoggingList)
        {
            writer.WriteStartElement(XmlConvert.EncodeName(title));
            try
            {
                // If writing any attribute throws, the exception is listed, the remaining keys are
                // skipped and the element is still closed.
                foreach (var key in collection.Keys)
                {
                    // EncodeName escapes characters not allowed in XML names, so a key "my key"
                    // becomes my_x0020_key.
                    writer.WriteAttributeString(XmlConvert.EncodeName((string)key), collection[(string)key]);
                }
            }
            catch (Exception ex)
            {
                exceptionWhileLoggingList.Add(ex);
            }
            writer.WriteEndElement();
        }

        private static void WriteElementAttributes(XmlWriter writer, string[] collection, string prefix, List<Exception> exceptionWhileLoggingList)
        {
            // Writes nothing, not even an element, when prefix is null or empty.
            if (String.IsNullOrEmpty(prefix))
            {
                return;
            }
            writer.WriteStartElement(XmlConvert.EncodeName(prefix));
            try
            {
                for (int i = 0; i < collection.Length; i++)
                {
                    string value = collection[i];
                    if (!String.IsNullOrEmpty(value))
                    {
                        writer.WriteAttributeString(XmlConvert.EncodeName(prefix + "_" + i), value);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionWhileLoggingList.Add(ex);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes an element and an attribute both named prefix; an empty value leaves the element
        /// without attributes. Unlike the array and cookie overloads, it opens the element before
        /// checking prefix and outside the try, so any exception from that call reaches the
        /// caller's catch.
        /// </summary>
        private static void WriteElementAttributes(XmlWriter writer, string value, string prefix, List<Exception> exceptionWhileLoggingList)
        {
            writer.WriteStartElement(XmlConvert.EncodeName(prefix));
            try
            {
                if (!String.IsNullOrEmpty(prefix) && !String.IsNullOrEmpty(value))
                {
                    writer.WriteAttributeString(XmlConvert.EncodeName(prefix), value);
                }
            }
            catch (Exception ex)
            {
                exceptionWhileLoggingList.Add(ex);
            }
            writer.WriteEndElement();
        }

        private static void WriteElementAttributes(XmlWriter writer, HttpCookieCollection collection, string prefix, List<Exception> exceptionWhileLoggingList)
        {
            if (String.IsNullOrEmpty(prefix))
            {
                return;
            }
            writer.WriteStartElement(XmlConvert.EncodeName(prefix));
            try
            {
                foreach (string key in collection.Keys)
                {
                    // Each cookie is looked up by name and left out when its value is empty; the
                    // attribute is named prefix_key, so a cookie called lang gives
                    // ResponseCookies_lang.
                    string value = collection[key].Value;
                    if (!String.IsNullOrEmpty(value))
                    {
                        writer.WriteAttributeString(XmlConvert.EncodeName(prefix + "_" + key), value);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionWhileLoggingList.Add(ex);
            }
            writer.WriteEndElement();
        }

        #endregion
    }
}
