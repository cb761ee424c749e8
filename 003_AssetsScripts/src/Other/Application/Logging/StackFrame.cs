/*
 * Parses one line of a Unity stack trace into a source file path and a line number, draws it as a
 * GUI button, and opens the file in an external editor on request. IsParsable runs the same regex
 * tests as the constructor, so callers can filter lines first instead of catching ParseException.
 * The editor program and its argument template come from Config.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.Other.Application.Logging
{
    class StackFrame
    {
        /// <summary>
        /// For a line ending in "(at Assets/Scripts/Foo.cs:42)", this matches
        /// "Assets/Scripts/Foo.cs": the characters after "(at " up to a colon followed by digits.
        /// </summary>
        private const string FILE_REGEX = @"(?<=\(at )[\w+|\\|/|.]+(?=:\d+)";
        /// <summary>
        /// On the same line this matches "42", the first run of digits between a colon and a
        /// closing parenthesis.
        /// </summary>
        private const string FILE_LINE_REGEX = @"(?<=:)\d+(?=\))";
        private const string INTEGER_REGEX = @"\d+";

        private const string FILE_FLAG = "[FILE]";
        private const string LINE_FLAG = "[LINE]";

        private string file;
        private int    fileLine;

        /// <summary>
        /// Both settings are read from Config for each StackFrame built.
        /// </summary>
        private readonly string SCRIPT_EDITOR           = Config.GetString("application/script_editor");
        private readonly string OPEN_FILE_AT_LINE_COMMAND = Config.GetString("application/open_file_at_line_command");

        public StackFrame(string line)
        {
            file = RegexGet(line, FILE_REGEX);

            if(string.IsNullOrEmpty(file))
            {
                throw new ParseException("Unable to parse file from stacktrace: " + line);
            }

            string fileLineCandidate = RegexGet(line, FILE_LINE_REGEX);

            if(RegexGet(fileLineCandidate, INTEGER_REGEX) == null)
            {
                throw new ParseException("Unable to parse line number from stacktrace: " + line);
            }

            fileLine = int.Parse(fileLineCandidate, CultureInfo.InvariantCulture);
        }

        /// <returns>true if the file link was clicked</returns>
        public bool Draw()
        {
            string humanReadable = MakeHumanReadable();

            return GUILayout.Button(
                humanReadable,
                new GUIStyle(GUI.skin.GetStyle("Button")){alignment = TextAnchor.MiddleLeft});
        }

        public void OpenFile()
        {
            string cmd = OPEN_FILE_AT_LINE_COMMAND;
            // The template holds [FILE] and [LINE] placeholders; a template such as
            // "[FILE]:[LINE]" becomes the full script path, a colon and 42.
            cmd = cmd.Replace(FILE_FLAG, MakeScriptPath());
            cmd = cmd.Replace(LINE_FLAG, fileLine.ToString(CultureInfo.InvariantCulture));

            Process process = new Process()
            {
                StartInfo =
                {
                    FileName = SCRIPT_EDITOR,
                    Arguments = cmd
                }
            };

            // A failed start, such as an editor path that does not exist, is logged as a warning
            // instead of propagating.
            try
            {
                process.Start();
            }
            catch (System.Exception)
            {
                Debug.LogWarning("Unable to open script editor: " + SCRIPT_EDITOR + "\n Please define a script editor in the Config XML file");
            }
            process.Dispose();
        }

        private string MakeScriptPath()
        {
            // In the editor, dataPath is the project's Assets folder, so dropping its last segment
            // gives the project root: "C:/Proj/Assets" becomes "C:\Proj", and the result is
            // "C:\Proj\Assets/Scripts/Foo.cs".
            string path = UnityEngine.Application.dataPath;
            path = path.Replace("/", "\\");
            int lastDash = path.LastIndexOf(@"\", StringComparison.Ordinal);

            path = path.Substring(0, lastDash);

            return path + @"\" + this.file;
        }

        private static string RegexGet(string line, string regex)
        {
            Match match = Regex.Match(line, regex);

            return !match.Success ? null : match.Value;
        }

        public static bool IsParsable(string line)
        {
            if(string.IsNullOrEmpty(RegexGet(line, FILE_REGEX)))
            {
                return false;
            }

            if(RegexGet(RegexGet(line, FILE_LINE_REGEX), INTEGER_REGEX) == null)
            {
                return false;
            }

            return true;
        }

        private string MakeHumanReadable()
        {
            return "at " + file + " -- Line " + fileLine;
        }
    }

    class ParseException : System.Exception
    {
        public ParseException(string msg) : base(msg)
        {
        }
    }
}
