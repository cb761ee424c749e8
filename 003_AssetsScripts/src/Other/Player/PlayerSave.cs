/*
 * Stores player progress in an XML save file: the format version, acquired elements, spells as
 * ordered lists of element names, options, and custom objects serialized to XML. Every public
 * method goes through GetSaver, which creates the file from a default resource when it is missing
 * or unreadable, then caches the saver for the current path. Each write method calls Save right
 * away, so changes reach the file one call at a time. The config values are read once, when the
 * class is first used.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.Options;
using Assets.Scripts.Other.Spells;
using Assets.Scripts.Other.Utilities;

using Assets.Scripts.Behaviours.Spells;

namespace Assets.Scripts.Other.Player
{
    public static class PlayerSave
    {
        private const string SAVE_FORMAT_VERSION_KEY = "save_format_version";
        private const string ACQUIRED_KEY = "acquired_elements";
        private const string SPELLS_KEY = "spells";
        private const string SPELL_KEY = "spell";
        private const string ELEMENT_KEY = "element";
        private const string CUSTOM_KEY = "custom-data";
        private const string OPTION_KEY = "option";
        private const string OPTIONS_KEY = "options";

        /// <summary>
        /// These static readonly values are fixed at type initialization, so changing the config
        /// later has no effect until restart. SAVE_PATH, by contrast, is recomputed on each access.
        /// </summary>
        private static readonly bool WEB_PLAYER = UnityEngine.Application.isWebPlayer;
        private static readonly bool USE_ENCRYPTION = Application.Config.GetBool("player_save/use_encryption");
        private static readonly string SAVE_FILE = Application.Config.GetString("player_save/path");
        private static string SAVE_PATH { get { return WEB_PLAYER ? "player-save" : UnityEngine.Application.persistentDataPath + "/" + SAVE_FILE; } }
        private static readonly string DEFAULT_FILE = Application.Config.GetString("player_save/default_file");

        private static XMLSaver saverCache;
        private static string saverCachePath;

        /// <summary>
        /// The cached saver is reused only while the path is unchanged. On the web player the
        /// file-existence check is skipped. An XmlException when loading causes the file to be
        /// overwritten with the default, which loses all saved progress.
        /// </summary>
        private static XMLSaver GetSaver()
        {
            if (saverCache != null && saverCachePath == SAVE_PATH)
            {
                return saverCache;
            }

            if (!WEB_PLAYER && !File.Exists(SAVE_PATH))
            {
                XMLSaver.CreateFile(InitSaveFile(), SAVE_PATH, WEB_PLAYER, USE_ENCRYPTION, GetKey());
            }

            try
            {
                saverCache = new XMLSaver(SAVE_PATH, WEB_PLAYER, USE_ENCRYPTION, GetKey());
            }
            catch (XmlException)
            {
                Debug.LogWarning("Player save file modified, generating fresh one");
                XMLSaver.CreateFile(InitSaveFile(), SAVE_PATH, WEB_PLAYER, USE_ENCRYPTION, GetKey());
                saverCache = new XMLSaver(SAVE_PATH, WEB_PLAYER, USE_ENCRYPTION, GetKey());
            }

            // The path is stored only after a saver was built, so a failed load leaves no stale
            // match for the next call.
            saverCachePath = SAVE_PATH;
            return saverCache;
        }

        /// <summary>
        /// Packs the ints into bytes with Buffer.BlockCopy, four bytes per int in platform byte
        /// order; eight ints give a 32-byte key.
        /// </summary>
        private static byte[] GetKey()
        {
            // Placeholder key, replace with the real one
            int[] intKey = { 0, 0, 0, 0, 0, 0, 0, 0 };

            byte[] res = new byte[intKey.Length * sizeof(int)];
            Buffer.BlockCopy(intKey, 0, res, 0, res.Length);
            return res;
        }

        /// <summary>
        /// The cache must be cleared before GetSaver runs; otherwise the unchanged path would
        /// return the old saver still holding the deleted contents.
        /// </summary>
        public static void RevertSaveFile()
        {
            File.Delete(SAVE_PATH);
            saverCache = null;
            GetSaver();
        }

        /// <summary>
        /// Hands the save path to the operating system to open with its default program. Disposing
        /// the Process object right after Start releases the handle but does not end the launched
        /// program.
        /// </summary>
        public static void OpenSaveFile()
        {
            using (var proc = new System.Diagnostics.Process
            {
                StartInfo = { FileName = SAVE_PATH }
            })
            {
                proc.Start();
            }
        }

        /// <summary>
        /// When the version key is absent, "0" is written and saved, so later calls read it back.
        /// int.Parse throws if the stored text isn't a number.
        /// </summary>
        public static int GetSaveFileVersion()
        {
            Key[] keySet = { new Key(SAVE_FORMAT_VERSION_KEY) };
            string[] res = GetSaver().Read(keySet);

            if (res.Length == 0)
            {
                GetSaver().Write(keySet, "0");
                GetSaver().Save();
                return 0;
            }

            return int.Parse(res[0]);
        }

        public static bool HasCustom(string key)
        {
            return GetSaver().CountOccurrences(KeysForCustom(key)) > 0;
        }

        /// <summary>
        /// Serializes with the object's runtime type, so a null obj throws at GetType. The XML text
        /// is stored under the custom key and saved at once.
        /// </summary>
        public static void WriteCustom(string key, object obj)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
            TextWriter writer = new StringWriter();
            xmlSerializer.Serialize(writer, obj);
            Key[] keySet = KeysForCustom(key);
            GetSaver().Write(keySet, writer.ToString());
            GetSaver().Save();
        }

        /// <summary>
        /// Indexing [0] throws when nothing is stored under the key; check HasCustom first. The
        /// stored XML must be deserializable as T.
        /// </summary>
        public static T ReadCustom<T>(string key)
        {
            string xmlString = GetSaver().Read(KeysForCustom(key))[0];
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            object obj = xmlSerializer.Deserialize(new StringReader(xmlString));

            // This also fails when deserialization yields null, since null is not T.
            if (!(obj is T))
            {
                throw new TypeLoadException("Unable to deserialize " + obj + " as " + typeof(T));
            }

            return (T)obj;
        }

        /// <summary>
        /// Each option is stored as one text entry: option class name, option Type, and serialized
        /// value, joined by commas. An entry matching the first two fields is overwritten in place;
        /// otherwise a new entry is appended.
        /// </summary>
        public static void WriteOption<T>(Option<T> option)
        {
            Key[] keySet = KeySetForOptions();
            string serializedOption = option.GetType().Name + "," + option.Type + "," + option.Serialize();
            string[] presentOptions = GetSaver().Read(keySet);

            for (int i = 0; i < presentOptions.Length; i++)
            {
                if (OptionElementMatches(presentOptions[i], option))
                {
                    // Swaps the last key for an indexed one so the write targets the i-th existing
                    // option entry.
                    keySet[keySet.Length - 1] = new Key(OPTION_KEY, i);
                    GetSaver().Write(keySet, serializedOption);
                    GetSaver().Save();
                    return;
                }
            }

            keySet[keySet.Length - 1] = new Key(OPTION_KEY, true);
            GetSaver().Write(keySet, serializedOption);
            GetSaver().Save();
        }

        /// <summary>
        /// TOption needs a constructor taking an OptionType, which Activator.CreateInstance calls
        /// by reflection. The stored value is loaded into that fresh option, and its value is
        /// returned. Throws OptionNotFoundException when no entry matches.
        /// </summary>
        public static TDataType ReadOption<TOption, TDataType>(OptionType type) where TOption : Option<TDataType>
        {
            TOption option = Activator.CreateInstance(typeof(TOption), type) as TOption;

            if (option == null)
            {
                Logger.Error("Unable to instantiate " + typeof(TOption).Name + " using reflection");
                throw new OptionNotFoundException(typeof(TOption), typeof(TDataType));
            }

            Key[] keySet = KeySetForOptions();
            string[] presentOptions = GetSaver().Read(keySet);

            for (int i = 0; i < presentOptions.Length; i++)
            {
                if (OptionElementMatches(presentOptions[i], option))
                {
                    string element = presentOptions[i];
                    // Only the text after the last comma is used, so a serialized value that
                    // itself contains commas would be cut short.
                    string serialized = element.Split(',').Last();
                    option.LoadFromSerialized(serialized);

                    return option.GetValue();
                }
            }

            Logger.Error("No matching option in save file");

            throw new OptionNotFoundException(typeof(TOption), typeof(TDataType));
        }

        /// <summary>
        /// Matches on the class name and on Type.ToString(); the stored value is ignored. An entry
        /// with fewer than two comma-separated parts would throw an IndexOutOfRangeException.
        /// </summary>
        private static bool OptionElementMatches<T>(string element, Option<T> option)
        {
            string[] split = element.Split(',');

            if (!split[0].Equals(option.GetType().Name))
            {
                return false;
            }

            if (!split[1].Equals(option.Type.ToString()))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each stored name is turned into an Element through SpellDefinitions.LoadDefinition.
        /// </summary>
        public static List<Element> GetAcquiredElements()
        {
            Key[] keySet = { new Key(ACQUIRED_KEY, -1), new Key(ELEMENT_KEY, -1) };
            string[] res = GetSaver().Read(keySet);

            return res.Select(name => new Element(SpellDefinitions.LoadDefinition(name))).ToList();
        }

        public static void WriteAcquiredElement(string elemName, bool append)
        {
            Key[] keySet = KeySetForAcquiredElement(append);
            GetSaver().Write(keySet, elemName);
            GetSaver().Save();
        }

        /// <summary>
        /// Built from GetSpellNames, so spells containing unacquired elements are already left out.
        /// </summary>
        public static List<List<Element>> GetSpells()
        {
            List<List<Element>> spells = new List<List<Element>>();
            List<List<string>> names = GetSpellNames();
            
            foreach (List<string> elementNames in names)
            {
                List<Element> spellElements = elementNames.Select(name => new Element(SpellDefinitions.LoadDefinition(name))).ToList();
                spells.Add(spellElements);
            }
            return spells;
        }

        /// <summary>
        /// Counts the spell nodes, then reads each spell's element names by spell number. Spells
        /// using any element not in the acquired list are dropped afterwards, but empty spells are
        /// kept because All is true on an empty list. After a drop, positions in the result can
        /// differ from the spell numbers used by WriteSpell and RemoveSpell.
        /// </summary>
        public static List<List<string>> GetSpellNames()
        {
            List<List<string>> spells = new List<List<string>>();

            Key[] keySet = { new Key(SPELLS_KEY), new Key(SPELL_KEY) };
            int count = GetSaver().CountOccurrences(keySet);

            for (int spellNum = 0; spellNum < count; spellNum++)
            {
                keySet = KeySetForElementsOfSpell(spellNum, false);
                string[] res = GetSaver().Read(keySet);

                spells.Add(res.ToList());
            }

            // An invalid save sometimes contains spell elements that don't exist in the acquired element list
            var acquiredElementNames = GetAcquiredElements().Select(e => e.GetName());
            
            var corrected = spells.Where(spell => spell.All(acquiredElementNames.Contains)).ToList();

            return corrected;
        }

        /// <summary>
        /// The old elements of the spell are removed first, so the written list replaces rather
        /// than extends it. Names keep array order, and a single Save follows all writes.
        /// </summary>
        public static void WriteSpell(int spellNum, Element[] elements)
        {
            Key[] keySet = KeySetForElementsOfSpell(spellNum, true);
            GetSaver().Remove(keySet);

            foreach (Element elem in elements)
            {
                GetSaver().Write(keySet, elem.GetName());
            }

            GetSaver().Save();
        }

        public static void RemoveSpell(int spellNum)
        {
            Key[] keySet = KeySetForElementsOfSpell(spellNum, false);
            GetSaver().Remove(keySet);
            GetSaver().Save();
        }

        /// <summary>
        /// Clears spells, acquired elements and custom data; options and the format version stay.
        /// </summary>
        public static void RevertPlayData()
        {
            GetSaver().RemoveChildren(new Key[] { new Key(SPELLS_KEY) });
            GetSaver().RemoveChildren(new Key[] { new Key(ACQUIRED_KEY) });
            GetSaver().RemoveChildren(new Key[] { new Key(CUSTOM_KEY) });
            GetSaver().Save();
        }

        /// <summary>
        /// Throws when the resource is missing or isn't a TextAsset. The returned document is what
        /// CreateFile writes as a fresh save.
        /// </summary>
        private static XmlDocument InitSaveFile()
        {
            TextAsset file = Resources.Load(DEFAULT_FILE) as TextAsset;

            if (file == null)
            {
                throw new NullReferenceException("Unable to load " + DEFAULT_FILE);
            }

            XmlDocument doc = new XmlDocument();

            // Load the default save file
            doc.Load(new MemoryStream(file.bytes));

            return doc;
        }

        private static Key[] KeySetForElementsOfSpell(int spellNum, bool appendElement)
        {

            Key[] keySet =
                {
                    new Key(SPELLS_KEY),
                    new Key(SPELL_KEY, spellNum),
                    new Key(ELEMENT_KEY, appendElement)
                };

            return keySet;
        }

        private static Key[] KeySetForAcquiredElement(bool append)
        {
            Key[] keySet =
                {
                    new Key(ACQUIRED_KEY),
                    new Key(ELEMENT_KEY, append)
                };

            return keySet;
        }

        private static Key[] KeySetForOptions()
        {
            Key[] keySet =
                {
                    new Key(OPTIONS_KEY),
                    new Key(OPTION_KEY)
                };

            return keySet;
        }

        /// <summary>
        /// Both levels use index 0, so each custom key holds a single entry.
        /// </summary>
        private static Key[] KeysForCustom(string key)
        {
            Key[] keySet = {
                               new Key(CUSTOM_KEY, 0),
                               new Key(key, 0)
                           };

            return keySet;
        }
    }
}
