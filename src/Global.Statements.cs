using System;

public sealed partial class Global
{
  /// <summary>
  /// Runs the tokens of the current line held in _p_tokens. Each token is an array whose element 3
  /// is its text, and token indexes start at 1. Nothing happens for an empty line or once the text
  /// window is closed.
  /// </summary>
  public static void ExecuteLine()
  {
    Microsoft.SmallVisualBasic.Library.Primitive tokenCount = Microsoft.SmallVisualBasic.WinForms.ArrayEx.GetCount(_p_tokens);
    if ((tokenCount == (Microsoft.SmallVisualBasic.Library.Primitive)0d) || (Microsoft.SmallVisualBasic.Library.TextWindow.IsClosed))
    {
      return;
    }
    // The first word is trimmed before any keyword test, and keywords are compared without regard
    // to case.
    Microsoft.SmallVisualBasic.Library.Primitive command = Microsoft.SmallVisualBasic.Library.Text.Trim(Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(_p_tokens, (Microsoft.SmallVisualBasic.Library.Primitive)1d), (Microsoft.SmallVisualBasic.Library.Primitive)3d));
    // Only the first character is checked, so a comment symbol touching the first word still makes
    // the whole line a comment.
    if (Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(command, (Microsoft.SmallVisualBasic.Library.Primitive)1d) == _p__commentsymbol)
    {
      return;
    }
    if (Microsoft.SmallVisualBasic.Library.Text.AreEquals(command, _p__wait, "False"))
    {
      // A Wait with no argument pauses one second, which is 1000 ms.
      if (tokenCount == (Microsoft.SmallVisualBasic.Library.Primitive)1d)
      {
        Microsoft.SmallVisualBasic.Library.Program.Delay((Microsoft.SmallVisualBasic.Library.Primitive)1000d);
      }
      else
      {
        // EvaluateExpression returns the value at index 1 and, at index 2, the first token it did
        // not consume. If that index is not past the token count, words are left over on the line,
        // and the word at that index is the one reported.
        Microsoft.SmallVisualBasic.Library.Primitive result = EvaluateExpression((Microsoft.SmallVisualBasic.Library.Primitive)2d);
        Microsoft.SmallVisualBasic.Library.Primitive errorIndex = Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(result, (Microsoft.SmallVisualBasic.Library.Primitive)2d);
        if (errorIndex <= tokenCount)
        {
          ReportError("'" + Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(_p_tokens, errorIndex), (Microsoft.SmallVisualBasic.Library.Primitive)3d) + "' " + _p__unexpected, _p_lineindex, errorIndex);
          return;
        }
        Microsoft.SmallVisualBasic.Library.Primitive duration = Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(result, (Microsoft.SmallVisualBasic.Library.Primitive)1d);
        if (Microsoft.SmallVisualBasic.Library.Text.IsNumeric(duration))
        {
          Microsoft.SmallVisualBasic.Library.Program.Delay(duration);
        }
        else
        {
          // Non-numeric durations are rejected before Program.Delay runs, and the error points at
          // the first argument, token 2.
          ReportError("'" + duration + "' " + _p__invalidduration, _p_lineindex, (Microsoft.SmallVisualBasic.Library.Primitive)2d);
        }
      }
    }
    else if (Microsoft.SmallVisualBasic.Library.Text.AreEquals(command, _p__write, "False"))
    {
      // Read before the count check. When the line holds only "Write", this gives an empty value,
      // which matches none of the sub-commands.
      Microsoft.SmallVisualBasic.Library.Primitive subCommand = Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(_p_tokens, (Microsoft.SmallVisualBasic.Library.Primitive)2d), (Microsoft.SmallVisualBasic.Library.Primitive)3d);
      if (tokenCount == (Microsoft.SmallVisualBasic.Library.Primitive)1d)
      {
        ReportError(_p__nomsg + " '" + _p__write + "'", _p_lineindex, (Microsoft.SmallVisualBasic.Library.Primitive)1d);
      }
      else if (Microsoft.SmallVisualBasic.Library.Text.AreEquals(subCommand, _p__line, "False"))
      {
        Microsoft.SmallVisualBasic.Library.Primitive text;
        // "Write Line" with nothing after it prints an empty line.
        if (tokenCount == (Microsoft.SmallVisualBasic.Library.Primitive)2d)
        {
          text = "";
        }
        else
        {
          Microsoft.SmallVisualBasic.Library.Primitive result;
          Microsoft.SmallVisualBasic.Library.Primitive errorIndex;
          result = EvaluateExpression((Microsoft.SmallVisualBasic.Library.Primitive)3d);
          text = Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(result, (Microsoft.SmallVisualBasic.Library.Primitive)1d);
          errorIndex = Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(result, (Microsoft.SmallVisualBasic.Library.Primitive)2d);
          if (errorIndex <= tokenCount)
          {
            ReportError("'" + Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(_p_tokens, errorIndex), (Microsoft.SmallVisualBasic.Library.Primitive)3d) + "' " + _p__unexpected, _p_lineindex, errorIndex);
            return;
          }
        }
        // The window can be closed while the expression is being evaluated, so this is checked
        // again just before output.
        if (Microsoft.SmallVisualBasic.Library.TextWindow.IsClosed)
        {
          return;
        }
        // Boolean results are shown as the language's own words for true and false.
        Microsoft.SmallVisualBasic.Library.TextWindow.WriteLine(FixBool(text));
      }
      else
      {
        // Any second word other than Line is treated as the start of an expression, and the text
        // is written without a newline.
        Microsoft.SmallVisualBasic.Library.Primitive result = EvaluateExpression((Microsoft.SmallVisualBasic.Library.Primitive)2d);
        Microsoft.SmallVisualBasic.Library.Primitive errorIndex = Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(result, (Microsoft.SmallVisualBasic.Library.Primitive)2d);
        if (errorIndex <= tokenCount)
        {
          ReportError("'" + Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(_p_tokens, errorIndex), (Microsoft.SmallVisualBasic.Library.Primitive)3d) + "' " + _p__unexpected, _p_lineindex, errorIndex);
          return;
        }
        if (Microsoft.SmallVisualBasic.Library.TextWindow.IsClosed)
        {
          return;
        }
        Microsoft.SmallVisualBasic.Library.TextWindow.Write(FixBool(Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(result, (Microsoft.SmallVisualBasic.Library.Primitive)1d)));
      }
    }
    else if (Microsoft.SmallVisualBasic.Library.Text.AreEquals(command, _p__for, "False"))
    {
      ProcessForLoopHeader();
    }
    else if (Microsoft.SmallVisualBasic.Library.Text.AreEquals(command, _p__next, "False"))
    {
      ProcessForLoopNext();
    }
    else if (Microsoft.SmallVisualBasic.Library.Text.AreEquals(command, _p__while, "False"))
    {
      ProcessWhileLoopHeader();
    }
    else if (Microsoft.SmallVisualBasic.Library.Text.AreEquals(command, _p__wend, "False"))
    {
      ProcessWhileLoopEnd();
    }
    else if (Microsoft.SmallVisualBasic.Library.Text.AreEquals(command, _p__if, "False"))
    {
      ProcessIfBlock();
    }
    else if (Microsoft.SmallVisualBasic.Library.Text.AreEquals(command, _p__exitloop, "False"))
    {
      ProcessExitLoop(_p_lineindex);
    }
    else if ((Microsoft.SmallVisualBasic.Library.Text.AreEquals(command, _p__elseif, "False") || Microsoft.SmallVisualBasic.Library.Text.AreEquals(command, _p__else, "False")) || Microsoft.SmallVisualBasic.Library.Text.AreEquals(command, _p__endif, "False"))
    {
      return;
    }
    else if (Microsoft.SmallVisualBasic.Library.Text.AreEquals(command, _p__sound, "False"))
    {
      Microsoft.SmallVisualBasic.Library.Primitive subCommand = Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(_p_tokens, (Microsoft.SmallVisualBasic.Library.Primitive)2d), (Microsoft.SmallVisualBasic.Library.Primitive)3d);
      if (tokenCount == (Microsoft.SmallVisualBasic.Library.Primitive)1d)
      {
        ReportError(_p__nosound, _p_lineindex, (Microsoft.SmallVisualBasic.Library.Primitive)1d);
      }
      else if (Microsoft.SmallVisualBasic.Library.Text.AreEquals(subCommand, _p__beep, "False"))
      {
        // Named sounds take no argument. The first extra word, token 3, is reported.
        if (tokenCount > (Microsoft.SmallVisualBasic.Library.Primitive)2d)
        {
          ReportError("'" + Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(_p_tokens, (Microsoft.SmallVisualBasic.Library.Primitive)3d), (Microsoft.SmallVisualBasic.Library.Primitive)3d) + "' " + _p__unexpected, _p_lineindex, (Microsoft.SmallVisualBasic.Library.Primitive)3d);
          return;
        }
        Microsoft.SmallVisualBasic.Library.Sound.PlayBeep();
      }
      else if (Microsoft.SmallVisualBasic.Library.Text.AreEquals(subCommand, _p__bell, "False"))
      {
        if (tokenCount > (Microsoft.SmallVisualBasic.Library.Primitive)2d)
        {
          ReportError("'" + Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(_p_tokens, (Microsoft.SmallVisualBasic.Library.Primitive)3d), (Microsoft.SmallVisualBasic.Library.Primitive)3d) + "' " + _p__unexpected, _p_lineindex, (Microsoft.SmallVisualBasic.Library.Primitive)3d);
          return;
        }
        Microsoft.SmallVisualBasic.Library.Sound.PlayBellRing();
      }
      else if (Microsoft.SmallVisualBasic.Library.Text.AreEquals(subCommand, _p__ding, "False"))
      {
        if (tokenCount > (Microsoft.SmallVisualBasic.Library.Primitive)2d)
        {
          ReportError("'" + Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(_p_tokens, (Microsoft.SmallVisualBasic.Library.Primitive)3d), (Microsoft.SmallVisualBasic.Library.Primitive)3d) + "' " + _p__unexpected, _p_lineindex, (Microsoft.SmallVisualBasic.Library.Primitive)3d);
          return;
        }
        Microsoft.SmallVisualBasic.Library.Sound.PlayDing();
      }
      else if (Microsoft.SmallVisualBasic.Library.Text.AreEquals(subCommand, _p__click, "False"))
      {
        if (tokenCount > (Microsoft.SmallVisualBasic.Library.Primitive)2d)
        {
          ReportError("'" + Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(_p_tokens, (Microsoft.SmallVisualBasic.Library.Primitive)3d), (Microsoft.SmallVisualBasic.Library.Primitive)3d) + "' " + _p__unexpected, _p_lineindex, (Microsoft.SmallVisualBasic.Library.Primitive)3d);
          return;
        }
        Microsoft.SmallVisualBasic.Library.Sound.PlayClick();
      }
      else if (Microsoft.SmallVisualBasic.Library.Text.AreEquals(subCommand, _p__chime, "False"))
      {
        if (tokenCount > (Microsoft.SmallVisualBasic.Library.Primitive)2d)
        {
          ReportError("'" + Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(_p_tokens, (Microsoft.SmallVisualBasic.Library.Primitive)3d), (Microsoft.SmallVisualBasic.Library.Primitive)3d) + "' " + _p__unexpected, _p_lineindex, (Microsoft.SmallVisualBasic.Library.Primitive)3d);
          return;
        }
        Microsoft.SmallVisualBasic.Library.Sound.PlayChime();
      }
      else
      {
        // A word that is not a known sound name is evaluated as an expression and passed to
        // Sound.Play.
        Microsoft.SmallVisualBasic.Library.Primitive result = EvaluateExpression((Microsoft.SmallVisualBasic.Library.Primitive)2d);
        Microsoft.SmallVisualBasic.Library.Primitive errorIndex = Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(result, (Microsoft.SmallVisualBasic.Library.Primitive)2d);
        if (errorIndex <= tokenCount)
        {
          ReportError("'" + Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(_p_tokens, errorIndex), (Microsoft.SmallVisualBasic.Library.Primitive)3d) + "' " + _p__unexpected, _p_lineindex, errorIndex);
          return;
        }
        Microsoft.SmallVisualBasic.Library.Sound.Play(Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(result, (Microsoft.SmallVisualBasic.Library.Primitive)1d));
      }
    }
    else if (((tokenCount >= (Microsoft.SmallVisualBasic.Library.Primitive)3d) && Microsoft.SmallVisualBasic.Library.Text.AreEquals(Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(_p_tokens, (Microsoft.SmallVisualBasic.Library.Primitive)2d), (Microsoft.SmallVisualBasic.Library.Primitive)3d), "=", "True")))
    {
      // IsValidVarName reports its own error, so this branch only stops.
      if (IsValidVarName(command, _p_lineindex, (Microsoft.SmallVisualBasic.Library.Primitive)1d) == "False")
      {
        return;
      }
      Microsoft.SmallVisualBasic.Library.Primitive result = EvaluateExpression((Microsoft.SmallVisualBasic.Library.Primitive)3d);
      Microsoft.SmallVisualBasic.Library.Primitive errorIndex = Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(result, (Microsoft.SmallVisualBasic.Library.Primitive)2d);
      if (errorIndex <= tokenCount)
      {
        ReportError("'" + Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(_p_tokens, errorIndex), (Microsoft.SmallVisualBasic.Library.Primitive)3d) + "' " + _p__unexpected, _p_lineindex, errorIndex);
        return;
      }
      // Variables are keyed by the first word as typed. Keyword matching ignores case.
      _p_vars = Microsoft.SmallVisualBasic.Library.Primitive.SetArrayValue(Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(result, (Microsoft.SmallVisualBasic.Library.Primitive)1d), _p_vars, command);
    }
    else
    {
      ReportError("'" + command + "' " + _p__unknowncommand, _p_lineindex, (Microsoft.SmallVisualBasic.Library.Primitive)1d);
    }
  }
  /// <summary>
  /// Replaces every "True" and "False" inside the text, including those inside longer words.
  /// </summary>
  [Microsoft.SmallVisualBasic.WinForms.ReturnValueTypeAttribute(Microsoft.SmallVisualBasic.VariableType.String)]
  public static Microsoft.SmallVisualBasic.Library.Primitive FixBool(Microsoft.SmallVisualBasic.Library.Primitive strValue)
  {
    Microsoft.SmallVisualBasic.Library.Primitive text = strValue;
    text = Microsoft.SmallVisualBasic.WinForms.TextEx.Replace(text, (Microsoft.SmallVisualBasic.Library.Primitive)"True", _p__true);
    return Microsoft.SmallVisualBasic.WinForms.TextEx.Replace(text, (Microsoft.SmallVisualBasic.Library.Primitive)"False", _p__false);
  }
  /// <summary>
  /// Leaves the innermost open loop, For or While, whichever began on the later line. Each While
  /// entry holds its start line at index 1 and its exit line at index 2; each For entry holds them
  /// at indexes 4 and 5. An empty stack counts as start line 0, so with both stacks empty neither
  /// branch jumps and a "no loop" error is reported.
  /// </summary>
  public static void ProcessExitLoop(Microsoft.SmallVisualBasic.Library.Primitive line)
  {
    Microsoft.SmallVisualBasic.Library.Primitive lineNumber = line;
    Microsoft.SmallVisualBasic.Library.Primitive whileInfo = default(Microsoft.SmallVisualBasic.Library.Primitive), whileStartLine, forInfo = default(Microsoft.SmallVisualBasic.Library.Primitive), forStartLine;
    if (Microsoft.SmallVisualBasic.Library.Stack.GetCount(_p_whilestack) > (Microsoft.SmallVisualBasic.Library.Primitive)0d)
    {
      whileInfo = Microsoft.SmallVisualBasic.Library.Stack.PeekValue(_p_whilestack);
      whileStartLine = Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(whileInfo, (Microsoft.SmallVisualBasic.Library.Primitive)1d);
    } else {
      whileStartLine = (Microsoft.SmallVisualBasic.Library.Primitive)0d;
    }
    if (Microsoft.SmallVisualBasic.Library.Stack.GetCount(_p_forstack) > (Microsoft.SmallVisualBasic.Library.Primitive)0d)
    {
      forInfo = Microsoft.SmallVisualBasic.Library.Stack.PeekValue(_p_forstack);
      forStartLine = Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(forInfo, (Microsoft.SmallVisualBasic.Library.Primitive)4d);
    } else {
      forStartLine = (Microsoft.SmallVisualBasic.Library.Primitive)0d;
    }
    // The larger start line is the loop nested deeper. For example, a While opened on line 7
    // inside a For opened on line 3 gives 7 > 3, so the While is left. On a tie the For branch is
    // taken.
    if (whileStartLine > forStartLine)
    {
      // Jumping to the stored end line and popping the entry makes the loop's closing statement
      // never run for this pass, so that loop's stack entry is removed here instead.
      _p_lineindex = Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(whileInfo, (Microsoft.SmallVisualBasic.Library.Primitive)2d);
      Microsoft.SmallVisualBasic.Library.Stack.PopValue(_p_whilestack);
    }
    else
    {
      // A start line of 0 can only come from an empty stack, so this test means a For loop is
      // actually open.
      if (forStartLine > (Microsoft.SmallVisualBasic.Library.Primitive)0d)
      {
        _p_lineindex = Microsoft.SmallVisualBasic.Library.Primitive.GetArrayValue(forInfo, (Microsoft.SmallVisualBasic.Library.Primitive)5d);
        Microsoft.SmallVisualBasic.Library.Stack.PopValue(_p_forstack);
      }
      else
      {
        // The error points at the Exit Loop line itself, because the line index has not been
        // moved.
        ReportError(_p__noloop, lineNumber, (Microsoft.SmallVisualBasic.Library.Primitive)1d);
      }
    }
  }
}
