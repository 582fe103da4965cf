/*
 * Reformats and colours source text for display. _IndentLine rebuilds one tokenized line from
 * _p_tokens, with single spaces between tokens, the stored spelling of each basic word, and a
 * leading indent taken from _p_indentlevel. That level carries over between calls, so lines must
 * be passed in order. _DoColorCode scans text one character at a time and appends it to a label in
 * pieces, giving keywords, numbers, comments, strings and operators their own colours.
 * GetBasicWordIndex is the keyword lookup for both paths. _ColorCode only raises a request flag,
 * and ManageCodeColoring acts on it through ColorCode when no run is in progress.
 */
using System;
using Microsoft.SmallVisualBasic;
using Microsoft.SmallVisualBasic.Library;
using Microsoft.SmallVisualBasic.WinForms;

public sealed partial class Global
{
  /// <summary>
  /// Builds the indented text of the current line from _p_tokens, where element 3 of each token
  /// array holds its text. The returned string is the indent computed at the start, or adjusted at
  /// the first token, followed by the joined tokens. Opening keywords raise _p_indentlevel only for
  /// later calls.
  /// </summary>
  [ReturnValueType(VariableType.Any)]
  private static Primitive _IndentLine()
  {
    Primitive indentLineText = (Primitive)"";
    Primitive numberOfTokens = ArrayEx.GetCount(_p_tokens);
    // A line ends in an empty text only when it has exactly three tokens and the third token's
    // text is an empty string literal.
    Primitive lastTokenIsEmptyText = Primitive.op_And(numberOfTokens == (Primitive)3, Text.AreEquals(Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, (Primitive)3), (Primitive)3), (Primitive)"\"\"", (Primitive)"True"));
    Primitive isWriteLine = Primitive.op_And(Text.AreEquals(Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, (Primitive)1), (Primitive)3), _p__write, (Primitive)"False"), Text.AreEquals(Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, (Primitive)2), (Primitive)3), _p__line, (Primitive)"False"));
    // A line that starts with write and line and has no more tokens, or only that empty text, is
    // cut to two tokens, and the second token is overwritten with the line keyword.
    if (Primitive.ConvertToBoolean(Primitive.op_And(isWriteLine, Primitive.op_Or(numberOfTokens == (Primitive)2, lastTokenIsEmptyText))))
    {
      // Only the loop bound drops to 2. Any third token stays in _p_tokens but is skipped.
      numberOfTokens = (Primitive)2;
      // Writes the line keyword into element 3 of token 2, then stores that token array back at
      // index 2.
      _p_tokens = Primitive.SetArrayValue(Primitive.SetArrayValue(_p__line, Primitive.GetArrayValue(_p_tokens, (Primitive)2), (Primitive)3), _p_tokens, (Primitive)2);
    }
    Primitive outputLine = (Primitive)"";
    // The indent is fixed here from the level on entry. A later rise in _p_indentlevel on this
    // line does not change it.
    Primitive indent = Text.Repeat((Primitive)" ", _p_indentlevel);
    Primitive numberOfTokensEnd = Text.ToNumber(numberOfTokens);
    Primitive stepCount = (Primitive)1;
    Primitive for_end = Text.ToNumber((Primitive)1);
    for (Primitive i = for_end; Primitive.ConvertToBoolean(i <= numberOfTokensEnd); i += stepCount)
    {
      Primitive tknSpacer = (Primitive)"";
      // A space follows every token except the last one and any token whose next token starts with
      // the comment symbol. The comment then sits directly against it.
      if (Primitive.ConvertToBoolean(i < numberOfTokens))
      {
        Primitive nextTokenText = Text.Trim(Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, i + (Primitive)1), (Primitive)3));
        if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(nextTokenText, (Primitive)1) != _p__commentsymbol))
        {
          tknSpacer = (Primitive)" ";
        }
      }
      indentLineText = Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, i), (Primitive)3);
      Primitive indexOfBasicWord = GetBasicWordIndex(indentLineText);
      // A quoted token that lacks a closing quote gets one added, so the output string is always
      // closed.
      if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(indentLineText, (Primitive)1) == (Primitive)"\""))
      {
        if (Primitive.ConvertToBoolean(Text.EndsWith(indentLineText, (Primitive)"\"")))
        {
          outputLine = Primitive.op_Concatenate(Primitive.op_Concatenate(outputLine, indentLineText), tknSpacer);
        }
        else
        {
          outputLine = Primitive.op_Concatenate(Primitive.op_Concatenate(Primitive.op_Concatenate(outputLine, indentLineText), (Primitive)"\""), tknSpacer);
        }
      }
      else if (Primitive.ConvertToBoolean(TextEx.GetIsNumeric(indentLineText)))
      {
        outputLine = Primitive.op_Concatenate(Primitive.op_Concatenate(outputLine, indentLineText), tknSpacer);
      }
      else if (Primitive.ConvertToBoolean(indexOfBasicWord > (Primitive)0))
      {
        // The token's text is replaced with the spelling held in _p_basicwords. This normalises
        // the keyword's case in the output.
        indentLineText = Primitive.GetArrayValue(_p_basicwords, indexOfBasicWord);
        Primitive prevTokenArray = Primitive.GetArrayValue(_p_tokens, i - (Primitive)1);
        // Both branches append the same text. Only the second branch may adjust the indent.
        if (Primitive.ConvertToBoolean(Primitive.op_Or(Primitive.op_And(Text.AreEquals(prevTokenArray, _p__read, (Primitive)"False") == (Primitive)"False", Text.AreEquals(indentLineText, _p__number, (Primitive)"False")), Primitive.op_And(Text.AreEquals(prevTokenArray, _p__write, (Primitive)"False") == (Primitive)"False", Text.AreEquals(indentLineText, _p__line, (Primitive)"False")))))
        {
          outputLine = Primitive.op_Concatenate(Primitive.op_Concatenate(outputLine, indentLineText), tknSpacer);
        }
        else
        {
          outputLine = Primitive.op_Concatenate(Primitive.op_Concatenate(outputLine, indentLineText), tknSpacer);
          // Indent changes apply only when the keyword is the first token and the level is above
          // zero. This keeps the level from going negative through these paths.
          if (Primitive.ConvertToBoolean(Primitive.op_And(i == (Primitive)1, _p_indentlevel > (Primitive)0)))
          {
            if (Primitive.ConvertToBoolean(Primitive.op_Or(Text.AreEquals(indentLineText, _p__elseif, (Primitive)"False"), Text.AreEquals(indentLineText, _p__else, (Primitive)"False"))))
            {
              // Else and ElseIf move out by 4 for this line only, and the level is kept. At level
              // 8, "Else" gets 4 spaces and the next line is back at 8.
              indent = Text.Repeat((Primitive)" ", _p_indentlevel - (Primitive)4);
            }
            else if (Primitive.ConvertToBoolean(Primitive.op_Or(Primitive.op_Or(Text.AreEquals(indentLineText, _p__endif, (Primitive)"False"), Text.AreEquals(indentLineText, _p__next, (Primitive)"False")), Text.AreEquals(indentLineText, _p__wend, (Primitive)"False"))))
            {
              // Closing keywords lower the level for good and re-indent this line. At level 8,
              // "EndIf" gets 4 spaces and later lines stay at 4.
              _p_indentlevel -= (Primitive)4;
              indent = Text.Repeat((Primitive)" ", _p_indentlevel);
            }
          }
        }
        // This is checked at any token position, not only the first. An If, While or For anywhere
        // on the line indents the following lines by 4.
        if (Primitive.ConvertToBoolean(Primitive.op_Or(Primitive.op_Or(Text.AreEquals(indentLineText, _p__if, (Primitive)"False"), Text.AreEquals(indentLineText, _p__while, (Primitive)"False")), Text.AreEquals(indentLineText, _p__for, (Primitive)"False"))))
        {
          _p_indentlevel += (Primitive)4;
          if (Primitive.ConvertToBoolean(i == numberOfTokens))
          {
            // When the opening keyword ends the line it got no spacer, so a single trailing space
            // is added here.
            outputLine = Primitive.op_Concatenate(outputLine, (Primitive)" ");
          }
        }
      }
      else
      {
        outputLine = Primitive.op_Concatenate(Primitive.op_Concatenate(outputLine, indentLineText), tknSpacer);
      }
    }
    return Primitive.op_Concatenate(indent, outputLine);
  }
  /// <summary>
  /// Meant to be polled. It starts a run only when one has been requested and none is active.
  /// </summary>
  public static void ManageCodeColoring()
  {
    if (Primitive.ConvertToBoolean(Primitive.op_And(_p__stillcoloring == (Primitive)"False", _p__coloringrequested)))
    {
      ColorCode();
    }
  }
  /// <summary>
  /// The request flag is cleared before the work, so a request made during this run stays set for
  /// the next poll. The timer stays paused while the label is rebuilt.
  /// </summary>
  public static void ColorCode()
  {
    Timer.Pause();
    _p__coloringrequested = (Primitive)"False";
    _p__stillcoloring = (Primitive)"True";
    _DoColorCode(_p_lblformat, TextBox.GetText(_p_editortextbox));
    _p__stillcoloring = (Primitive)"False";
    Timer.Resume();
  }
  private static void _ColorCode()
  {
    _p__coloringrequested = (Primitive)"True";
  }
  public static void ColorLine(Primitive inputText)
  {
    _DoColorCode(_p_lblline, inputText);
  }
  /// <summary>
  /// Rebuilds targetLabel as coloured text. Every character of the padded text ends up appended to
  /// it, either buffered in copyText or appended directly.
  /// </summary>
  private static void _DoColorCode(Primitive targetLabel, Primitive code)
  {
    Primitive codeLabel = targetLabel;
    Primitive inputText = code;
    // The extra space ends the text with a non-word character, so the last word is flushed inside
    // the loop.
    Primitive workText = inputText + (Primitive)" ";
    // Since a full run leaves the label holding exactly workText, unchanged text returns here
    // without a rebuild.
    if (Primitive.ConvertToBoolean(workText == Label.GetText(codeLabel)))
    {
      return;
    }
    // The label is hidden while it is cleared and filled, then shown again at the end.
    Control.SetVisible(codeLabel, (Primitive)"False");
    Label.SetText(codeLabel, (Primitive)"");
    Primitive workTextLen = TextEx.GetLength(workText);
    Primitive previousWord = (Primitive)"";
    Primitive chars = (Primitive)"";
    Primitive copyText = (Primitive)"";
    Primitive copyString = (Primitive)"";
    Primitive workTextLen2 = Text.ToNumber(workTextLen);
    Primitive stepCount = (Primitive)1;
    Primitive for_end = Text.ToNumber((Primitive)1);
    for (Primitive j = for_end; Primitive.ConvertToBoolean(j <= workTextLen2); j += stepCount)
    {
      Primitive c = Primitive.GetArrayValue(workText, j);
      // Letters, digits, underscore and dot make up one word. "A.B" is therefore looked up as a
      // single word.
      if (Primitive.ConvertToBoolean(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(TextEx.GetIsDigit(c), TextEx.GetIsLetter(c)), c == (Primitive)"_"), c == (Primitive)".")))
      {
        chars = Primitive.op_Concatenate(chars, c);
      }
      else
      {
        // A word is classified only when a non-word character ends it. That character is then
        // handled below.
        if (Primitive.ConvertToBoolean(chars != (Primitive)""))
        {
          Primitive basicWordIndex = GetBasicWordIndex(chars);
          if (Primitive.ConvertToBoolean(basicWordIndex > (Primitive)0))
          {
            // Plain text buffered in copyText is flushed before any coloured append, which keeps
            // the pieces in source order.
            if (Primitive.ConvertToBoolean(copyText != (Primitive)""))
            {
              Label.Append(codeLabel, copyText);
              copyText = (Primitive)"";
            }
            // "number" or "line" after any word other than read or write is held as plain text
            // rather than coloured as a keyword.
            if (Primitive.ConvertToBoolean(Primitive.op_And(Text.AreEquals(previousWord, _p__read, (Primitive)"False") == (Primitive)"False", Text.AreEquals(chars, _p__number, (Primitive)"False"))))
            {
              copyText = chars;
            }
            else if (Primitive.ConvertToBoolean(Primitive.op_And(Text.AreEquals(previousWord, _p__write, (Primitive)"False") == (Primitive)"False", Text.AreEquals(chars, _p__line, (Primitive)"False"))))
            {
              copyText = chars;
            }
            else
            {
              Label.AppendWithForeColor(codeLabel, chars, _p__keywordscolor);
            }
          }
          else if (Primitive.ConvertToBoolean(TextEx.GetIsNumeric(chars)))
          {
            if (Primitive.ConvertToBoolean(copyText != (Primitive)""))
            {
              Label.Append(codeLabel, copyText);
              copyText = (Primitive)"";
            }
            Label.AppendWithForeColor(codeLabel, chars, (Primitive)"#FF0000");
          }
          else
          {
            copyText = Primitive.op_Concatenate(copyText, chars);
          }
          // This records every word, not only keywords, so the read and write checks look at the
          // word just before.
          previousWord = chars;
          chars = (Primitive)"";
        }
        if (Primitive.ConvertToBoolean(Primitive.op_Or(Primitive.op_Or(c == _p__commentsymbol, c == (Primitive)"\""), ArrayEx.ContainsValue(_p_operators, c))))
        {
          if (Primitive.ConvertToBoolean(copyText != (Primitive)""))
          {
            Label.Append(codeLabel, copyText);
            copyText = (Primitive)"";
          }
          // Text.IndexOf gives 0 when nothing is found, and the code reads 0 as having no later
          // line feed.
          Primitive lineEndPosition = Text.IndexOf(workText, Chars.Lf, j + (Primitive)1, (Primitive)"False");
          if (Primitive.ConvertToBoolean(c == _p__commentsymbol))
          {
            if (Primitive.ConvertToBoolean(lineEndPosition == (Primitive)0))
            {
              lineEndPosition = workTextLen;
            }
            // The comment runs from the symbol through the line feed, or to the end of the text.
            // Setting j to that end makes the loop resume after it.
            copyString = Text.GetSubText(workText, j, lineEndPosition - j + (Primitive)1);
            Label.AppendWithForeColor(codeLabel, copyString, (Primitive)"#FF008020");
            j = lineEndPosition;
          }
          else if (Primitive.ConvertToBoolean(c == (Primitive)"\""))
          {
            Primitive strEndPosition = Text.IndexOf(workText, (Primitive)"\"", j + (Primitive)1, (Primitive)"False");
            if (Primitive.ConvertToBoolean(lineEndPosition == (Primitive)0))
            {
              if (Primitive.ConvertToBoolean(strEndPosition == (Primitive)0))
              {
                strEndPosition = workTextLen;
              }
            }
            else if (Primitive.ConvertToBoolean(Primitive.op_Or(strEndPosition == (Primitive)0, strEndPosition > lineEndPosition)))
            {
              strEndPosition = lineEndPosition;
            }
            copyString = Text.GetSubText(workText, j, strEndPosition - j + (Primitive)1);
            Label.AppendWithForeColor(codeLabel, copyString, (Primitive)"#DF1111");
            j = strEndPosition;
          }
          else
          {
            // Each operator character is appended alone in its own colour.
            Label.AppendWithForeColor(codeLabel, c, (Primitive)"#800000");
          }
        }
        else
        {
          copyText = Primitive.op_Concatenate(copyText, c);
        }
      }
    }
    // This flushes any plain text still buffered when the loop ends.
    if (Primitive.ConvertToBoolean(copyText != (Primitive)""))
    {
      Label.Append(codeLabel, copyText);
    }
    Control.SetVisible(codeLabel, (Primitive)"True");
  }
  /// <summary>
  /// Returns the 1-based position of the first entry in _p_basicwords that matches the lowercased
  /// word, or 0 when none matches. Callers treat any value above 0 as a keyword.
  /// </summary>
  [ReturnValueType(VariableType.Double)]
  public static Primitive GetBasicWordIndex(Primitive word)
  {
    Primitive functionReturnValue = (Primitive)0;
    Primitive forWord = Text.ToLower(word);
    Primitive wordLen = Text.GetLength(forWord);
    Primitive numberOfBasicWords = Text.ToNumber(ArrayEx.GetCount(_p_basicwords));
    Primitive stepCount = (Primitive)1;
    Primitive for_end = Text.ToNumber((Primitive)1);
    for (Primitive i = for_end; Primitive.ConvertToBoolean(i <= numberOfBasicWords); i += stepCount)
    {
      if (Primitive.ConvertToBoolean(Text.AreEquals(Primitive.GetArrayValue(_p_basicwords, i), forWord, (Primitive)"False")))
      {
        return i;
      }
    }
    return functionReturnValue;
  }
}
