/*
 * Editor assistance that reads and rewrites the text of the shared editor text box: it expands a
 * bare block keyword into a skeleton, makes a loop's closing variable match its opening one,
 * collects names assigned above the caret, and tests whether a position lies in a literal, number
 * or comment. Positions are 1-based character indexes into the whole text, and lines are found by
 * searching for line feeds around a position. Tokenize and Text.Split fill the shared fields
 * _p_tokens and _p_statements, which are read right after each call. Options are saved to the
 * settings file, and a failed write is reported in a message box.
 */
using Microsoft.SmallVisualBasic;
using Microsoft.SmallVisualBasic.Library;
using Microsoft.SmallVisualBasic.WinForms;


public partial class Global
{
  /// <summary>
  /// Returns 0 when nothing is inserted; otherwise it returns the length of the placeholder that
  /// starts at the new caret.
  /// </summary>
  [ReturnValueType(VariableType.Double)]
  public static Primitive AutoCompleteBlock()
  {
    Primitive _caretindex_ = TextBox.GetCaretIndex(_p_editortextbox);
    // A caret at index 1 or below has no text before it, so there is no keyword to expand.
    if (_caretindex_ < 2)
    {
      return (0);
    }
    Primitive _text_ = TextBox.GetText(_p_editortextbox);
    // Find next line feed, length for last line in given text
    Primitive _nextlinefeedat_ = TextEx.IndexOf(_text_, Chars.Lf, _caretindex_, "False");
    // IndexOf gives 0 when no line feed follows, so the end is set just past the text. With length
    // 10 and caret 8, the end is 11 and the current line is 3 chars.
    if (_nextlinefeedat_ == 0)
    {
      _nextlinefeedat_ = TextEx.GetLength(_text_) + 1;
    }
    // Current line
    Primitive _lasttext_ = TextEx.SubText(_text_, _caretindex_, _nextlinefeedat_ - _caretindex_);
    // Current line not empty
    if (Text.Trim(_lasttext_) != "")
    {
      return (0);
    }
    // Find previous line feed, this is the previous line with maybe indenting
    Primitive _previouslinefeedat_ = TextEx.IndexOf(_text_, Chars.Lf, _caretindex_ - 1, "True") + 1;
    // Real text of the previous line
    Primitive _prevtext = TextEx.SubText(_text_, _previouslinefeedat_, _caretindex_ - _previouslinefeedat_);
    // Previous line ends with a space
    if (TextEx.EndsWith(_prevtext, " "))
    {
      return (0);
    }
    // Remove the indenting
    Primitive _prevtextwithoutindenting = TextEx.Trim(_prevtext);
    // Find the indenting length
    Primitive _indentlength_ = Text.Repeat(" ", TextEx.GetLength(_prevtext) - TextEx.GetLength(_prevtextwithoutindenting));
    // Auto complete
    if (Text.AreEquals(_prevtextwithoutindenting, _p__if, "False"))
    {
      // The text goes in at the caret after the keyword. Caret + 1 skips the inserted space, so
      // the caret lands on the first char of the condition placeholder.
      TextBox.SetSelectedText(_p_editortextbox, " " + _p__condition + " " + Chars.CrLf + _indentlength_ + "    " + Chars.CrLf + _indentlength_ + _p__endif);
      TextBox.SetCaretIndex(_p_editortextbox, _caretindex_ + 1);
      return (TextEx.GetLength(_p__condition));
    }
    else if (Text.AreEquals(_prevtextwithoutindenting, _p__while, "False"))
    {
      TextBox.SetSelectedText(_p_editortextbox, " " + _p__true + Chars.CrLf + _indentlength_ + "    " + Chars.CrLf + _indentlength_ + _p__wend);
      TextBox.SetCaretIndex(_p_editortextbox, _caretindex_ + 1);
      return (TextEx.GetLength(_p__true));
    }
    else if (Text.AreEquals(_prevtextwithoutindenting, _p__for, "False"))
    {
      // The counter name is used in both the For line and the Next line.
      Primitive _varname_ = GetForVar();
      TextBox.SetSelectedText(_p_editortextbox, " " + _varname_ + " = 1 " + _p__to + " 10" + Chars.CrLf + _indentlength_ + "    " + Chars.CrLf + _indentlength_ + _p__next + " " + _varname_);
      TextBox.SetCaretIndex(_p_editortextbox, _caretindex_ + 1);
      return (1);
    }
    return (0);
  }
  
