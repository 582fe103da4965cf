/*
 * Parses one operand of an expression from the token list, reports the first error by selecting
 * the offending token in the editor and ending the run, and re-indents the editor text while
 * keeping the caret beside the same code. ParseFactor reads _p_tokens by index and returns a node
 * whose item 1 is the value and item 2 the index of the next unread token, the same shape it reads
 * back from ParseExpression. ReportError sets _p_terminated, so only the first error is shown.
 * IndentCode tokenizes each editor line with Tokenize, then checks _p_tokens before asking
 * _IndentLine for the indented text.
 */
using Microsoft.SmallVisualBasic;
using Microsoft.SmallVisualBasic.Library;
using Microsoft.SmallVisualBasic.WinForms;

public sealed partial class Global
{
  /// <summary>
  /// Evaluates the operand at token index pos; literals, variables, parenthesized expressions,
  /// Random and Read are recognized, and anything else reports an error and yields 0 so callers can
  /// keep going.
  /// </summary>
  [ReturnValueType(VariableType.Array)]
  public static Primitive ParseFactor(Primitive pos)
  {
    var i = pos;
    if (TextWindow.IsClosed)
    {
      // When the text window is closed, no token is read and an empty array comes back instead of
      // a node.
      return Array.EmptyArray;
    }
    var word = Text.Trim(_p_tokens[i][3]);
    var count = ArrayEx.GetCount(_p_tokens);
    // An empty token, or one starting with the comment symbol, means the operator has nothing on
    // its right.
    if (word == "" || word[1] == _p__commentsymbol)
    {
      ReportError(_p__norightoperand, _p_lineindex, i);
    }
    else if (Text.AreEquals(word, _p__true, "False"))
    {
      Primitive node = "";
      node["1"] = "True";
      Array.AddNextItem(node, i + 1);
      return node;
    }
    else if (Text.AreEquals(word, _p__false, "False"))
    {
      Primitive node1 = "";
      node1["1"] = "False";
      Array.AddNextItem(node1, i + 1);
      return node1;
    }
    else if (Text.AreEquals(word, "(", "True"))
    {
      var index = i;
      Primitive node2 = "";
      // i is advanced past "(" before the call, and the inner node supplies both the value and
      // where parsing stopped.
      var inner = ParseExpression(i += 1);
      var value = inner[1];
      i = inner[2];
      // The count check keeps a missing ")" at the end of the line from indexing past the tokens;
      // the error then points at the opening parenthesis rather than where parsing stopped.
      if (i <= count && Text.AreEquals(_p_tokens[i][3], ")", "True"))
      {
        i += 1;
      }
      else
      {
        ReportError(") " + _p__isexpected, _p_lineindex, index);
      }
      node2[1] = value;
      Array.AddNextItem(node2, i);
      return node2;
    }
    else if (Text.AreEquals(word, _p__random, "False"))
    {
      Primitive node3 = "";
      // Random takes no argument and always draws from Math.GetRandomNumber with a maximum of 100.
      node3[1] = Math.GetRandomNumber(100);
      Array.AddNextItem(node3, i + 1);
      return node3;
    }
    else if (Text.AreEquals(word, _p__read, "False"))
    {
      // Read also consumes a following Text or Number token, so the next index lands two past
      // Read.
      i += 1;
      if (i <= count)
      {
        var s = _p_tokens[i][3];
        if (Text.AreEquals(s, _p__text, "False"))
        {
          Primitive node4 = "";
          node4[1] = TextWindow.Read();
          Array.AddNextItem(node4, i + 1);
          return node4;
        }
        else if (Text.AreEquals(s, _p__number, "False"))
        {
          i += 1;
          Primitive node5 = "";
          node5[1] = TextWindow.ReadNumber();
          Array.AddNextItem(node5, i);
          return node5;
        }
      }
      // If no recognized kind follows Read, or nothing follows it, the value is 0 and the next
      // index is the token after Read, left unconsumed.
      Primitive node6 = "";
      node6[1] = 0;
      Array.AddNextItem(node6, i);
      return node6;
    }
    else if (Text.IsNumeric(word))
    {
      Primitive node7 = "";
      // Numeric text is stored as is, without conversion.
      node7[1] = word;
      Array.AddNextItem(node7, i + 1);
      return node7;
    }
    else if (Text.StartsWith(word, "\"") && Text.EndsWith(word, "\""))
    {
      Primitive node8 = "";
      // Strips the surrounding quotes: for "abc" the length is 5, so 3 characters from position 2
      // give abc.
      node8[1] = Text.GetSubText(word, 2, Text.GetLength(word) - 2);
      Array.AddNextItem(node8, i + 1);
      return node8;
    }
    else if (ArrayEx.ContainsIndex(_p_vars, word))
    {
      Primitive node9 = "";
      // A variable resolves to the value it holds at parse time.
      node9[1] = _p_vars[word];
      Array.AddNextItem(node9, i + 1);
      return node9;
    }
    else if (ArrayEx.ContainsValue(_p_operators, word) || GetBasicWordIndex(word) > 0)
    {
      // Operators and reserved words in operand position are reported as unexpected rather than
      // unknown.
      ReportError("'" + word + "' " + _p__unexpected, _p_lineindex, i);
    }
    else
    {
      ReportError("'" + word + "' " + _p__unknowntoken, _p_lineindex, i);
    }
    // After any reported error the factor still returns 0 and advances one token.
    Primitive node10 = "";
    node10[1] = 0;
    Array.AddNextItem(node10, i + 1);
    return node10;
  }

