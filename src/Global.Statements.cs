/*
 * Runs one tokenized line of an interpreted script by matching its first word against keyword
 * texts held in shared fields. It then either acts directly (pause, write to the text window, play
 * a sound, assign a variable) or hands loop and if lines to separate processors. Expressions are
 * evaluated from a given token position, and a token the evaluator did not consume is reported as
 * unexpected against the shared current line index. FixBool swaps the words True and False in
 * output for configured texts. ProcessExitLoop leaves the innermost open loop by comparing the
 * start lines recorded on the while and for stacks.
 */
using System;
using Microsoft.SmallVisualBasic;
using Microsoft.SmallVisualBasic.Library;
using Microsoft.SmallVisualBasic.WinForms;

public sealed partial class Global
{
  /// <summary>
  /// Runs the statement held in _p_tokens, where each token is an array whose index 3 holds its
  /// text; errors go to ReportError with the current line index and the 1-based position of the
  /// offending token.
  /// </summary>
  public static void ExecuteLine()
  {
    Primitive tokenCount = ArrayEx.GetCount(_p_tokens);
    // Nothing runs for an empty line or once the text window has been closed.
    if ((tokenCount == 0) || (TextWindow.IsClosed))
    {
      return;
    }
    Primitive command = Text.Trim(Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, 1), 3));
    // Only the first character of the command is compared, so any first word that starts with the
    // comment symbol makes the whole line a comment.
    if (Primitive.GetArrayValue(command, 1) == _p__commentsymbol)
    {
      return;
    }
    if (Text.AreEquals(command, _p__wait, "False"))
    {
      if (tokenCount == 1)
      {
        // A bare wait pauses for 1000 milliseconds.
        Program.Delay(1000);
      }
      else
      {
        // EvaluateExpression returns the value at index 1 and, at index 2, the first token it did
        // not consume. If that index is not past the token count, words are left over on the line,
        // and the word at that index is the one reported.
        Primitive result = EvaluateExpression(2);
        Primitive errorIndex = Primitive.GetArrayValue(result, 2);
        if (errorIndex <= tokenCount)
        {
          ReportError("'" + Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, errorIndex), 3) + "' " + _p__unexpected, _p_lineindex, errorIndex);
          return;
        }
        Primitive duration = Primitive.GetArrayValue(result, 1);
        // A non-numeric result is reported at token 2, the first word of the expression, rather
        // than where evaluation stopped.
        if (Text.IsNumeric(duration))
        {
          Program.Delay(duration);
        }
        else
        {
          ReportError("'" + duration + "' " + _p__invalidduration, _p_lineindex, 2);
        }
      }
    }
    else if (Text.AreEquals(command, _p__write, "False"))
    {
      Primitive subCommand = Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, 2), 3);
      // Write with no following word has no message to output and is rejected at token 1.
      if (tokenCount == 1)
      {
        ReportError(_p__nomsg + " '" + _p__write + "'", _p_lineindex, 1);
      }
      else if (Text.AreEquals(subCommand, _p__line, "False"))
      {
        Primitive text;
        // Write Line with nothing after it writes an empty line.
        if (tokenCount == 2)
        {
          text = "";
        }
        else
        {
          Primitive result;
          Primitive errorIndex;
          result = EvaluateExpression(3);
          text = Primitive.GetArrayValue(result, 1);
          errorIndex = Primitive.GetArrayValue(result, 2);
          if (errorIndex <= tokenCount)
          {
            ReportError("'" + Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, errorIndex), 3) + "' " + _p__unexpected, _p_lineindex, errorIndex);
            return;
          }
        }
        // The window is checked again after evaluation, so nothing is written once it is closed.
        if (TextWindow.IsClosed)
        {
          return;
        }
        TextWindow.WriteLine(FixBool(text));
      }
      else
      {
        // Any other second word begins the expression, so plain Write output is not followed by a
        // line break.
        Primitive result = EvaluateExpression(2);
        Primitive errorIndex = Primitive.GetArrayValue(result, 2);
        if (errorIndex <= tokenCount)
        {
          ReportError("'" + Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, errorIndex), 3) + "' " + _p__unexpected, _p_lineindex, errorIndex);
          return;
        }
        if (TextWindow.IsClosed)
        {
          return;
        }
        TextWindow.Write(FixBool(Primitive.GetArrayValue(result, 1)));
      }
    }
    else if (Text.AreEquals(command, _p__for, "False"))
    {
      ProcessForLoopHeader();
    }
    else if (Text.AreEquals(command, _p__next, "False"))
    {
      ProcessForLoopNext();
    }
    else if (Text.AreEquals(command, _p__while, "False"))
    {
      ProcessWhileLoopHeader();
    }
    else if (Text.AreEquals(command, _p__wend, "False"))
    {
      ProcessWhileLoopEnd();
    }
    else if (Text.AreEquals(command, _p__if, "False"))
    {
      ProcessIfBlock();
    }
    else if (Text.AreEquals(command, _p__exitloop, "False"))
    {
      ProcessExitLoop(_p_lineindex);
    }
    else if ((Text.AreEquals(command, _p__elseif, "False") || Text.AreEquals(command, _p__else, "False")) || Text.AreEquals(command, _p__endif, "False"))
    {
      // These words do nothing when reached as a statement here.
      return;
    }
    else if (Text.AreEquals(command, _p__sound, "False"))
    {
      Primitive subCommand = Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, 2), 3);
      if (tokenCount == 1)
      {
        ReportError(_p__nosound, _p_lineindex, 1);
      }
      else if (Text.AreEquals(subCommand, _p__beep, "False"))
      {
        // Named sounds take no arguments, so a third token is reported as unexpected.
        if (tokenCount > 2)
        {
          ReportError("'" + Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, 3), 3) + "' " + _p__unexpected, _p_lineindex, 3);
          return;
        }
        Sound.PlayBeep();
      }
      else if (Text.AreEquals(subCommand, _p__bell, "False"))
      {
        if (tokenCount > 2)
        {
          ReportError("'" + Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, 3), 3) + "' " + _p__unexpected, _p_lineindex, 3);
          return;
        }
        Sound.PlayBellRing();
      }
      else if (Text.AreEquals(subCommand, _p__ding, "False"))
      {
        if (tokenCount > 2)
        {
          ReportError("'" + Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, 3), 3) + "' " + _p__unexpected, _p_lineindex, 3);
          return;
        }
        Sound.PlayDing();
      }
      else if (Text.AreEquals(subCommand, _p__click, "False"))
      {
        if (tokenCount > 2)
        {
          ReportError("'" + Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, 3), 3) + "' " + _p__unexpected, _p_lineindex, 3);
          return;
        }
        Sound.PlayClick();
      }
      else if (Text.AreEquals(subCommand, _p__chime, "False"))
      {
        if (tokenCount > 2)
        {
          ReportError("'" + Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, 3), 3) + "' " + _p__unexpected, _p_lineindex, 3);
          return;
        }
        Sound.PlayChime();
      }
      else
      {
        // Any other second word begins an expression whose value is passed to Sound.Play.
        Primitive result = EvaluateExpression(2);
        Primitive errorIndex = Primitive.GetArrayValue(result, 2);
        if (errorIndex <= tokenCount)
        {
          ReportError("'" + Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, errorIndex), 3) + "' " + _p__unexpected, _p_lineindex, errorIndex);
          return;
        }
        Sound.Play(Primitive.GetArrayValue(result, 1));
      }
    }
    else if (((tokenCount >= 3) && Text.AreEquals(Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, 2), 3), "=", "True")))
    {
      // An assignment needs a name, an exact "=" as the second token and at least one value token,
      // as in x = 5; the name is validated before anything is evaluated.
      if (IsValidVarName(command, _p_lineindex, 1) == "False")
      {
        return;
      }
      Primitive result = EvaluateExpression(3);
      Primitive errorIndex = Primitive.GetArrayValue(result, 2);
      if (errorIndex <= tokenCount)
      {
        ReportError("'" + Primitive.GetArrayValue(Primitive.GetArrayValue(_p_tokens, errorIndex), 3) + "' " + _p__unexpected, _p_lineindex, errorIndex);
        return;
      }
      // Variables are keyed by the first word as typed. Keyword matching ignores case.
      _p_vars = Primitive.SetArrayValue(Primitive.GetArrayValue(result, 1), _p_vars, command);
    }
    else
    {
      // Anything else, including a name and "=" with no value after it, is reported as an unknown
      // command.
      ReportError("'" + command + "' " + _p__unknowncommand, _p_lineindex, 1);
    }
  }
  /// <summary>
  /// Replaces every occurrence of True, then of False, so "a=True" becomes "a=" followed by
  /// _p__true; the words are also replaced inside longer text.
  /// </summary>
  [ReturnValueType(VariableType.String)]
  public static Primitive FixBool(Primitive strValue)
  {
    Primitive text = TextEx.Replace(strValue, "True", _p__true);
    return TextEx.Replace(text, "False", _p__false);
  }
  /// <summary>
  /// Ends the innermost open While or For loop by jumping to a line stored in its stack entry and
  /// popping that entry so the loop is not resumed.
  /// </summary>
  public static void ProcessExitLoop(Primitive line)
  {
    Primitive whileInfo = default(Primitive), whileStartLine, forInfo = default(Primitive), forStartLine;
    if (Stack.GetCount(_p_whilestack) > 0)
    {
      whileInfo = Stack.PeekValue(_p_whilestack);
      whileStartLine = Primitive.GetArrayValue(whileInfo, 1);
    } else {
      whileStartLine = 0;
    }
    if (Stack.GetCount(_p_forstack) > 0)
    {
      forInfo = Stack.PeekValue(_p_forstack);
      forStartLine = Primitive.GetArrayValue(forInfo, 4);
    } else {
      forStartLine = 0;
    }
    if (whileStartLine > forStartLine)
    {
      // Moves the current line to the value at index 2 of the While entry.
      _p_lineindex = Primitive.GetArrayValue(whileInfo, 2);
      Stack.PopValue(_p_whilestack);
    }
    else
    {
      if (forStartLine > 0)
      {
        // For entries keep their start line at index 4 and the target line at index 5.
        _p_lineindex = Primitive.GetArrayValue(forInfo, 5);
        Stack.PopValue(_p_forstack);
      }
      else
      {
        // Reached only when both stacks are empty; line is used only for this report.
        ReportError(_p__noloop, line, 1);
      }
    }
  }
}
