// Stand-in for Benchy (profiler): Begin/End time named, nested sections on a stopwatch; the host reads Sections or prints Report().
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

public static class Benchy {
    public class Section {
        public int Count;
        public TimeSpan Total;
    }

    private static readonly Stopwatch clock = Stopwatch.StartNew();
    private static readonly Stack<KeyValuePair<string, TimeSpan>> open = new Stack<KeyValuePair<string, TimeSpan>>();
    private static readonly Dictionary<string, Section> sections = new Dictionary<string, Section>();

    public static IReadOnlyDictionary<string, Section> Sections { get { return sections; } }

    public static void Begin(string name) {
        open.Push(new KeyValuePair<string, TimeSpan>(name, clock.Elapsed));
    }

    public static void End(string name) {
        if (open.Count == 0 || open.Peek().Key != name)
            throw new InvalidOperationException("Benchy.End(\"" + name + "\") does not close the innermost open section");
        TimeSpan started = open.Pop().Value;
        Section section;
        if (!sections.TryGetValue(name, out section)) sections[name] = section = new Section();
        section.Count++;
        section.Total += clock.Elapsed - started;
    }

    public static string Report() {
        return string.Join(Environment.NewLine, sections.OrderBy(s => s.Key).Select(s =>
            "\"" + s.Key + "\": " + s.Value.Count + " x, total " + s.Value.Total.TotalMilliseconds.ToString("0.###") + " ms"));
    }

    public static void Reset() {
        open.Clear();
        sections.Clear();
    }
}