  /// <summary>
  /// Ignores every call after the first; otherwise marks the run terminated, selects the token in
  /// the editor and, if the text window is open, ends the run with a composed message.
  /// </summary>
  public static void ReportError(Primitive msg, Primitive line, Primitive tokenIndex)
  {
    if (_p_terminated)
    {
      return;
    }
    _p_terminated = "True";
    var text = TextBox.GetText(_p_editortextbox);
    var token = _p_tokens[tokenIndex];
    Primitive offset = 0;
    var lastLine = Text.ToNumber(line - 1);
    var step = Text.ToNumber(1);
    var lineNo = Text.ToNumber(1);
    while (lineNo <= lastLine)
    {
      offset = TextEx.IndexOf(text, Chars.Lf, offset + 1, "False");
      lineNo += step;
    }
    // token[2] is added to that line offset, and the selection then spans the length of the
    // token's text.
    offset += token[2];
    Control.Focus(_p_editortextbox);
    TextBox.SetCaretIndex(_p_editortextbox, offset);
    TextBox.Select(_p_editortextbox, offset, Text.GetLength(token[3]));
    // The editor selection happens even when the window is closed; only the message depends on it.
    if (TextWindow.IsClosed == "False")
    {
      Primitive node = "";
      node[1] = _p__errorattoken;
      Array.AddNextItem(node, tokenIndex);
      Array.AddNextItem(node, " ");
      Array.AddNextItem(node, _p__erroratline);
      Array.AddNextItem(node, line);
      Array.AddNextItem(node, ":");
      Array.AddNextItem(node, Chars.CrLf);
      Array.AddNextItem(node, msg);
      Array.AddNextItem(node, Chars.CrLf);
      Array.AddNextItem(node, _p__proend);
      // The message gives the error-at-token text, token index, error-at-line text, line number
      // and colon, then msg and the end text on lines of their own.
      Terminate(Array.Join(node, ""), "True");
    }
  }