  /// <summary>
  /// Names are tried in the index order of _p_counternames. The first lowercased name not yet
  /// assigned anywhere in the text is returned, and 0 is returned when every name is taken.
  /// </summary>
  [ReturnValueType(VariableType.String)]
  public static Primitive GetForVar()
  {
    Primitive _ftext_ = Text.ToLower(TextBox.GetText(_p_editortextbox));
    Primitive _snames_ = _p_counternames;
    Primitive _sindexes = Array.GetAllIndices(_snames_);
    for (Primitive _i = 1, _u = Array.GetItemCount(_sindexes); _i <= _u; _i += 1)
    {
      Primitive _item = Primitive.GetArrayValue(_snames_, Primitive.GetArrayValue(_sindexes, _i));
      _item = Text.ToLower(_item);
      Primitive _name_ = _item + " =";
      // If not defined before
      if ((TextEx.StartsWith(_ftext_, _name_) || TextEx.Contains(_ftext_, Chars.Lf + _name_) || TextEx.Contains(_ftext_, " " + _name_)) == "False")
      {
        _name_ = _item + "=";
        if ((TextEx.StartsWith(_ftext_, _name_) || TextEx.Contains(_ftext_, Chars.Lf + _name_) || TextEx.Contains(_ftext_, " " + _name_)) == "False")
        {
          return (_item);
        }
      }
    }
    return (0);
  }
  
