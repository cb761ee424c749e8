using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Other.CharacterUtils;
using System.Xml;

namespace Assets.Scripts.Other.Utilities
{
    /// <summary>
    /// A utility class used to interface more easily with XML documents.
    /// </summary>
    public class XMLSaver
    {
        private string path;
        private bool usePlayerPrefs;
        private byte[] encryptionKeys;
        private bool useEncryption;

        private XmlDocument doc;
        private XmlNode root;

        /// <summary>
        /// Initializes a new instance of the <see cref="XMLSaver"/> class.
        /// </summary>
        /// <param name="path">Path to the XML file.</param>
        /// <param name="usePlayerPrefs">Whether to save and load using PlayerPrefs or using a normal file stream.</param>
        /// <param name="useEncryption">Whether to use encryption. Only used if <paramref name="usePlayerPrefs">usePlayerPrefs</paramref> is <c>false</c></param>
        /// <param name="encryptionKeys">The encryption keys. Only used if <paramref name="usePlayerPrefs">usePlayerPrefs</paramref> is <c>false</c> and <paramref name="useEncryption">useEncryption</paramref> is <c>true</c></param>
        public XMLSaver(string path, bool usePlayerPrefs, bool useEncryption, params byte[] encryptionKeys)
        {
            this.path = path;
            this.usePlayerPrefs = usePlayerPrefs;
            this.encryptionKeys = encryptionKeys;
            this.useEncryption = useEncryption;
            doc = new XmlDocument();
            // External entities and DTDs are not fetched while parsing, so loading never reaches
            // outside the given text or file.
            doc.XmlResolver = null;
            if (usePlayerPrefs)
            {
                // In PlayerPrefs mode the whole document is stored as one string, with the path
                // used as the key.
                doc.LoadXml(PlayerPrefs.GetString(path));
            }
            else
            {
                MemoryStream ms = LoadAsMemoryStream(path);
                // The bytes are XORed back with the same key array used when saving. A different
                // key array gives bytes that no longer parse as XML.
                MemoryStream st = useEncryption ? new MemoryStream(CraptographyDecrypt(ms.ToArray(), encryptionKeys)) : ms;
                doc.Load(st);
            }
            // All key paths are relative to this element, so the first Key names a child of the
            // root, not the root itself.
            root = doc.DocumentElement;
        }

        /// <summary>
        /// Loads the file at filepath into a MemoryStream
        /// </summary>
        private MemoryStream LoadAsMemoryStream(string filePath)
        {
            FileStream fileStream = new FileStream(filePath, FileMode.Open);
            MemoryStream memoryStream = new MemoryStream();
            // Sizing the stream first lets the file be read straight into its buffer. Position
            // stays at 0, so Load reads from the start. The int cast limits files to int.MaxValue
            // bytes.
            memoryStream.SetLength(fileStream.Length);
            fileStream.Read(memoryStream.GetBuffer(), 0, (int)fileStream.Length);
            fileStream.Flush();
            fileStream.Close();

            return memoryStream;
        }

        /// <summary>
        /// Writes the specified value to the specified path in the file
        /// and creates all non-existant children in the path as well.
        /// </summary>
        /// <param name="keys">The path to the value in the XML file.</param>
        /// <param name="value">The value you want to save</param>
        public void Write(Key[] keys, string value)
        {
            // NavigateTo creates every missing element on the way, so Write never fails on an
            // absent path. An Append key adds a new sibling on every call.
            XmlNode node = NavigateTo(keys.ToList(), root);
            node.InnerText = value;
        }

        public XmlDocument GetDocument()
        {
            return doc;
        }

