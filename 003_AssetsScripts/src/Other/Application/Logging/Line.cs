/*
 * One log entry: a message, its severity and, optionally, the stack frames parsed from a trace.
 * Draw renders it with immediate-mode GUILayout, and a click on a frame opens that file through
 * StackFrame.OpenFile. LogToFile echoes the entry through Debug.Log outside the editor.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Other.Application.Logging
{
    public class Line
    {
        /// <summary>
        /// Read through Config for every new Line; a missing setting gives -1, and Skip with a
        /// negative count skips nothing.
        /// </summary>
        private readonly int EXTRA_PREPENDING_FRAMES = Config.GetInt("application/extra_prepending_stack_frames");

        private string msg;
        private LogSeverity severity;
        private List<StackFrame> frames;

        public Line(string msg, LogSeverity severity, bool includeTrace)
        {
            this.msg = msg;
            this.severity = severity;

            if(includeTrace)
            {
                // Without a trace, frames stays null, which Draw reports as "No stacktrace".
                frames = MakeFrames(StackTraceUtility.ExtractStackTrace(), EXTRA_PREPENDING_FRAMES);
            }
        }

        public Line(string msg, LogSeverity severity, string stackTrace, int removePrepending)
        {
            this.msg = msg;
            this.severity = severity;

            frames = MakeFrames(stackTrace, removePrepending);
        }

        public string GetMessage()
        {
            return msg;
        }

        public LogSeverity GetSeverity()
        {
            return severity;
        }

        public void Draw()
        {
            GUILayout.TextArea(msg);
            GUILayout.Space(10);

            if(frames == null)
            {
                GUILayout.Label("No stacktrace");
            }
            else
            {
                DrawTrace();
            }
        }

        public void LogToFile()
        {
            if(UnityEngine.Application.isEditor)
            {
                return;
            }

            Debug.Log("S-Logger (" + severity + ") - " + msg + " - Trace:");
        }

        private void DrawTrace()
        {
            GUILayout.Label("Stacktrace:");

            foreach(StackFrame frame in frames)
            {
                if(frame.Draw())
                {
                    frame.OpenFile();
                }
            }
        }

        private List<StackFrame> MakeFrames(string trace, int removePrepending)
        {
            List<StackFrame> result = new List<StackFrame>();

            // Splitting on '\r' and '\n' separately leaves an empty entry between the two halves
            // of each CRLF, and those entries count toward removePrepending because Skip runs
            // before filtering; IsParsable then drops them along with every other line a
            // StackFrame could not parse.
            string[] split = trace.Split("\r\n".ToCharArray());
            split = split.Skip(removePrepending).ToArray();

            foreach (string line in split.Where(StackFrame.IsParsable))
            {
                result.Add(new StackFrame(line));
            }

            return result;
        }
    }
}
