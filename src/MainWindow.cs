using Microsoft.SmallVisualBasic.Library;
using Microsoft.SmallVisualBasic.WinForms;
using Array = Microsoft.SmallVisualBasic.Library.Array;

/// <summary>
/// The program's start: the main window with the code editor, the coloured code beside it, the
/// coloured current line under it, the completion list, and the commands for files, font, format
/// and run.
/// </summary>
public static partial class MainWindow
{
    static Primitive _p_me;
    static Primitive _p_completionlist;
    static Primitive _p_listshown;
    static Primitive _p_typedword;
    static Primitive _p_word;
    static Primitive _p_caretlinestart;
    static Primitive _p_filename;
    static Primitive _p_changed;
    static Primitive _p_filter = "Sahla code|*.sahla|English Sahla|*.ensahla|Library form|*.sb";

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
        _p_completionlist = Form.AddListBox(_p_me, "CompletionList", 200, 120);
        Form.AddMenuItem(_p_me, "Open", "Ctrl+O", _Open);
        Form.AddMenuItem(_p_me, "Save", "Ctrl+S", _Save);
        Form.AddMenuItem(_p_me, "Save As", "", _SaveAs);
        Form.AddMenuItem(_p_me, "Font", "", _ChooseFont);
        Form.AddMenuItem(_p_me, "Format", "Ctrl+I", Global.IndentCode);
        Form.AddMenuItem(_p_me, "Run", "F5", _Run);
        _SetFont();
        Control.OnKeyDown(Global.EditorTextBox, _EditorKeyDown);
        Control.OnKeyPress(Global.EditorTextBox, _EditorKeyPress);
        Control.OnKeyUp(Global.EditorTextBox, _EditorKeyUp);
        Control.OnMouseUp(Global.EditorTextBox, _CaretMoved);
        Control.OnTextChanged(Global.EditorTextBox, _TextChanged);
        Control.OnDoubleClick(_p_completionlist, _Complete);
        Forms.OnClosing(_p_me, _Closing);
        _p_listshown = "False";
        _p_typedword = "False";
        _p_caretlinestart = 1;
        _p_filename = "";
        _p_changed = "False";
        Global.StartColoringTimer();
    }

    static void _SetFont()
    {
        Control.SetFont(Global.EditorTextBox, Global.Ops[1], Global.Ops[2]);
        Control.SetFont(Global.LblFormat, Global.Ops[1], Global.Ops[2]);
        Control.SetFont(Global.LblLine, Global.Ops[1], Global.Ops[2]);
    }

    /// <summary>Runs the code; the line the run leaves the caret on counts as the caret's line, so the key's KeyUp leaves an error's word selected.</summary>
    static void _Run()
    {
        Global.Run();
        _CaretLine();
    }

    /// <summary>Ctrl+Space shows the completion list; while it is shown, Up, Down, Enter and Escape work in it.</summary>
    static void _EditorKeyDown()
    {
        Primitive key = Control.LastKey;
        if (key == "Ctrl+Space")
        {
            Control.CancelEvent();
            _ShowCompletion();
        }
        else if (_p_listshown && (key == "Up" || key == "Down"))
        {
            Control.CancelEvent();
            Primitive index = ListBox.GetSelectedIndex(_p_completionlist);
            if (key == "Up" && index > 1)
            {
                ListBox.SetSelectedIndex(_p_completionlist, index - 1);
            }
            else if (key == "Down" && index < ListBox.GetItemCount(_p_completionlist))
            {
                ListBox.SetSelectedIndex(_p_completionlist, index + 1);
            }
        }
        else if (_p_listshown && key == "Enter")
        {
            Control.CancelEvent();
            _Complete();
        }
        else if (_p_listshown && key == "Escape")
        {
            Control.CancelEvent();
            _HideCompletion();
        }
    }

    /// <summary>A space after a lone If, While or For completes the block; other characters end or go on with a word.</summary>
    static void _EditorKeyPress()
    {
        if (Control.LastKey == " ")
        {
            Primitive length = Global.AutoCompleteBlock();
            if (length > 0)
            {
                Control.CancelEvent();
                Global.IndentCode();
                TextBox.Select(Global.EditorTextBox, TextBox.GetCaretIndex(Global.EditorTextBox), length);
            }
        }
        _p_typedword = _IsWordChar(Control.LastKey);
        if (_p_typedword == "False")
        {
            _HideCompletion();
        }
    }

    static void _EditorKeyUp()
    {
        _CaretMoved();
        if (_p_typedword)
        {
            _p_typedword = "False";
            _ShowCompletion();
        }
    }

    /// <summary>
    /// Colours the caret's line. When the caret has left a line for another one (Enter does so),
    /// the Next line follows that line's For counter and the code is formatted.
    /// </summary>
    static void _CaretMoved()
    {
        Primitive lineLeft = _p_caretlinestart;
        Primitive line = _CaretLine();
        if (lineLeft != _p_caretlinestart)
        {
            Global.FixNextVarName(lineLeft, _LineAt(lineLeft));
            Global.IndentCode();
            line = _CaretLine();
        }
        Global.ColorLine(line);
    }

    /// <summary>The text of the caret's line; its start goes to _p_caretlinestart.</summary>
    static Primitive _CaretLine()
    {
        _p_caretlinestart = TextEx.IndexOf(TextBox.GetText(Global.EditorTextBox), Chars.Lf, TextBox.GetCaretIndex(Global.EditorTextBox) - 1, "True") + 1;
        return _LineAt(_p_caretlinestart);
    }

    /// <summary>The text of the line that starts at the given position, without its line end.</summary>
    static Primitive _LineAt(Primitive start)
    {
        Primitive text = TextBox.GetText(Global.EditorTextBox);
        Primitive lineEnd = TextEx.IndexOf(text, Chars.CrLf, start, "False");
        if (lineEnd == 0)
        {
            lineEnd = TextEx.GetLength(text) + 1;
        }
        return TextEx.SubText(text, start, lineEnd - start);
    }

    static Primitive _IsWordChar(Primitive c)
    {
        return Chars.IsLetter(c) || Chars.IsDigit(c) || c == "_";
    }

    /// <summary>
    /// Lists the variable names, then the statement words (for a line's first word) or the
    /// expression words, that begin with the word before the caret.
    /// </summary>
    static void _ShowCompletion()
    {
        _HideCompletion();
        Primitive caret = TextBox.GetCaretIndex(Global.EditorTextBox);
        if (Global.IsLiteralOrComment(caret - 1))
        {
            return;
        }
        Primitive before = TextEx.SubText(_CaretLine(), 1, caret - _p_caretlinestart);
        Primitive wordStart = TextEx.GetLength(before);
        while (wordStart > 0 && _IsWordChar(before[wordStart]))
        {
            wordStart -= 1;
        }
        _p_word = TextEx.SubTextToEnd(before, wordStart + 1);
        if (_p_word == "")
        {
            return;
        }
        Primitive words = Global.OperatorsCompletionList;
        if (Text.Trim(TextEx.SubText(before, 1, wordStart)) == "")
        {
            words = Global.CommandsCompletionList;
        }
        Primitive entries = Array.EmptyArray;
        _AddEntries(entries, Global.GetVarNames());
        _AddEntries(entries, words);
        if (ArrayEx.GetCount(entries) == 0)
        {
            return;
        }
        ListBox.SetItems(_p_completionlist, entries);
        Primitive position = TextBox.GetCaretPosition(Global.EditorTextBox);
        Control.SetPosition(_p_completionlist, position[1], position[2]);
        Control.SetVisible(_p_completionlist, "True");
        _p_listshown = "True";
    }

    static void _AddEntries(Primitive entries, Primitive words)
    {
        for (Primitive i = 1; i <= ArrayEx.GetCount(words); i += 1)
        {
            if (Text.StartsWith(Text.ToLower(words[i]), Text.ToLower(_p_word)))
            {
                Array.AddNextItem(entries, words[i]);
            }
        }
    }

    /// <summary>Puts the chosen entry in place of the word before the caret.</summary>
    static void _Complete()
    {
        Primitive caret = TextBox.GetCaretIndex(Global.EditorTextBox);
        TextBox.Select(Global.EditorTextBox, caret - TextEx.GetLength(_p_word), TextEx.GetLength(_p_word));
        TextBox.SetSelectedText(Global.EditorTextBox, ListBox.GetSelectedItem(_p_completionlist));
        _HideCompletion();
        Control.Focus(Global.EditorTextBox);
    }

    static void _HideCompletion()
    {
        Control.SetVisible(_p_completionlist, "False");
        _p_listshown = "False";
    }

    static void _TextChanged()
    {
        _p_changed = "True";
    }

    /// <summary>The file's extension in lower case: its kind.</summary>
    static Primitive _Kind(Primitive path)
    {
        return Text.ToLower(TextEx.SubTextToEnd(path, Text.IndexOf(path, ".", TextEx.GetLength(path), "True")));
    }

    static void _Open()
    {
        if (_AskToSave() == "False")
        {
            return;
        }
        Primitive path = Forms.ShowOpenFileDialog("Sahla code|*.sahla|English Sahla|*.ensahla");
        if (path != "")
        {
            OpenFile(path);
        }
    }

    /// <summary>Puts the file's code in the editor and colours it; English Sahla is turned into native Sahla.</summary>
    public static void OpenFile(Primitive path)
    {
        Primitive code = File.ReadContents(path);
        if (_Kind(path) == ".ensahla")
        {
            code = Global.ConvertToNativeSahlaCode(Text.Replace(code, Chars.CrLf, Chars.Lf));
        }
        TextBox.SetText(Global.EditorTextBox, code);
        Global.ColorCode();
        Global.ColorLine(_CaretLine());
        _p_filename = path;
        _p_changed = "False";
    }

    static void _Save()
    {
        if (_p_filename == "")
        {
            _SaveAs();
        }
        else
        {
            SaveFile(_p_filename);
        }
    }

    static void _SaveAs()
    {
        Primitive path = Forms.ShowSaveFileDialog(_p_filter);
        if (path != "")
        {
            SaveFile(path);
        }
    }

    /// <summary>
    /// Writes the code in the file's kind: Sahla code as it stands, English Sahla, or the library
    /// form (.sb), which is written only and leaves the editor's file as it was.
    /// </summary>
    public static void SaveFile(Primitive path)
    {
        Primitive kind = _Kind(path);
        Primitive code = TextBox.GetText(Global.EditorTextBox);
        if (kind == ".ensahla")
        {
            code = Global.ConvertSahlaCode("True");
        }
        else if (kind == ".sb")
        {
            code = Global.ConvertSahlaCode("False");
        }
        if (File.WriteContents(path, code) == 0)
        {
            Forms.ShowMessage(File.LastError, "Error");
        }
        else if (kind != ".sb")
        {
            _p_filename = path;
            _p_changed = "False";
        }
    }

    /// <summary>With unsaved changes, asks to save them first; gives "False" when the user cancels.</summary>
    static Primitive _AskToSave()
    {
        if (_p_changed == "False")
        {
            return "True";
        }
        Primitive answer = Forms.AskYesNoCancel(Global.ConfirmClosing + Chars.CrLf + Global.DiscardChanges + Chars.CrLf + Global.CancelClosing, Global.SaveChanges);
        if (answer == "Yes")
        {
            _Save();
            return _p_changed == "False";
        }
        return answer == "No";
    }

    static void _Closing()
    {
        if (_AskToSave() == "False")
        {
            Control.CancelEvent();
        }
    }

    static void _ChooseFont()
    {
        Primitive font = Forms.ShowFontDialog(Global.Ops[1], Global.Ops[2]);
        if (font != "")
        {
            SetFont(font[1], font[2]);
        }
    }

    /// <summary>Uses the font in the editor and both labels, and keeps it in the settings.</summary>
    public static void SetFont(Primitive fontName, Primitive size)
    {
        Primitive ops = Global.Ops;
        ops[1] = fontName;
        ops[2] = size;
        Global.Ops = ops;
        _SetFont();
        Global.SaveSettings(Global.Ops);
    }
}