  /// <summary>
  /// index is the text position where lineText, the For line, starts.
  /// </summary>
  public static void FixNextVarName(Primitive index, Primitive lineText)
  {
    // Find start of for
    Primitive _startat_ = index;
    Primitive _lineText = lineText;
    Primitive _fxtIX = Text.IndexOf(TextEx.Trim(_lineText), _p__for + " ", 1, "False");
    // Only a line whose trimmed text starts with the For keyword and a space is handled.
    if (_fxtIX != 1)
    {
      return;
    }
    Tokenize(_lineText, 1, _p__commentsymbol, "True");
    // Get for var, check valid
    Primitive _oldvar_ = Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, 2), 3);
    if (_oldvar_ == "" || IsUsableVarName(_oldvar_) == "False")
    {
      return;
    }
    // Text after "For"
    Primitive _afterfortext = Text.GetSubTextToEnd(TextBox.GetText(_p_editortextbox), _startat_);
    // Get corresponding "Next"
    _p_statements = Text.Split(_afterfortext, Chars.Lf, "False", "False");
    Primitive _nextix = FindClosingToken(_p__for, _p__next, 2);
    if (_nextix == 0)
    {
      return;
    }
    // Get var after "Next"
    Tokenize(Primitive.GetArrayValue(_p_statements, _nextix), _nextix, _p__commentsymbol, "True");
    Primitive _newvar = Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, 2), 3);
    // If not the same var 
    if (Text.AreEquals(_newvar, _oldvar_, "False") == "False")
    {
      // Get start position
      Primitive _newvarpos = _startat_;
      // Add the lengths of the lines before "Next"
      for (Primitive _i = 1, _u = Text.ToNumber(_nextix - 1), _s = Text.ToNumber(1); _i <= _u; _i += _s)
      {
        _newvarpos += Text.GetLength(Primitive.GetArrayValue(_p_statements, _i)) + 1;
      }
      // Select
      Primitive _curpos_ = TextBox.GetCaretIndex(_p_editortextbox);
      TextBox.SetSelectionStart(_p_editortextbox, _newvarpos + Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, 2), 2) - 1);
      TextBox.SetSelectionLength(_p_editortextbox, Text.GetLength(_newvar));
      TextBox.SetSelectedText(_p_editortextbox, _oldvar_);
      // Put current cursor pos
      TextBox.SetCaretIndex(_p_editortextbox, _curpos_);
    }
  }
  
  /// <summary>
  /// Scans only the lines above the caret's line, keyed by name so each name appears once.
  /// </summary>
  [ReturnValueType(VariableType.Array)]
  public static Primitive GetVarNames()
  {
    Primitive _text_ = TextBox.GetText(_p_editortextbox);
    Primitive _endlineat_ = TextEx.IndexOf(_text_, Chars.Lf, TextBox.GetCaretIndex(_p_editortextbox), "True");
    // When no line feed precedes the caret, the caret is on the first line and there is nothing
    // above it.
    if (_endlineat_ == 0)
    {
      return (Array.EmptyArray);
    }
    Primitive _allcodelines_ = Text.Split(TextEx.SubText(_text_, 1, _endlineat_ - 1), Chars.Lf, "True", "True");
    _p_vars = Array.EmptyArray;
    Primitive _lines = _allcodelines_;
    Primitive _indexes = Array.GetAllIndices(_lines);
    for (Primitive _i = 1, _u = Array.GetItemCount(_indexes); _i <= _u; _i += 1)
    {
      Primitive _line = Primitive.GetArrayValue(_lines, Primitive.GetArrayValue(_indexes, _i));
      Primitive _ltr = TextEx.ToLower(_line);
      if (Text.StartsWith(_ltr, TextEx.ToLower(_p__for) + " "))
      {
        // Cuts the keyword and its space so the loop variable's assignment is read like any other.
        _line = Text.GetSubTextToEnd(_line, TextEx.GetLength(_p__for) + 2);
      }
      // Find the equal
      Primitive _equalat_ = Text.IndexOf(_line, "=", 1, "False");
      if (_equalat_ > 0)
      {
        // Find start space
        Primitive _nextspaceat_ = Text.IndexOf(_line, " ", _equalat_, "True");
        // The name is kept only when no space precedes "=" or the only space found is right before
        // it. "x = 1" yields "x"; in "a b=1" the space is not next to "=", so it is skipped.
        if (_nextspaceat_ == 0 || _nextspaceat_ == _equalat_ - 1)
        {
          if (_nextspaceat_ == 0)
          {
            _nextspaceat_ = _equalat_;
          }
          // Name, may not be valid, later
          Primitive _possiblename_ = Text.Trim(Text.GetSubText(_line, 1, _nextspaceat_ - 1));
          // Add
          if (_possiblename_ != "" && IsUsableVarName(_possiblename_) && Primitive.GetArrayValue(_p_vars, _possiblename_) == "")
          {
            _p_vars = Primitive.SetArrayValue(_possiblename_, _p_vars, _possiblename_);
          }
        }
      }
    }
    return (ArrayEx.GetIndices(_p_vars));
  }
  
  /// <summary>
  /// pos is a 1-based text position. The check looks at the char before it and at the token on its
  /// line that covers it.
  /// </summary>
  [ReturnValueType(VariableType.Boolean)]
  public static Primitive IsLiteralOrComment(Primitive pos)
  {
    Primitive _index_ = pos;
    Primitive _text_ = TextBox.GetText(_p_editortextbox);
    // Char before pos 
    Primitive _char_ = Primitive.GetArrayValue(_text_, _index_ - 1);
    // An empty char means pos is 1 or past the end, so there is no previous char to test.
    if (_char_ == "")
    {
      return ("False");
    }
    // Literal (if previous char is a quote)
    if (_char_ == Chars.Quote)
    {
      return ("True");
    }
    // Current line
    Primitive _lineStartsAt_ = TextEx.IndexOf(_text_, Chars.Lf, _index_, "True") + 1;
    Primitive _lineEndsAt_ = TextEx.IndexOf(_text_, Chars.Lf, _index_, "False");
    if (_lineEndsAt_ == 0)
    {
      _lineEndsAt_ = TextEx.GetLength(_text_) + 1;
    }
    Primitive _curLine_ = TextEx.SubText(_text_, _lineStartsAt_, _lineEndsAt_ - _lineStartsAt_);
    // Offset of current index in current line
    Primitive _offset_ = _index_ - _lineStartsAt_ + 1;
    // Make sure blocks are tokenized
    Tokenize(_curLine_, 1, _p__commentsymbol, "False");
    // Real work
    Primitive _stokensource_ = _p_tokens;
    Primitive _sindexes = Array.GetAllIndices(_stokensource_);
    for (Primitive _i = 1, _u = Array.GetItemCount(_sindexes); _i <= _u; _i += 1)
    {
      Primitive _stoken = Primitive.GetArrayValue(_stokensource_, Primitive.GetArrayValue(_sindexes, _i));
      // The line start and end variables are reused here as the token's first and last column. In
      // "x = 12", the token "12" spans columns 5 to 6, so offset 6 falls inside it and returns
      // True.
      _lineStartsAt_ = Primitive.GetArrayValue(_stoken, 2);
      Primitive _tokenname = Primitive.GetArrayValue(_stoken, 3);
      _lineEndsAt_ = _lineStartsAt_ + TextEx.GetLength(_tokenname) - 1;
      // Offset lies within this token
      if (_offset_ >= _lineStartsAt_ && _offset_ <= _lineEndsAt_)
      {
        // Remove indenting
        _tokenname = Text.Trim(_tokenname);
        // First char of token
        _char_ = Primitive.GetArrayValue(_tokenname, 1);
        // Literal or number or comment
        if (TextEx.GetIsNumeric(_tokenname) || _char_ == Chars.Quote || _char_ == _p__commentsymbol)
        {
          return ("True");
        }
      }
    }
    return ("False");
  }
  
  public static void SaveSettings(Primitive ops)
  {
    // WriteContents returns 0 on failure, and File.LastError then holds the reason.
    if (File.WriteContents(_p__settingsfile, ops) == 0)
    {
      Forms.ShowMessage(File.LastError, "Error");
      return;
    }
  }
}