  /// <summary>
  /// Rebuilds the editor text line by line and moves the caret by the total change in length before
  /// it, so it stays next to the same characters.
  /// </summary>
  public static void IndentCode()
  {
    if (_p__initializing)
    {
      return;
    }
    var code = TextBox.GetText(_p_editortextbox);
    var normalized = TextEx.Replace(code, Chars.CrLf, Chars.Lf);
    // Replacing CrLf first means the split on Lf yields lines without stray carriage returns.
    _p_statements = TextEx.Split(normalized, Chars.Lf, "False", "False");
    var count = ArrayEx.GetCount(_p_statements);
    _p_indentlevel = 0;
    Primitive result = "";
    var caretIndex = TextBox.GetCaretIndex(_p_editortextbox);
    Primitive newCaretIndex = 0;
    Primitive lineStart = 1;
    Primitive caretLine = 0;
    Primitive caretShift = 0;
    var lineCount = Text.ToNumber(count);
    var lineStep = Text.ToNumber(1);
    var lineNo = Text.ToNumber(1);
    Primitive indented = default;
    while (lineNo <= lineCount)
    {
      var line = _p_statements[lineNo];
      var length = Text.GetLength(line);
      Primitive caretColumn = 0;
      // lineStart is where this line begins in the original text; the caret is placed on a line
      // whose span, end included, contains it.
      if (caretIndex >= lineStart && caretIndex <= lineStart + length)
      {
        caretColumn = caretIndex - lineStart;
        caretLine = lineNo;
      }
      Tokenize(Text.Trim(line), lineNo, _p__commentsymbol, "False");
      if (ArrayEx.GetCount(_p_tokens) > 0)
      {
        indented = _IndentLine();
      }
      else if (lineNo)
      {
        // A line with no tokens becomes just the current indentation in spaces.
        indented = Text.Repeat(" ", _p_indentlevel);
      }
      var newLine = indented;
      var newLength = Text.GetLength(newLine);
      // Until the caret line is found, each earlier line's change in length is added whole to the
      // shift; lines after it add nothing.
      if (caretLine == 0)
      {
        caretShift = caretShift + newLength - length;
      }
      else if (lineNo == caretLine)
      {
        // Counts the non-space characters left of the caret and the spaces directly before it,
        // then finds that same non-space character in the new line; with "x=1" becoming "  x=1"
        // and caretColumn 2, charsBefore is 2, the second non-space is at 4, and the shift gains
        // 2.
        Primitive charsBefore = 0;
        Primitive spacesBefore = 0;
        var firstPos = Text.ToNumber(1);
        var backStep = Text.ToNumber(-1);
        var pos = Text.ToNumber(caretColumn);
        while (true)
        {
          if (!(backStep < 0 ? pos >= firstPos : pos <= firstPos))
          {
            break;
          }
          if (line[pos] != " ")
          {
            charsBefore += 1;
          }
          else if (charsBefore == 0)
          {
            spacesBefore += 1;
          }
          pos += backStep;
        }
        // If only spaces precede the caret, charsBefore stays 0, no character matches, and this
        // line adds no shift.
        Primitive matched = 0;
        var lastPos = Text.ToNumber(newLength);
        var forwardStep = 1;
        pos = Text.ToNumber(1);
        while (pos <= lastPos)
        {
          if (newLine[pos] != " ")
          {
            matched += 1;
            if (matched == charsBefore)
            {
              Primitive spaces = 0;
              var maxSpaces = Text.ToNumber(spacesBefore);
              var spaceStep = 1;
              var offset = Text.ToNumber(1);
              // Restores up to spacesBefore spaces after the matched character, stopping at the
              // first non-space.
              while (offset <= maxSpaces)
              {
                if (newLine[pos + offset] != " ")
                {
                  break;
                }
                spaces += 1;
                offset += spaceStep;
              }
              caretShift = caretShift + pos - caretColumn + spaces;
              break;
            }
          }
          pos += forwardStep;
        }
      }
      // Text.NewLine separates the lines, with none after the last.
      if (lineNo < count)
      {
        result = result + newLine + Text.NewLine;
      }
      else
      {
        result = result + newLine;
      }
      // Advances by the line length plus 2, the width of a CrLf separator in the original text.
      lineStart = lineStart + length + 2;
      lineNo += lineStep;
    }
    newCaretIndex = caretIndex + caretShift;
    TextBox.SetText(_p_editortextbox, result);
    TextBox.SetCaretIndex(_p_editortextbox, newCaretIndex);
    _ColorCode();
  }
}
