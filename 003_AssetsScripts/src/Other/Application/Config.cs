/*
 * Reads single values from an XML file loaded from Resources at Application/config. GetString
 * prefixes every path with "config/", parses the file once on first use into the shared static
 * navigator, and returns the text of the first node the XPath selects. A missing file throws. The
 * typed getters all parse that string.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.XPath;
using UnityEngine;

namespace Assets.Scripts.Other.Application
{
    public class Config
    {
        private const string CONFIG_PATH = "Application/config";
        private const string PREFIX = "config/";

        private static XPathDocument doc;
        private static XPathNavigator nav;

        public static int GetInt(string xPath)
        {
            string value = GetString(xPath);

            // A missing or unparsable value is logged and returned as -1; a missing path gives
            // null, which int.Parse rejects, so it also ends here as -1.
            int result = -1;

            try
            {
                result = int.Parse(value, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                Debug.Log("Unable to parse integer from given XML path - " + e.Message);
            }

            return result;
        }

        public static float GetFloat(string xPath)
        {
            string value = GetString(xPath);

            float result = -1;

            try
            {
                result = float.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
            }
            catch (Exception e)
            {
                Debug.Log("Unable to parse float from given XML path - " + e.Message);
            }

            return result;
        }

        public static bool GetBool(string xPath)
        {
            string value = GetString(xPath);

            // Case-sensitive exact match: "True", "1" or a missing path all give false.
            return "true".Equals(value);
        }

        public static string GetString(string xPath)
        {
            // For example, "application/script_editor" becomes the XPath
            // "config/application/script_editor".
            xPath = PREFIX + xPath;

            if (doc == null)
            {
                TextAsset txt = Resources.Load(CONFIG_PATH) as TextAsset;

                if (txt == null)
                {
                    throw new NullReferenceException("Unable to load " + CONFIG_PATH);
                }

                MemoryStream ms = new MemoryStream(txt.bytes);
                doc = new XPathDocument(ms);
                nav = doc.CreateNavigator();
            }

            XPathExpression expression = nav.Compile(xPath);
            XPathNodeIterator iterator = nav.Select(expression);

            // Only the first match is used; its Value is the concatenated text of that node and
            // its descendants.
            if (!iterator.MoveNext() || iterator.Current == null || iterator.Current.Value == null)
            {
                Debug.LogError("Invalid xPath to XML config file: '" + xPath + "'");
                return null;
            }

            string result = iterator.Current.Value;

            return result;
        }
    }
}
