/*
 * Drives the editor's helpers through raised key and mouse events: a space after a lone If or For
 * completes the block, typed words and Ctrl+Space offer names from lines above or statement words,
 * and a changed For counter is carried to its Next. Raising these events adds no text of its own,
 * so each test sets the text and caret first and reads Handled or SuppressKeyPress to see whether
 * a helper took the key.
 */
using System.Windows.Forms;
using Xunit;

/// <summary>The editor helpers: block and word completion, and the For/Next counter.</summary>
public class HelperTests
{
    /// <summary>
    /// Returns the event arguments so a test can see whether a helper set Handled and took the
    /// space instead of letting it be typed.
    /// </summary>
    static KeyPressEventArgs TypeSpace() => Editor.Raise("KeyPress", new KeyPressEventArgs(' '));

    [Theory]
    [InlineData("x = 1\r\n    If", 13, "x = 1\r\nIf Condition\r\n    \r\nEndIf", "Condition")]
    [InlineData("i = 1\r\nj=2\r\nFor", 15, "i = 1\r\nj = 2\r\nFor k = 1 To 10\r\n    \r\nNext k", "k")]
    public void SpaceAfterALoneBlockWordCompletesTheBlockAndSelectsWhatToType(string code, int caret, string completed, string selected)
    {
        // Both carets are at the end of the text, 13 and 15. In the first case the indented If
        // moves back to the margin; in the second, with i and j named above, the counter becomes
        // k.
        Editor.Type(code, caret);
        Assert.True(TypeSpace().Handled);
        Assert.Equal(completed, Editor.Box.Text);
        Assert.Equal(selected, Editor.Box.SelectedText);
    }

    [Theory]
    [InlineData("If x", 2)]
    [InlineData("If ", 3)]
    [InlineData("Write", 5)]
    public void SpaceIsTypedWhereNoBlockOpens(string code, int caret)
    {
        // Caret 2 has x after it, caret 3 already follows a space, and Write opens no block, so no
        // helper takes the space.
        Editor.Type(code, caret);
        Assert.False(TypeSpace().Handled);
        Assert.Equal(code, Editor.Box.Text);
    }

    [Fact]
    public void TypedWordIsCompletedFromVariablesAbove()
    {
        // Caret 24 is the end of co; SuppressKeyPress on the Enter shows the completion took that
        // key instead of a new line.
        Editor.Type("count = 1\r\nWrite Line co", 24);
        Editor.Raise("KeyPress", new KeyPressEventArgs('o'));
        Editor.Raise("KeyUp", new KeyEventArgs(Keys.O));
        Assert.True(Editor.Raise("KeyDown", new KeyEventArgs(Keys.Enter)).SuppressKeyPress);
        Assert.Equal("count = 1\r\nWrite Line count", Editor.Box.Text);
    }

    [Fact]
    public void CtrlSpaceOffersTheStatementWordsForALinesFirstWord()
    {
        Editor.Type("x = 1\r\nwr", 9);
        Editor.Raise("KeyDown", new KeyEventArgs(Keys.Control | Keys.Space));
        Editor.Raise("KeyDown", new KeyEventArgs(Keys.Enter));
        Assert.Equal("x = 1\r\nWrite", Editor.Box.Text);
    }

    [Fact]
    public void NoWordIsOfferedInAString()
    {
        // Caret 19 is inside the open string, so nothing is offered and Enter is not taken.
        Editor.Type("count = 1\r\nWrite \"co", 19);
        Editor.Raise("KeyDown", new KeyEventArgs(Keys.Control | Keys.Space));
        Assert.False(Editor.Raise("KeyDown", new KeyEventArgs(Keys.Enter)).SuppressKeyPress);
    }

    [Fact]
    public void VariableNamesComeOnlyFromLinesAboveTheCaret()
    {
        // Caret 30 is the end of the c d = 3 line, so e and f lie below it; only a and b come
        // back.
        Editor.Type("a = 1\r\nFor b = 1 To 2\r\nc d = 3\r\ne\r\nf = 4", 30);
        Assert.Equal(new[] { "a", "b" }, Names(Global.GetVarNames()));
    }

    [Theory]
    [InlineData("x = \"abc\"", 7, true)]
    [InlineData("x = 123", 6, true)]
    [InlineData("x = 1 ' note", 10, true)]
    [InlineData("x = abc", 6, false)]
    public void KnowsLiteralsAndComments(string code, int position, bool expected)
    {
        // The caret is not used here; position 7 is inside the quoted abc, 6 is the last digit, 10
        // is inside the comment, and 6 in the last case is in the name abc.
        Editor.Type(code, 0);
        Assert.Equal(expected, Microsoft.SmallVisualBasic.Library.Primitive.ConvertToBoolean(Global.IsLiteralOrComment(position)));
    }

    [Fact]
    public void LeavingARenamedForLineRenamesItsNext()
    {
        // Clicking on the For line and then moving down with caret 20, on the Write line, is what
        // counts as leaving that line.
        Editor.Type("For row = 1 To 3\r\n    Write row\r\nNext i", 3);
        Editor.Raise("MouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        Editor.Box.Select(20, 0);
        Editor.Raise("KeyUp", new KeyEventArgs(Keys.Down));
        Assert.Equal("For row = 1 To 3\r\n    Write row\r\nNext row", Editor.Box.Text);
    }

    [Fact]
    public void TheOuterNextFollowsTheOuterCounter()
    {
        Editor.Type("For a = 1 To 2\r\n    For b = 1 To 2\r\n    Next x\r\nNext y", 0);
        // Called directly, it renames only the outer Next y to a and leaves the inner Next x as it
        // is.
        Global.FixNextVarName(1, "For a = 1 To 2");
        Assert.Equal("For a = 1 To 2\r\n    For b = 1 To 2\r\n    Next x\r\nNext a", Editor.Box.Text);
    }

    /// <summary>
    /// Its count is parsed from text, and its items are read from index 1, one above each string
    /// slot.
    /// </summary>
    static string[] Names(Microsoft.SmallVisualBasic.Library.Primitive array)
    {
        var names = new string[(int)decimal.Parse(array.GetCount().ToString())];
        for (var i = 0; i < names.Length; i++) names[i] = array[i + 1].ToString();
        return names;
    }
}