        /// <summary>
        /// Reads the value at the specifed path.
        /// </summary>
        /// <param name="keys">The key path to the value you want to read.</param>
        /// <returns>A string array containing the innerText of each node in the specified keypath.</returns>
        public string[] Read(Key[] keys)
        {
            // Navigating to the parent creates any missing parent elements in the in-memory
            // document. The last key's Index and Append are ignored here, and every same-named
            // child is returned. The keys array must not be empty.
            XmlNode parentNode = NavigateToParent(keys, 1, root);
            XmlNodeList nodes = parentNode.SelectNodes(keys.Last().Name);
            if (nodes == null)
                return new string[0];

            List<string> result = new List<string>();
            foreach (XmlNode node in nodes)
            {
                result.Add(node.InnerText);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Removes all the nodes at the specified key path.
        /// </summary>
        /// <param name="keys">The key path to the nodes you want to remove.</param>
        public void Remove(Key[] keys)
        {
            XmlNode parent = NavigateToParent(keys, 1, root);
            if (keys.Last().Index >= 0)
            {
                parent.RemoveChild(NavigateTo(keys.ToList(), root));
                return;
            }

            // The children are copied first because removing from the live ChildNodes list while
            // enumerating it would skip nodes.
            List<XmlNode> children = parent.ChildNodes.Cast<XmlNode>().ToList();
            string name = keys.Last().Name;
            foreach (XmlNode node in children.Where(node => node.Name.Equals(name)))
            {
                parent.RemoveChild(node);
            }
        }

        /// <summary>
        /// Removes all the children of a node at a specified key path.
        /// </summary>
        /// <param name="keys">The key path to the node whose children you want to remove.</param>
        public void RemoveChildren(Key[] keys)
        {
            XmlNode node = NavigateTo(keys.ToList(), root);
            // The children are copied before removal for the same reason as in Remove.
            List<XmlNode> children = node.ChildNodes.Cast<XmlNode>().ToList();
            foreach (XmlNode child in children)
            {
                node.RemoveChild(child);
            }
        }

        /// <summary>
        /// Gets the count of occurrences of a node.
        /// </summary>
        /// <param name="keys">The key path to the ending node.</param>
        public int CountOccurrences(Key[] keys)
        {
            XmlNode parentNode = NavigateToParent(keys, 1, root);
            XmlNodeList nodes = parentNode.SelectNodes(keys.Last().Name);
            return nodes == null ? 0 : nodes.Count;
        }

        private XmlNode NavigateToParent(Key[] keys, int back, XmlNode node)
        {
            // With back = 1 the last key is dropped. For example, keys [a, b, c] navigate to b.
            List<Key> partialKeys = keys.Take(keys.Length - back).ToList();
            XmlNode parent = NavigateTo(partialKeys, node);
            return parent;
        }

        private XmlNode NavigateTo(List<Key> keys, XmlNode node)
        {
            // An empty key list ends the recursion and returns the current node.
            if (keys.Count == 0)
                return node;

            Key key = keys[0];
            string name = key.Name;
            int index = key.Index;
            if (index >= 0)
            {
                // The name is used as an XPath step, so it must be a valid element name.
                XmlNodeList nodes = node.SelectNodes(name);
                if (nodes == null) return null;
                XmlNode foundNode = index < nodes.Count
                    ? nodes[index]
                    : null;
                // Elements are appended until one exists at the index. Example: with 1 existing
                // element and index 3, three are created, and the last is returned as element 3.
                for (int i = nodes.Count; index >= i; ++i)
                {
                    foundNode = doc.CreateElement(name);
                    node.AppendChild(foundNode);
                }
                return NavigateTo(keys.Skip(1).ToList(), foundNode);
            }

            // A negative Index means the first matching child, or a new one when none exists or
            // Append is set.
            XmlNode n = node.SelectSingleNode(name);
            if (n == null || key.Append)
            {
                n = doc.CreateElement(name);
                node.AppendChild(n);
            }

            return NavigateTo(keys.Skip(1).ToList(), n);
        }

        private static byte[] CraptographyEncrypt(byte[] data, byte[] keys)
        {
            byte[] encryptedBytes = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                // XOR with the key bytes repeated cyclically. Encrypt and decrypt are the same
                // operation, so applying them in turn with the same keys restores the data. An
                // empty key array throws DivideByZeroException.
                encryptedBytes[i] = (byte)(data[i] ^ keys[i % keys.Length]);
            }
            return encryptedBytes;
        }

        private static byte[] CraptographyDecrypt(byte[] data, byte[] keys)
        {
            byte[] decryptedBytes = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                decryptedBytes[i] = (byte)(keys[i % keys.Length] ^ data[i]);
            }
            return decryptedBytes;
        }

        /// <summary>
        /// Save the doc in the <see cref="XMLSaver">XMLSaver</see> to the file.
        /// </summary>
        public void Save()
        {
            Save(path, usePlayerPrefs, doc, useEncryption, encryptionKeys);
        }

        private static void Save(string savePath, bool usePlayerPrefs, XmlDocument saveDoc, bool encrypt, byte[] encryptionKeys)
        {
            if (usePlayerPrefs)
            {
                // The PlayerPrefs branch ignores the encrypt flag and stores plain text.
                StringWriter sw = new StringWriter();
                XmlWriter xw = XmlWriter.Create(sw);
                saveDoc.WriteTo(xw);
                xw.Flush();
                PlayerPrefs.SetString(savePath, sw.ToString());
                return;
            }

            MemoryStream stream = new MemoryStream();
            XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
            xmlTextWriter.Formatting = Formatting.Indented;
            saveDoc.WriteTo(xmlTextWriter);
            xmlTextWriter.Flush();
            stream.Position = 0;

            byte[] bytes = encrypt ? CraptographyEncrypt(stream.ToArray(), encryptionKeys) : stream.ToArray();
            MemoryStream s = new MemoryStream(bytes);
            // FileMode.Create truncates an existing file, so the previous contents are fully
            // replaced.
            FileStream fileStream = new FileStream(savePath, FileMode.Create);
            s.WriteTo(fileStream);
            fileStream.Close();
        }

        public static void CreateFile(XmlDocument doc, string path, bool usePlayerPrefs, bool encrypt, byte[] encryptionKeys)
        {
            // The document is serialized and parsed again, so the saved copy does not share nodes
            // with the caller's document.
            MemoryStream stream = new MemoryStream();
            XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
            xmlTextWriter.Formatting = Formatting.Indented;
            doc.WriteTo(xmlTextWriter);
            xmlTextWriter.Flush();
            // Rewinding is required before Load, which reads from the current position.
            stream.Position = 0;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(stream);

            Save(path, usePlayerPrefs, xmlDoc, encrypt, encryptionKeys);
        }
    }

    /// <summary>
    /// Not a great way to store values, use for interop only.
    /// </summary>
    public class Key
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Key"/> class.
        /// </summary>
        /// <param name="name">The name of the Node.</param>
        public Key(string name)
        {
            Name = name;
            // An Index of -1 marks "no index", which NavigateTo treats as the first match.
            Index = -1;
            Append = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Key"/> class.
        /// </summary>
        /// <param name="name">The name of the Node.</param>
        /// <param name="append">Should a new Node always be made with the same name</param>
        public Key(string name, bool append)
        {
            Name = name;
            Index = -1;
            Append = append;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Key"/> class.
        /// </summary>
        /// <param name="name">The name of the Node.</param>
        /// <param name="index">The index of the Node.</param>
        public Key(string name, int index)
        {
            Name = name;
            Index = index;
            Append = false;
        }

        public string Name { get; private set; }
        public int Index { get; private set; }
        public bool Append { get; private set; }
    }	
}
