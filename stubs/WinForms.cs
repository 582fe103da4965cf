// Stand-in for the runtime library's Windows Forms members, written from their callers in src/
// (see README.md). Controls are real Windows Forms controls, held by the names the code uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.SmallVisualBasic.Library;
using WF = System.Windows.Forms;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Sahla.Tests")]

namespace Microsoft.SmallVisualBasic.WinForms
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ReturnValueTypeAttribute : Attribute
    {
        public ReturnValueTypeAttribute(VariableType type) { }
    }

    /// <summary>The program's controls, by name.</summary>
    public static class WinFormsHelper
    {
        static readonly Dictionary<string, WF.Control> controls = new Dictionary<string, WF.Control>(StringComparer.OrdinalIgnoreCase);

        internal static T Get<T>(Primitive name) where T : WF.Control => (T)controls[name.ToString()];

        /// <summary>Adds the control to the form, docked to one side ("Fill", "Right", "Bottom", …) and sized across it.</summary>
        internal static Primitive Add(Primitive form, Primitive name, WF.Control control, Primitive dock, Primitive size)
        {
            control.Name = name.ToString();
            control.Dock = (WF.DockStyle)Enum.Parse(typeof(WF.DockStyle), dock.ToString(), true);
            if (dock.ToString() != "None") control.Width = control.Height = (int)Primitive.ToNumber(size);
            if (form.ToString() != "") Get<WF.Form>(form).Controls.Add(control);
            controls[name.ToString()] = control;
            return name;
        }

        internal static System.Drawing.Color ToColor(Primitive color)
        {
            var hex = color.ToString().TrimStart('#');
            return System.Drawing.Color.FromArgb(int.Parse(hex, NumberStyles.HexNumber) | (hex.Length == 6 ? unchecked((int)0xFF000000) : 0));
        }
    }

    public static class ArrayEx
    {
        public static void Append(Primitive array, Primitive value) => Library.Array.AddNextItem(array, value);
        public static Primitive ContainsIndex(Primitive array, Primitive index) => array.ArrayItems?.Values.ContainsKey(index.ToString()) ?? false;
        public static Primitive ContainsValue(Primitive array, Primitive value) => array.ArrayValues.Any(item => item.Equals(value));
        public static Primitive GetCount(Primitive array) => array.GetCount();
        public static Primitive GetIndices(Primitive array) => Library.Array.GetAllIndices(array);
        public static Primitive Join(Primitive array, Primitive separator) => Library.Array.Join(array, separator);
    }

    public static class TextEx
    {
        public static Primitive Contains(Primitive text, Primitive part) => text.ToString().Contains(part.ToString());
        public static Primitive EndsWith(Primitive text, Primitive part) => Text.EndsWith(text, part);
        public static Primitive GetIsDigit(Primitive c) => Chars.IsDigit(c);
        public static Primitive GetIsLetter(Primitive c) => Chars.IsLetter(c);
        public static Primitive GetIsNumeric(Primitive text) => Text.IsNumeric(text);
        public static Primitive GetLength(Primitive text) => Text.GetLength(text);
        public static Primitive IndexOf(Primitive text, Primitive part, Primitive start, Primitive backward) => Text.IndexOf(text, part, start, backward);
        public static Primitive Replace(Primitive text, Primitive oldPart, Primitive newPart) => Text.Replace(text, oldPart, newPart);
        public static Primitive Split(Primitive text, Primitive separator, Primitive trim, Primitive removeEmpty) => Text.Split(text, separator, trim, removeEmpty);
        public static Primitive StartsWith(Primitive text, Primitive part) => Text.StartsWith(text, part);
        public static Primitive SubText(Primitive text, Primitive start, Primitive length) => Text.GetSubText(text, start, length);
        public static Primitive SubTextToEnd(Primitive text, Primitive start) => Text.GetSubTextToEnd(text, start);
        public static Primitive ToLower(Primitive text) => Text.ToLower(text);
        public static Primitive Trim(Primitive text) => Text.Trim(text);
    }

    public static class Forms
    {
        public static void ShowMessage(Primitive message, Primitive title) => WF.MessageBox.Show(message.ToString(), title.ToString());

        public static Primitive AddForm(Primitive name, Primitive title, Primitive width, Primitive height)
        {
            var form = new WF.Form { Text = title.ToString() };
            WinFormsHelper.Add("", name, form, "None", 0);
            form.ClientSize = new System.Drawing.Size((int)Primitive.ToNumber(width), (int)Primitive.ToNumber(height));
            return name;
        }

        /// <summary>Shows the form and runs the program until it is closed.</summary>
        public static void Run(Primitive form) => WF.Application.Run(WinFormsHelper.Get<WF.Form>(form));

        /// <summary>Asks a question with Yes, No and Cancel, and gives the answer's name.</summary>
        public static Primitive AskYesNoCancel(Primitive message, Primitive title) =>
            WF.MessageBox.Show(message.ToString(), title.ToString(), WF.MessageBoxButtons.YesNoCancel, WF.MessageBoxIcon.Question).ToString();

        /// <summary>The file chosen to open, or "" when none is; filter as "Name|*.ext|…".</summary>
        public static Primitive ShowOpenFileDialog(Primitive filter) => ShowFileDialog(new WF.OpenFileDialog(), filter);

        /// <summary>The file chosen to save to, or "" when none is.</summary>
        public static Primitive ShowSaveFileDialog(Primitive filter) => ShowFileDialog(new WF.SaveFileDialog(), filter);

        static Primitive ShowFileDialog(WF.FileDialog dialog, Primitive filter)
        {
            using (dialog)
            {
                dialog.Filter = filter.ToString();
                return dialog.ShowDialog() == WF.DialogResult.OK ? dialog.FileName : "";
            }
        }

        /// <summary>The font chosen, as [name, size], or "" when none is.</summary>
        public static Primitive ShowFontDialog(Primitive fontName, Primitive size)
        {
            using (var dialog = new WF.FontDialog { Font = new System.Drawing.Font(fontName.ToString(), (float)Primitive.ToNumber(size)) })
                return dialog.ShowDialog() == WF.DialogResult.OK ? Library.Array.Of(new Primitive[] { dialog.Font.Name, (decimal)dialog.Font.SizeInPoints }) : "";
        }

        /// <summary>Calls the handler when the form is about to close; Control.CancelEvent keeps it open.</summary>
        public static void OnClosing(Primitive form, Action handler) =>
            WinFormsHelper.Get<WF.Form>(form).FormClosing += (sender, e) => Control.Raise(handler, "", () => e.Cancel = true);
    }

    public static class Form
    {
        /// <summary>A multi-line editor box without word wrap; its lines always end in CR LF.</summary>
        public static Primitive AddTextBox(Primitive form, Primitive name, Primitive dock, Primitive size)
        {
            var box = new WF.TextBox { Multiline = true, WordWrap = false, AcceptsTab = true, ScrollBars = WF.ScrollBars.Both, HideSelection = false };
            box.TextChanged += (sender, e) =>
            {
                var caret = box.SelectionStart;
                var crlf = box.Text.Replace("\r\n", "\n").Replace("\n", "\r\n");
                if (crlf == box.Text) return;
                var before = box.Text.Substring(0, caret);
                box.Text = crlf;
                box.SelectionStart = before.Replace("\r\n", "\n").Replace("\n", "\r\n").Length;
            };
            return WinFormsHelper.Add(form, name, box, dock, size);
        }

        public static Primitive AddLabel(Primitive form, Primitive name, Primitive dock, Primitive size) =>
            WinFormsHelper.Add(form, name, new RunsLabel(), dock, size);

        /// <summary>A list, hidden until items are set, that stays above the other controls.</summary>
        public static Primitive AddListBox(Primitive form, Primitive name, Primitive width, Primitive height)
        {
            var list = new WF.ListBox { Visible = false, Width = (int)Primitive.ToNumber(width), Height = (int)Primitive.ToNumber(height), TabStop = false };
            WinFormsHelper.Get<WF.Form>(form).Controls.Add(list);
            list.BringToFront();
            return WinFormsHelper.Add("", name, list, "None", list.Width);
        }

        /// <summary>A command in the form's menu bar, with its shortcut key ("F5", "Ctrl+S", …).</summary>
        public static void AddMenuItem(Primitive form, Primitive caption, Primitive shortcut, Action handler)
        {
            var window = WinFormsHelper.Get<WF.Form>(form);
            if (window.MainMenuStrip == null)
                window.Controls.Add(window.MainMenuStrip = new WF.MenuStrip { Dock = WF.DockStyle.Top });
            var item = new WF.ToolStripMenuItem(caption.ToString(), null, (sender, e) => handler());
            if (shortcut.ToString() != "")
                item.ShortcutKeys = (WF.Keys)new WF.KeysConverter().ConvertFromInvariantString(shortcut.ToString());
            window.MainMenuStrip.Items.Add(item);
        }
    }

    public static class TextBox
    {
        static WF.TextBox Box(Primitive name) => WinFormsHelper.Get<WF.TextBox>(name);

        public static Primitive GetText(Primitive name) => Box(name).Text;
        public static void SetText(Primitive name, Primitive text) => Box(name).Text = text.ToString();
        public static Primitive GetCaretIndex(Primitive name) => Box(name).SelectionStart + 1;

        public static void SetCaretIndex(Primitive name, Primitive index)
        {
            Select(name, index, 0);
            Box(name).ScrollToCaret();
        }

        public static void Select(Primitive name, Primitive start, Primitive length) =>
            Box(name).Select(System.Math.Max(0, (int)Primitive.ToNumber(start) - 1), System.Math.Max(0, (int)Primitive.ToNumber(length)));

        public static void SetSelectedText(Primitive name, Primitive text) => Box(name).SelectedText = text.ToString();

        /// <summary>The point in the form just under the caret, as [left, top].</summary>
        public static Primitive GetCaretPosition(Primitive name)
        {
            var box = Box(name);
            var point = box.FindForm().PointToClient(box.PointToScreen(box.GetPositionFromCharIndex(box.SelectionStart)));
            return Library.Array.Of(new Primitive[] { point.X, point.Y + box.Font.Height });
        }
        public static void SetSelectionStart(Primitive name, Primitive index) => Box(name).SelectionStart = System.Math.Max(0, (int)Primitive.ToNumber(index) - 1);
        public static void SetSelectionLength(Primitive name, Primitive length) => Box(name).SelectionLength = System.Math.Max(0, (int)Primitive.ToNumber(length));
    }

    public static class ListBox
    {
        static WF.ListBox List(Primitive name) => WinFormsHelper.Get<WF.ListBox>(name);

        /// <summary>Shows the array's values, the first one selected.</summary>
        public static void SetItems(Primitive name, Primitive items)
        {
            List(name).DataSource = items.ArrayValues.Select(item => item.ToString()).ToList();
            List(name).SelectedIndex = 0;
        }

        public static Primitive GetSelectedItem(Primitive name) => List(name).SelectedItem?.ToString() ?? "";
        public static Primitive GetSelectedIndex(Primitive name) => List(name).SelectedIndex + 1;
        public static Primitive GetItemCount(Primitive name) => List(name).Items.Count;
        public static void SetSelectedIndex(Primitive name, Primitive index) => List(name).SelectedIndex = (int)Primitive.ToNumber(index) - 1;
    }

    /// <summary>A label that paints runs of text, each in its own colour.</summary>
    sealed class RunsLabel : WF.Control
    {
        internal readonly List<KeyValuePair<string, System.Drawing.Color>> Runs = new List<KeyValuePair<string, System.Drawing.Color>>();
        static readonly System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic) { FormatFlags = System.Drawing.StringFormatFlags.MeasureTrailingSpaces };

        public RunsLabel() => DoubleBuffered = true;

        public override string Text
        {
            get => string.Concat(Runs.Select(run => run.Key));
            set { Runs.Clear(); Append(value, ForeColor); }
        }

        internal void Append(string text, System.Drawing.Color color)
        {
            Runs.Add(new KeyValuePair<string, System.Drawing.Color>(text ?? "", color));
            Invalidate();
        }

        protected override void OnPaint(WF.PaintEventArgs e)
        {
            float x = 0, y = 0;
            foreach (var run in Runs)
            {
                var lines = run.Key.Replace("\r\n", "\n").Split('\n');
                for (var i = 0; i < lines.Length; i++)
                {
                    if (i > 0) { x = 0; y += Font.Height; }
                    using (var brush = new System.Drawing.SolidBrush(run.Value))
                        e.Graphics.DrawString(lines[i], Font, brush, x, y, format);
                    x += e.Graphics.MeasureString(lines[i], Font, System.Drawing.PointF.Empty, format).Width;
                }
            }
        }
    }

    public static class Label
    {
        static RunsLabel Runs(Primitive name) => WinFormsHelper.Get<RunsLabel>(name);

        public static Primitive GetText(Primitive name) => Runs(name).Text;
        public static void SetText(Primitive name, Primitive text) => Runs(name).Text = text.ToString();
        public static void Append(Primitive name, Primitive text) => Runs(name).Append(text.ToString(), Runs(name).ForeColor);

        /// <summary>Appends a run in a colour given as "#RRGGBB" or "#AARRGGBB".</summary>
        public static void AppendWithForeColor(Primitive name, Primitive text, Primitive color) => Runs(name).Append(text.ToString(), WinFormsHelper.ToColor(color));
    }

    public static class Control
    {
        static Action cancel;

        /// <summary>
        /// The key of the key event being handled: the character typed for a key press, else the
        /// key's name ("Enter", "F5", "Ctrl+Space", …).
        /// </summary>
        public static Primitive LastKey { get; private set; } = "";

        /// <summary>Cancels the event being handled: the key is not typed, the form is not closed.</summary>
        public static void CancelEvent() => cancel?.Invoke();

        internal static void Raise(Action handler, Primitive key, Action cancelEvent)
        {
            LastKey = key;
            cancel = cancelEvent;
            try { handler(); }
            finally { cancel = null; }
        }

        static Primitive KeyName(WF.KeyEventArgs e) => (e.Control ? "Ctrl+" : "") + (e.KeyCode == WF.Keys.Enter ? "Enter" : e.KeyCode.ToString());

        public static void SetPosition(Primitive name, Primitive left, Primitive top) =>
            WinFormsHelper.Get<WF.Control>(name).Location = new System.Drawing.Point((int)Primitive.ToNumber(left), (int)Primitive.ToNumber(top));

        public static void Focus(Primitive name) => WinFormsHelper.Get<WF.Control>(name).Focus();
        public static void SetVisible(Primitive name, Primitive visible) => WinFormsHelper.Get<WF.Control>(name).Visible = Primitive.ConvertToBoolean(visible);

        /// <summary>Sets the control's font, then lays out its form again: a new font resizes an editor box to one line.</summary>
        public static void SetFont(Primitive name, Primitive fontName, Primitive size)
        {
            var control = WinFormsHelper.Get<WF.Control>(name);
            control.Font = new System.Drawing.Font(fontName.ToString(), (float)Primitive.ToNumber(size));
            control.Parent?.PerformLayout();
        }

        public static void OnKeyDown(Primitive name, Action handler) =>
            WinFormsHelper.Get<WF.Control>(name).KeyDown += (sender, e) => Raise(handler, KeyName(e), () => e.SuppressKeyPress = e.Handled = true);

        public static void OnKeyPress(Primitive name, Action handler) =>
            WinFormsHelper.Get<WF.Control>(name).KeyPress += (sender, e) => Raise(handler, e.KeyChar.ToString(), () => e.Handled = true);

        public static void OnKeyUp(Primitive name, Action handler) =>
            WinFormsHelper.Get<WF.Control>(name).KeyUp += (sender, e) => Raise(handler, KeyName(e), null);

        public static void OnMouseUp(Primitive name, Action handler) => WinFormsHelper.Get<WF.Control>(name).MouseUp += (sender, e) => handler();
        public static void OnDoubleClick(Primitive name, Action handler) => WinFormsHelper.Get<WF.Control>(name).DoubleClick += (sender, e) => handler();
        public static void OnTextChanged(Primitive name, Action handler) => WinFormsHelper.Get<WF.Control>(name).TextChanged += (sender, e) => handler();
    }
}
