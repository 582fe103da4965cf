using System;
using System.IO;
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

    /// <summary>Puts the code in the editor, runs it with the given input and gives what it wrote.</summary>
    public static string Run(string code, string input = "")
    {
        Box.Text = code;
        var output = new StringWriter();
        Console.SetOut(output);
        Console.SetIn(new StringReader(input + "\n"));
        Global.Run();
        return output.ToString().Replace("\r\n", "\n");
    }

    /// <summary>Raises a key event on the editor, as typing would.</summary>
    public static void Key(string eventName, EventArgs args) =>
        typeof(Control).GetMethod("On" + eventName, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Box, new object[] { args });
}
