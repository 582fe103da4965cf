// Stand-in for the runtime library's text, array, stack, number, file, console and sound members,
// written from their callers in src/ (see README.md). Text positions are 1-based throughout.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Microsoft.SmallVisualBasic.Library
{
    public static class Text
    {
        public static Primitive NewLine => "\r\n";

        public static Primitive AreEquals(Primitive a, Primitive b, Primitive caseSensitive) =>
            string.Equals(a.ToString(), b.ToString(), Primitive.ConvertToBoolean(caseSensitive) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);

        public static Primitive Append(Primitive a, Primitive b) => Primitive.op_Concatenate(a, b);
        public static Primitive StartsWith(Primitive text, Primitive part) => text.ToString().StartsWith(part.ToString(), StringComparison.Ordinal);
        public static Primitive EndsWith(Primitive text, Primitive part) => text.ToString().EndsWith(part.ToString(), StringComparison.Ordinal);
        public static Primitive GetLength(Primitive text) => text.ToString().Length;
        public static Primitive IsNumeric(Primitive text) => Primitive.TryNumber(text, out _);
        public static Primitive ToNumber(Primitive text) => Primitive.ToNumber(text);
        public static Primitive ToLower(Primitive text) => text.ToString().ToLowerInvariant();
        public static Primitive Trim(Primitive text) => text.ToString().Trim();
        public static Primitive Replace(Primitive text, Primitive oldPart, Primitive newPart) =>
            oldPart.ToString() == "" ? text : text.ToString().Replace(oldPart.ToString(), newPart.ToString());

        public static Primitive Repeat(Primitive text, Primitive count) =>
            string.Concat(Enumerable.Repeat(text.ToString(), System.Math.Max(0, (int)Primitive.ToNumber(count))));

        /// <summary>The text from start, at most length characters; parts out of range are left out.</summary>
        public static Primitive GetSubText(Primitive text, Primitive start, Primitive length)
        {
            var s = text.ToString();
            var from = System.Math.Max((int)Primitive.ToNumber(start) - 1, 0);
            var to = System.Math.Min((int)Primitive.ToNumber(start) - 1 + (int)Primitive.ToNumber(length), s.Length);
            return from < to ? s.Substring(from, to - from) : "";
        }

        public static Primitive GetSubTextToEnd(Primitive text, Primitive start) => GetSubText(text, start, text.ToString().Length);

        /// <summary>
        /// The position of part found from start on, or, going backward, the last one that begins
        /// at or before start; 0 when there is none.
        /// </summary>
        public static Primitive IndexOf(Primitive text, Primitive part, Primitive start, Primitive backward)
        {
            string s = text.ToString(), p = part.ToString();
            var from = (int)Primitive.ToNumber(start) - 1;
            if (p == "") return 0;
            if (Primitive.ConvertToBoolean(backward))
                return from < 0 ? 0 : s.LastIndexOf(p, System.Math.Min(from + p.Length - 1, s.Length - 1), StringComparison.Ordinal) + 1;
            return from >= s.Length ? 0 : s.IndexOf(p, System.Math.Max(from, 0), StringComparison.Ordinal) + 1;
        }

        public static Primitive Split(Primitive text, Primitive separator, Primitive trim, Primitive removeEmpty)
        {
            IEnumerable<string> parts = text.ToString().Split(new[] { separator.ToString() }, StringSplitOptions.None);
            if (Primitive.ConvertToBoolean(trim)) parts = parts.Select(p => p.Trim());
            if (Primitive.ConvertToBoolean(removeEmpty)) parts = parts.Where(p => p != "");
            return Array.Of(parts.Select(p => (Primitive)p));
        }
    }

    public static class Array
    {
        public static Primitive EmptyArray => new Primitive(new Primitive.Items());

        internal static Primitive Of(IEnumerable<Primitive> values)
        {
            var array = EmptyArray;
            foreach (var value in values) array.AddNextItem(value);
            return array;
        }

        public static void AddNextItem(Primitive array, Primitive value) => array.AddNextItem(value);

        /// <summary>The keys of an array, or the positions 1 to its length of a text.</summary>
        public static Primitive GetAllIndices(Primitive array) =>
            Of(array.ArrayItems?.Keys.Select(k => (Primitive)k) ?? Enumerable.Range(1, array.ToString().Length).Select(i => (Primitive)i));

        public static Primitive GetItemCount(Primitive array) => array.GetCount();
        public static Primitive Join(Primitive array, Primitive separator) => string.Join(separator.ToString(), array.ArrayValues);
    }

    /// <summary>Stacks held by name.</summary>
    public static class Stack
    {
        static readonly Dictionary<string, List<Primitive>> stacks = new Dictionary<string, List<Primitive>>(StringComparer.OrdinalIgnoreCase);

        static List<Primitive> Get(Primitive name)
        {
            if (!stacks.TryGetValue(name.ToString(), out var stack)) stacks[name.ToString()] = stack = new List<Primitive>();
            return stack;
        }

        public static void Clear(Primitive name) => Get(name).Clear();
        public static Primitive GetCount(Primitive name) => Get(name).Count;
        public static void PushValue(Primitive name, Primitive value) => Get(name).Add(value);
        public static Primitive PeekValue(Primitive name) => Get(name).Count == 0 ? "" : Get(name)[Get(name).Count - 1];

        public static Primitive PopValue(Primitive name)
        {
            var value = PeekValue(name);
            if (Get(name).Count > 0) Get(name).RemoveAt(Get(name).Count - 1);
            return value;
        }
    }

    public static class Math
    {
        static readonly Random random = new Random();

        /// <summary>A whole number from 1 to max.</summary>
        public static Primitive GetRandomNumber(Primitive max) => random.Next(1, System.Math.Max(1, (int)Primitive.ToNumber(max)) + 1);

        public static Primitive Truncate(Primitive number) => decimal.Truncate(Primitive.ToNumber(number));

        public static Primitive Power(Primitive number, Primitive exponent)
        {
            try { return (decimal)System.Math.Pow((double)Primitive.ToNumber(number), (double)Primitive.ToNumber(exponent)); }
            catch (OverflowException) { return 0; }
        }
    }

    public static class Chars
    {
        public static Primitive Cr => "\r";
        public static Primitive Lf => "\n";
        public static Primitive CrLf => "\r\n";
        public static Primitive Quote => "\"";
        public static Primitive IsDigit(Primitive c) => c.ToString().Length == 1 && char.IsDigit(c.ToString()[0]);
        public static Primitive IsLetter(Primitive c) => c.ToString().Length == 1 && char.IsLetter(c.ToString()[0]);
    }

    public static class Colors
    {
        public static Primitive Red => "Red";
        public static Primitive Yellow => "Yellow";
    }

    public static class Program
    {
        public static void Delay(Primitive milliseconds) => System.Threading.Thread.Sleep((int)Primitive.ToNumber(milliseconds));
    }

    public static class File
    {
        public static Primitive LastError { get; private set; } = "";

        /// <summary>Writes a text, or an array one value a line; gives 0 on failure, with the reason in LastError.</summary>
        public static Primitive WriteContents(Primitive path, Primitive contents)
        {
            try
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path.ToString())));
                System.IO.File.WriteAllText(path.ToString(), contents.ArrayItems == null ? contents.ToString() : string.Join(Environment.NewLine, contents.ArrayValues));
                return 1;
            }
            catch (Exception e)
            {
                LastError = e.Message;
                return 0;
            }
        }

        /// <summary>The file's text, or "" when it cannot be read.</summary>
        public static Primitive ReadContents(Primitive path)
        {
            try { return System.IO.File.ReadAllText(path.ToString()); }
            catch (Exception e) { LastError = e.Message; return ""; }
        }
    }

    /// <summary>
    /// The text window of a running program, on the console the program was started from. It is
    /// closed before the first Clear or Write, after Close, and once input ends.
    /// </summary>
    public static class TextWindow
    {
        static bool closed = true;

        public static Primitive IsClosed => closed;

        public static void Clear()
        {
            closed = false;
            if (!Console.IsOutputRedirected) Console.Clear();
        }

        public static void Close() => closed = true;

        public static void Write(Primitive text)
        {
            closed = false;
            Console.Write(text.ToString());
            Console.Out.Flush();
        }

        public static void WriteLine(Primitive text) => Write(text.ToString() + Environment.NewLine);

        public static void AppendFormatted(Primitive text, Primitive fontName, Primitive fontSize, Primitive bold, Primitive italic, Primitive underline, Primitive foreColor, Primitive backColor)
        {
            Console.ForegroundColor = (ConsoleColor)Enum.Parse(typeof(ConsoleColor), foreColor.ToString(), true);
            Console.BackgroundColor = (ConsoleColor)Enum.Parse(typeof(ConsoleColor), backColor.ToString(), true);
            Write(text);
            Console.ResetColor();
        }

        public static Primitive Read()
        {
            var line = Console.In.ReadLine();
            closed = line == null;
            return line ?? "";
        }

        public static Primitive ReadNumber() => Text.ToNumber(Read());

        public static void PauseWithoutMessage()
        {
            if (!Console.IsInputRedirected) Console.ReadKey(true);
            else if (Console.In.Read() < 0) closed = true;
        }
    }

    /// <summary>A plain stand-in for the sound device: it plays nothing.</summary>
    public static class Sound
    {
        /// <summary>
        /// Play ignores its file argument and returns at once, whereas the library's Sound.Play
        /// plays the audio file at that path; the five other Play methods below likewise make no
        /// sound, where the library plays a short sound for each.
        /// </summary>
        public static void Play(Primitive file) { }
        public static void PlayBeep() { }
        public static void PlayBellRing() { }
        public static void PlayDing() { }
        public static void PlayClick() { }
        public static void PlayChime() { }
    }

    /// <summary>The one application timer, ticking on the window's thread.</summary>
    public static class Timer
    {
        static readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        static Timer() => timer.Tick += (sender, e) => Tick?.Invoke();

        public static event Action Tick;

        /// <summary>Setting the interval starts the timer.</summary>
        public static Primitive Interval
        {
            get => timer.Interval;
            set { timer.Interval = System.Math.Max(1, (int)Primitive.ToNumber(value)); timer.Start(); }
        }

        public static void Pause() => timer.Stop();
        public static void Resume() => timer.Start();
    }
}
