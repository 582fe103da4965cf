/*
 * Checks the main window that Editor builds: the editor and the two label views share its font,
 * Enter and IndentCode reformat the code and keep the caret in place, and ManageCodeColoring
 * splits the code into coloured runs and shows the caret line.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

/// <summary>The main window and its editor: start, formatting and colouring.</summary>
public class EditorTests
{
    [Fact]
    public void StartsWithTheEditorAndColouredViewsInTheSettingsFont()
    {
        // Ops[2] is turned to text and parsed, so whatever it holds must read as a number, which
        // is compared with the size in points.
        Assert.Equal((float)double.Parse(Global.Ops[2].ToString()), Editor.Box.Font.SizeInPoints);
        Assert.Equal(Editor.Box.Font, Editor.LabelOf("LblFormat").Font);
        Assert.Equal(Editor.Box.Font, Editor.LabelOf("LblLine").Font);
    }

    [Fact]
    public void EnterFormatsTheCode()
    {
        // Caret 6 is the end of if x>1, so the newline inserted below is placed right after it.
        Editor.Type("if x>1\r\nwrite line  x\r\nendif", 6);
        Editor.Raise("MouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        Editor.Box.SelectedText = "\r\n";
        Editor.Raise("KeyUp", new KeyEventArgs(Keys.Enter));
        Assert.Equal("If x > 1\r\n    \r\n    Write Line x\r\nEndIf", Editor.Box.Text);
        // After formatting, If x > 1 and its line break take 8 + 2 = 10 characters, so caret 10 is
        // the start of the new, indented blank line.
        Assert.Equal(10, Editor.Box.SelectionStart);
    }

    [Fact]
    public void FormattingAShorterLineKeepsTheCaretAtItsEnd()
    {
        // Caret 7 is the end of a  =  1; formatting shrinks that line to a = 1, so the caret
        // should land on 5, its new end.
        Editor.Type("a  =  1\r\nb = 2", 7);
        Global.IndentCode();
        Assert.Equal(5, Editor.Box.SelectionStart);
    }

    [Fact]
    public void ColoursTheCodeAndTheCaretLine()
    {
        // The first line is 22 characters and its break 2 more, so caret 30 sits inside Write
        // Line.
        Editor.Type("If x = 10 + \"a\" ' note\r\nWrite Line \"hi\"", 30);
        Global.IndentCode();
        Global.ManageCodeColoring();
        var code = Editor.LabelOf("LblFormat");
        Assert.Equal(Editor.Box.Text + " ", code.Text);
        // Index 0 is in If, 7 in 10, 10 is the plus sign, 12 opens the string and 17 is inside the
        // comment.
        Assert.Equal(Color.FromArgb(0, 0, 255), ColourAt(code, 0));
        Assert.Equal(Color.FromArgb(255, 0, 0), ColourAt(code, 7));
        Assert.Equal(Color.FromArgb(128, 0, 0), ColourAt(code, 10));
        Assert.Equal(Color.FromArgb(223, 17, 17), ColourAt(code, 12));
        Assert.Equal(Color.FromArgb(0, 128, 32), ColourAt(code, 17));

        Editor.Raise("MouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        Assert.Equal("    Write Line \"hi\" ", Editor.LabelOf("LblLine").Text);
    }

    /// <summary>
    /// Walks the runs, taking each run's length off the index until it falls inside one, and gives
    /// Color.Empty past the end. Rebuilding the colour from ToArgb drops any colour name, since
    /// Color equality compares names as well as values.
    /// </summary>
    static Color ColourAt(Microsoft.SmallVisualBasic.WinForms.RunsLabel label, int index)
    {
        foreach (var run in label.Runs)
        {
            if (index < run.Key.Length) return Color.FromArgb(run.Value.ToArgb());
            index -= run.Key.Length;
        }
        return Color.Empty;
    }
}
