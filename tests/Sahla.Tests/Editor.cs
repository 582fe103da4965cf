using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WinFormsHelper = Microsoft.SmallVisualBasic.WinForms.WinFormsHelper;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The main window, built once as Main builds it and never shown, and ways to use it.</summary>
static class Editor
{
    static Editor() => MainWindow.Create();

    public static TextBox Box => WinFormsHelper.Get<TextBox>(Global.EditorTextBox);
    public static Microsoft.SmallVisualBasic.WinForms.RunsLabel LabelOf(string name) => WinFormsHelper.Get<Microsoft.SmallVisualBasic.WinForms.RunsLabel>(name);

    /// <summary>Puts the code in the editor, runs it with the Run command and the given input, and gives what it wrote.</summary>
    public static string Run(string code, string input = "")
    {
        if (Box.Text != code) Box.Text = code;
        var output = new StringWriter();
        Console.SetOut(output);
        Console.SetIn(new StringReader(input + "\n"));
        Box.FindForm().MainMenuStrip.Items.Cast<ToolStripItem>().First(item => item.Text == "Run").PerformClick();
        return output.ToString().Replace("\r\n", "\n");
    }

    /// <summary>Puts the code in the editor with the caret at the given place (0 is before the first character).</summary>
    public static void Type(string code, int caret)
    {
        Box.Text = code;
        Box.Select(caret, 0);
    }

    /// <summary>Does the action, giving each dialog it opens the answer; gives the dialogs' titles.</summary>
    public static string Answering(DialogResult answer, Action action)
    {
        var titles = "";
        var timer = new Timer { Interval = 100 };
        timer.Tick += (sender, e) =>
        {
            foreach (var open in Application.OpenForms.Cast<Form>().ToArray())
                if (open != Box.FindForm())
                {
                    titles += open.Text;
                    open.DialogResult = answer;
                }
        };
        timer.Start();
        action();
        timer.Dispose();
        return titles;
    }

    /// <summary>Raises an event on a control (the editor by default), as typing or clicking would.</summary>
    public static T Raise<T>(string eventName, T args, Control control = null) where T : EventArgs
    {
        (control ?? Box).GetType().GetMethod("On" + eventName, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control ?? Box, new object[] { args });
        return args;
    }
}
