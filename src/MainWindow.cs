using Microsoft.SmallVisualBasic.Library;
using Microsoft.SmallVisualBasic.WinForms;

/// <summary>
/// The program's start: the main window with the code editor, the coloured code beside it, the
/// coloured current line under it, and the commands that run and format the code.
/// </summary>
public static partial class MainWindow
{
    static Primitive _p_me;
    static Primitive _p_caretlinestart;

    [System.STAThread]
    public static void Main()
    {
        Create();
        Forms.Run(_p_me);
    }

    /// <summary>Builds the window and hands its controls to Global; Main then shows it.</summary>
    public static void Create()
    {
        _p_me = Forms.AddForm("MainWindow", "Sahla", 1000, 650);
        Global.EditorTextBox = Form.AddTextBox(_p_me, "EditorTextBox", "Fill", 0);
        Global.LblFormat = Form.AddLabel(_p_me, "LblFormat", "Right", 450);
        Global.LblLine = Form.AddLabel(_p_me, "LblLine", "Bottom", 40);
        Form.AddMenuItem(_p_me, "Run", "F5", Global.Run);
        Form.AddMenuItem(_p_me, "Format", "Ctrl+I", Global.IndentCode);
        _SetFont();
        Control.OnKeyUp(Global.EditorTextBox, _EditorKeyUp);
        Control.OnMouseUp(Global.EditorTextBox, _ColorCaretLine);
        Global.StartColoringTimer();
    }

    static void _SetFont()
    {
        Control.SetFont(Global.EditorTextBox, Global.Ops[1], Global.Ops[2]);
        Control.SetFont(Global.LblFormat, Global.Ops[1], Global.Ops[2]);
        Control.SetFont(Global.LblLine, Global.Ops[1], Global.Ops[2]);
    }

    static void _EditorKeyUp()
    {
        if (Control.LastKey == "Enter")
        {
            Global.IndentCode();
        }
        _ColorCaretLine();
    }

    static void _ColorCaretLine()
    {
        Global.ColorLine(_CaretLine());
    }

    /// <summary>The text of the caret's line, without its line end; its start goes to _p_caretlinestart.</summary>
    static Primitive _CaretLine()
    {
        Primitive text = TextBox.GetText(Global.EditorTextBox);
        _p_caretlinestart = TextEx.IndexOf(text, Chars.Lf, TextBox.GetCaretIndex(Global.EditorTextBox) - 1, "True") + 1;
        Primitive lineEnd = TextEx.IndexOf(text, Chars.CrLf, _p_caretlinestart, "False");
        if (lineEnd == 0)
        {
            lineEnd = TextEx.GetLength(text) + 1;
        }
        return TextEx.SubText(text, _p_caretlinestart, lineEnd - _p_caretlinestart);
    }
}
