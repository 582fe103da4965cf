/*
 * Drives saving, opening and closing through the editor window. One test saves a program that uses
 * every statement and checks its library form. Another saves and reopens native code, then checks
 * the labels and that it runs the same. Others check that a chosen font reaches the settings file
 * and returns through Initialize, and that closing with unsaved text asks first.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

/// <summary>Files, settings and unsaved changes.</summary>
public class FileTests
{
    /// <summary>
    /// Uses every statement, operator and sound word so that one save covers each translation.
    /// </summary>
    const string Program = "' every statement\r\nn = 3\r\nWhile n > 0 And True Or False\r\n    Write n + \" \"\r\n    n = n - 1\r\nWend\r\nFor i = 1 To 9 Step 2\r\n    If i = 1\r\n        Sound Beep\r\n    ElseIf i <> 3\r\n        Sound \"ring.wav\"\r\n    Else\r\n        ExitLoop\r\n    EndIf\r\nNext i\r\nx = Read Number * (2 ^ 3) \\ 5 % 2 ' rest\r\nWait 10\r\nWrite Line x + Random * 0\r\nWrite Line Read Text";

    /// <summary>
    /// The path is fixed per extension, so each run overwrites the file left by the previous one.
    /// </summary>
    static string TempFile(string extension) => Path.Combine(Path.GetTempPath(), "sahla-test" + extension);

    [Fact]
    public void SavesTheLibraryForm()
    {
        Editor.Box.Text = Program;
        MainWindow.SaveFile(TempFile(".sb"));
        // Write becomes TW.Write, If and ElseIf gain Then, Next drops its counter, \ becomes
        // Math.Truncate of a division, % becomes Mod and Random becomes Math.GetRandomNumber(100).
        Assert.Equal("' every statement\r\nn = 3\r\nWhile    n > 0 And True Or False\r\n    TW.Write( n + \" \")\r\n    n =  n - 1\r\nWend\r\nFor i = 1 To 9 Step 2\r\n    If  i = 1 Then\r\n        Sound.PlayBeep()\r\n    ElseIf  i <> 3 Then\r\n        Sound.Play(\"ring.wav\")\r\n    Else\r\n        ExitLoop\r\n    EndIf\r\nNext\r\nx =  Math.Truncate( TW.ReadNumber() * (Math.Power(2, 3)) / 5) Mod 2 ' rest\r\nProgram.Delay(10)\r\nTW.WriteLine( x +  Math.GetRandomNumber(100) * 0)\r\nTW.WriteLine(TW.ReadText())", File.ReadAllText(TempFile(".sb")));
    }

    [Fact]
    public void SavesAndOpensEnglishSahla()
    {
        var output = Editor.Run(Program, "5\nhi");
        MainWindow.SaveFile(TempFile(".ensahla"));
        // Changing the text first shows that opening replaces it.
        Editor.Type("a = 1", 0);
        Global.ColorCode();
        MainWindow.OpenFile(TempFile(".ensahla"));
        Assert.DoesNotContain("\r\r", Editor.Box.Text);
        Assert.Equal(Editor.Box.Text + " ", Editor.LabelOf("LblFormat").Text);
        Assert.Equal("' every statement ", Editor.LabelOf("LblLine").Text);
        Assert.Equal(output, Editor.Run(Editor.Box.Text, "5\nhi"));
    }

    [Fact]
    public void TheChosenFontIsUsedAtTheNextStart()
    {
        var home = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        var font = Global.Ops;
        // On Unix, .NET puts the application data folder under XDG_CONFIG_HOME, so the settings
        // file lands in a temporary folder.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "sahla-settings"));
        try
        {
            Global.Initialize();
            var size = Editor.Box.Size;
            MainWindow.SetFont("DejaVu Sans Mono", 13);
            Assert.Equal(13, Editor.LabelOf("LblLine").Font.SizeInPoints);
            Assert.Equal(size, Editor.Box.Size);
            // Clearing Ops means the second Initialize must read the values back from the file.
            Global.Ops = "";
            Global.Initialize();
            Assert.Equal("DejaVu Sans Mono", Global.Ops[1].ToString());
            Assert.Equal("13", Global.Ops[2].ToString());
        }
        finally
        {
            MainWindow.SetFont(font[1], font[2]);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            Global.Initialize();
            Global.StartColoringTimer();
        }
    }

    [Fact]
    public void ClosingWithUnsavedChangesAsksFirst()
    {
        Editor.Box.Text = "Write Line 1";
        // Cancel keeps the window open and No closes it without saving; once the text is saved,
        // closing asks nothing.
        Assert.True(Close(DialogResult.Cancel));
        Assert.False(Close(DialogResult.No));
        MainWindow.SaveFile(TempFile(".sahla"));
        Assert.False(Close(DialogResult.None));
    }

    /// <summary>Closes the window, answering the question if one is asked; gives whether it stays open.</summary>
    static bool Close(DialogResult answer)
    {
        // Cancel starts as false, and the closing handler sets it to keep the window open.
        var closing = new FormClosingEventArgs(CloseReason.UserClosing, false);
        Editor.Answering(answer, () => Editor.Raise("FormClosing", closing, Editor.Box.FindForm()));
        return closing.Cancel;
    }
}
