/*
 * Runs small programs through Editor.Run, optionally feeding input lines, and compares the whole
 * output text. A successful run ends with a blank line and the end message. A failing run prints
 * the word and line of its first error and a message, and then the same end message. The error
 * tests also answer any dialog shown and check which word ends up selected.
 */
using System.Diagnostics;
using System.Windows.Forms;
using Xunit;

/// <summary>Running programs (F5): output, input, blocks, loops, statements and errors.</summary>
public class RunTests
{
    /// <summary>
    /// The blank line comes from the newline before the message, so a last Write Line yields two
    /// newlines in a row.
    /// </summary>
    const string End = "\nThe program has ended.";

    [Fact]
    public void WritesValuesOfExpressionsAndEnds()
    {
        var output = Editor.Run("x = 2 + 3 * 4\nWrite \"x=\"\nWrite Line x\nWrite Line 7 \\ 2 = 3 And 1 > 2 Or \"a\" = \"A\"\nr = Random\nWrite Line r >= 1 And r <= 100");
        // 2 + 3 * 4 gives 14 because * binds first; 7 \ 2 = 3 is True And 1 > 2 gives False, and
        // Or "a" = "A" gives True, since And binds before Or and text compares without case.
        Assert.Equal("x=14\nTrue\nTrue\n" + End, output);
    }

    /// <summary>
    /// 2 ^ 3 ^ 2 giving 64 shows ^ grouping from the left, (2 ^ 3) ^ 2 rather than 2 ^ 9; division
    /// by zero yields 0, and + with text joins.
    /// </summary>
    [Theory]
    [InlineData("0.1 + 0.2", "0.3")]
    [InlineData("10 / 4", "2.5")]
    [InlineData("1 / 0", "0")]
    [InlineData("7 % 3", "1")]
    [InlineData("2 ^ 3 ^ 2", "64")]
    [InlineData("(1 + 2) * 3", "9")]
    [InlineData("10 - 2 - 3", "5")]
    [InlineData("\"a\" + 1", "a1")]
    [InlineData("\"ab\" = \"AB\"", "True")]
    [InlineData("10 < 9", "False")]
    [InlineData("\"b\" > \"a\"", "True")]
    [InlineData("1 <> 2", "True")]
    public void EvaluatesExpressions(string expression, string value) =>
        Assert.Equal(value + "\n" + End, Editor.Run("Write Line " + expression));

    [Fact]
    public void ReadsTextAndNumbers()
    {
        var output = Editor.Run("Write \"Name? \"\nname = Read Text\nn = Read Number\nWrite Line name + \" \" + n * 2", "Ada\n21");
        // Input is not echoed, so the prompt runs straight into the result, and 21 * 2 gives 42.
        Assert.Equal("Name? Ada 42\n" + End, output);
    }

    [Fact]
    public void StopsWhenInputEnds() =>
        Assert.Equal("", Editor.Run("While True\nx = Read Text\nWend").Trim());

    [Fact]
    public void RunsOneBranchOfNestedConditions()
    {
        const string code = "For n = 1 To 4\nIf n = 1\nWrite \"one \"\nElseIf n < 4\nIf n = 2\nWrite \"two \"\nElse\nWrite \"three \"\nEndIf\nElse\nWrite \"many\"\nEndIf\nNext n";
        // Only n = 2 and n = 3 reach the inner If, where only 2 matches; n = 4 falls to the outer
        // Else.
        Assert.Equal("one two three many" + End, Editor.Run(code));
    }

    [Fact]
    public void RunsNestedLoopsAndLeavesTheInnermost()
    {
        const string code = "i = 0\nWhile i < 3\ni = i + 1\nFor j = 10 To 1 Step 0 - 3\nIf j < 5\nExitLoop\nEndIf\nWrite j + \" \"\nNext j\nWrite Line i\nWend\nFor k = 3 To 1\nWrite k\nNext k\nWrite Line \"/\" + k";
        // j takes 10, 7 and 4, and ExitLoop at 4 leaves only the For, so each While pass still
        // writes i. For k = 3 To 1 counts down with no Step and leaves k at 0.
        Assert.Equal("10 7 1\n10 7 2\n10 7 3\n321/0\n" + End, Editor.Run(code));
    }

    [Fact]
    public void WaitsAndPlaysSounds()
    {
        var clock = Stopwatch.StartNew();
        var output = Editor.Run("Wait 200\nSound Beep\nSound Chime\nSound \"ring.wav\"\nWrite Line \"done\"");
        Assert.True(clock.ElapsedMilliseconds >= 200);
        Assert.Equal("done\n" + End, output);
    }

    [Fact]
    public void ReportsTheFirstErrorWithItsWordAndLineAndSelectsIt()
    {
        Editor.Type("x = 1\r\nWrite Line x + y\r\nWrite Line \"not run\"", 0);
        Editor.Raise("MouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        var output = Editor.Run(Editor.Box.Text);
        Editor.Raise("KeyUp", new KeyEventArgs(Keys.F5));
        Assert.Equal("\nError at word 5 on line 2:\n'y' is not known.\nThe program has ended.", output);
        Assert.Equal("y", Editor.Box.SelectedText);
    }

    /// <summary>
    /// Names and words appear in quotes in these messages, while symbols such as = and ) do not.
    /// </summary>
    [Theory]
    [InlineData("Show 1", "'Show' is not a command.")]
    [InlineData("Write Line 1 2", "'2' is not expected here.")]
    [InlineData("Write", "Nothing to write after 'Write'")]
    [InlineData("Wait \"soon\"", "'soon' is not a number of milliseconds.")]
    [InlineData("Sound", "A sound is expected after Sound.")]
    [InlineData("Sound Beep 2", "'2' is not expected here.")]
    [InlineData("ExitLoop", "ExitLoop is not inside a loop.")]
    [InlineData("For i = 1", "The For line is not complete.")]
    [InlineData("For i 1 To 2 Step 1\nNext i", "= is expected.")]
    [InlineData("For i = 1 Step 3\nNext i", "'To' is expected.")]
    [InlineData("For i = 1 To 2 To 3\nNext i", "'Step' is expected.")]
    [InlineData("For i = 1 To 2", "'Next i' is not found.")]
    [InlineData("Next i", "Next has no For.")]
    [InlineData("For i = 1 To 2\nNext j", "'j' is not the counter 'i'")]
    [InlineData("While 1 < 2", "'Wend' is not found.")]
    [InlineData("Wend", "Wend has no While.")]
    [InlineData("If 1 < 2", "'EndIf' is not found.")]
    [InlineData("For 2 = 1 To 3\nNext 2", "'2' starts with a digit.")]
    [InlineData("_ = 1", "A name cannot be _ alone.")]
    [InlineData("a.b = 1", "'a.b' holds the symbol '.'")]
    [InlineData("Write Line (1 + 2", ") is expected.")]
    [InlineData("Write Line (", "A value is missing.")]
    [InlineData("Write Line To", "'To' is not expected here.")]
    [InlineData("Write Line 1 +", "A value is missing.")]
    [InlineData("x = 1 )", "')' is not expected here.")]
    [InlineData("If 1 < 2 )\nEndIf", "')' is not expected here.")]
    [InlineData("If 1 > 2\nElseIf 1 < 2 )\nEndIf", "')' is not expected here.")]
    public void ReportsEachError(string code, string message)
    {
        var output = "";
        // Any dialog shown during the run is answered with OK.
        Assert.Equal("", Editor.Answering(DialogResult.OK, () => output = Editor.Run(code)));
        Assert.Contains(":\n" + message + "\n", output);
    }
}
