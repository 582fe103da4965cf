/*
 * Translates the current source line, already split into `Global._p_tokens`, into one output
 * statement, chosen by what the first token is. `ConvertLine` checks in a fixed order: comment
 * first, then each keyword in `_p_orgtokes`, then plain assignment, then a fallback to the
 * untouched line. For headers go to `ConvertForLoopHeader`. Expression text comes from
 * `BuildExpressionText`, whose element 1 is the text and element 2 a token index. Both methods add
 * loop and assigned variable names to the shared `_p_vars` map, so `Next` in the same run can
 * print the converted name.
 */
using System;
using Microsoft.SmallVisualBasic;
using Microsoft.SmallVisualBasic.Library;
using Microsoft.SmallVisualBasic.WinForms;



public sealed partial class Global
{
  /// <summary>
  /// Each token is an array whose element 3 holds its text, and returns are plain strings despite
  /// the array attribute. When `_p_converttoensahla` is true, most branches print the keywords from
  /// `_p_desttokes`; otherwise they print library calls such as `Program.Delay`, `TW.Write` or
  /// `Sound.Play`.
  /// </summary>
  [ReturnValueType(VariableType.Array)]
  public static Primitive ConvertLine()
  {
    // The token count decides between the bare and argument forms of Wait and Write Line, and
    // whether a line can be an assignment.
    Primitive _enlen = ArrayEx.GetCount(Global._p_tokens);
    // Only the first token's text is trimmed; the later keyword tests compare against this trimmed
    // value.
    Primitive funcname = Text.Trim(Primitive.GetArrayValue(Primitive.GetArrayValue(Global._p_tokens, 1d), 3d));
    // The comment test compares element 1 of the first token with the source comment symbol, so it
    // runs before any keyword test.
    if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(funcname, 1d) == Primitive.GetArrayValue(Global._p_orgtokes, Global._p__encommentsymbol)))
    {
      // A comment line keeps its text; only element 1 is overwritten with the target comment
      // symbol.
      funcname = Primitive.SetArrayValue(Primitive.GetArrayValue(Global._p_desttokes, Global._p__encommentsymbol), funcname, 1d);
      return funcname;
    }

    Primitive expresion;
    
    // Wait with no argument becomes a fixed 1000 delay; otherwise the expression starts at token
    // 2, e.g. "Wait 500" gives `Program.Delay(500)`.
    if (Primitive.ConvertToBoolean(Text.AreEquals(funcname, Primitive.GetArrayValue(Global._p_orgtokes, Global._p__enwait), "False")))
    {
      if (Primitive.ConvertToBoolean(_enlen == 1d))
      {
        if (Primitive.ConvertToBoolean(Global._p_converttoensahla))
        {
          return Primitive.GetArrayValue(Global._p_desttokes, Global._p__enwait);
        }
        return (Primitive)"Program.Delay(1000)";
      }

      // Index 2 skips the keyword, so the expression starts at the first argument token.
      expresion = Global.BuildExpressionText(2d);
      if (Primitive.ConvertToBoolean(Global._p_converttoensahla))
      {
        return (Primitive.GetArrayValue(Global._p_desttokes, Global._p__enwait) + " ") + Primitive.GetArrayValue(expresion, 1d);
      }
      return ("Program.Delay(" + Primitive.GetArrayValue(expresion, 1d)) + ")";
    }

    Primitive funcname2;
    
    // Write has two forms, told apart by its second token: with the Line keyword it maps to
    // `WriteLine`, otherwise to `Write`.
    if (Primitive.ConvertToBoolean(Text.AreEquals(funcname, Primitive.GetArrayValue(Global._p_orgtokes, Global._p__enwrite), "False")))
    {
      // The second token is read even when the line has only one token.
      funcname2 = Primitive.GetArrayValue(Primitive.GetArrayValue(Global._p_tokens, 2d), 3d);
      if (Primitive.ConvertToBoolean(Text.AreEquals(funcname2, Primitive.GetArrayValue(Global._p_orgtokes, Global._p__enline), "False")))
      {
        // Exactly two tokens means Write Line with no argument, which prints an empty string
        // literal in the library form.
        if (Primitive.ConvertToBoolean(_enlen == 2d))
        {
          if (Primitive.ConvertToBoolean(Global._p_converttoensahla))
          {
            return (Primitive.GetArrayValue(Global._p_desttokes, Global._p__enwrite) + " ") + Primitive.GetArrayValue(Global._p_desttokes, Global._p__enline);
          }
          
          return (Primitive)"TW.WriteLine(\"\")";
        }

        // The argument starts at token 3 because tokens 1 and 2 are the two keywords.
        expresion = Global.BuildExpressionText(3d);
        if (Primitive.ConvertToBoolean(Global._p_converttoensahla))
        {
          return ((Primitive.GetArrayValue(Global._p_desttokes, Global._p__enwrite) + " ") + Primitive.GetArrayValue(Global._p_desttokes, Global._p__enline) + " ") + Primitive.GetArrayValue(expresion, 1d);
      
        }
        return ("TW.WriteLine(" + Primitive.GetArrayValue(expresion, 1d)) + ")";
      }

      // Without the Line keyword, token 2 already begins the argument.
      expresion = Global.BuildExpressionText(2d);
      if (Primitive.ConvertToBoolean(Global._p_converttoensahla))
      {
        return (Primitive.GetArrayValue(Global._p_desttokes, Global._p__enwrite) + " ") + Primitive.GetArrayValue(expresion, 1d);
      }
      return ("TW.Write(" + Primitive.GetArrayValue(expresion, 1d)) + ")";
    }

    if (Primitive.ConvertToBoolean(Text.AreEquals(funcname, Primitive.GetArrayValue(Global._p_orgtokes, Global._p__enfor), "False")))
    {
      return Global.ConvertForLoopHeader();
    }

    if (Primitive.ConvertToBoolean(Text.AreEquals(funcname, Primitive.GetArrayValue(Global._p_orgtokes, Global._p__ennext), "False")))
    {
      // Only the keyword-to-keyword form repeats the loop variable after Next, looked up in
      // `_p_vars` under token 2's original text.
      if (Primitive.ConvertToBoolean(Global._p_converttoensahla))
      {
        funcname = Primitive.GetArrayValue(Primitive.GetArrayValue(Global._p_tokens, 2d), 3d);
        return (Primitive.GetArrayValue(Global._p_desttokes, Global._p__ennext) + " ") + Primitive.GetArrayValue(Global._p_vars, funcname);
      }

      // The library form is the bare Next keyword.
      return Primitive.GetArrayValue(Global._p_desttokes, Global._p__ennext);
    }

    if (Primitive.ConvertToBoolean(Text.AreEquals(funcname, Primitive.GetArrayValue(Global._p_orgtokes, Global._p__enwhile), "False")))
    {
      expresion = Global.BuildExpressionText(2d);
      // While always prints the destination keyword, in either mode.
      return (Primitive.GetArrayValue(Global._p_desttokes, Global._p__enwhile) + " ") + Primitive.GetArrayValue(expresion, 1d);
    }

    if (Primitive.ConvertToBoolean(Text.AreEquals(funcname, Primitive.GetArrayValue(Global._p_orgtokes, Global._p__enwend), "False")))
    {
      return Primitive.GetArrayValue(Global._p_desttokes, Global._p__enwend);
    }

    // If and ElseIf print the same condition in both modes; the library form adds " Then" after
    // it.
    if (Primitive.ConvertToBoolean(Text.AreEquals(funcname, Primitive.GetArrayValue(Global._p_orgtokes, Global._p__enif), "False")))
    {
      expresion = Global.BuildExpressionText(2d);
      
      if (Primitive.ConvertToBoolean(Global._p_converttoensahla))
      {
        return (Primitive.GetArrayValue(Global._p_desttokes, Global._p__enif) + " ") + Primitive.GetArrayValue(expresion, 1d);
      }

      return ((Primitive.GetArrayValue(Global._p_desttokes, Global._p__enif) + " ") + Primitive.GetArrayValue(expresion, 1d)) + " Then";
    }

    if (Primitive.ConvertToBoolean(Text.AreEquals(funcname, Primitive.GetArrayValue(Global._p_orgtokes, Global._p__enelseif), "False")))
    {
      expresion = Global.BuildExpressionText(2d);
      if (Primitive.ConvertToBoolean(Global._p_converttoensahla))
      {
        return (Primitive.GetArrayValue(Global._p_desttokes, Global._p__enelseif) + " ") + Primitive.GetArrayValue(expresion, 1d);
      }

      return ((Primitive.GetArrayValue(Global._p_desttokes, Global._p__enelseif) + " ") + Primitive.GetArrayValue(expresion, 1d)) + " Then";
    }

    if (Primitive.ConvertToBoolean(Text.AreEquals(funcname, Primitive.GetArrayValue(Global._p_orgtokes, Global._p__enelse), "False")))
    {
      return Primitive.GetArrayValue(Global._p_desttokes, Global._p__enelse);
    }

    if (Primitive.ConvertToBoolean(Text.AreEquals(funcname, Primitive.GetArrayValue(Global._p_orgtokes, Global._p__enendif), "False")))
    {
      return Primitive.GetArrayValue(Global._p_desttokes, Global._p__enendif);
    }

    // Exit loop maps to the literal `ExitLoop` unless the destination keyword is wanted.
    if (Primitive.ConvertToBoolean(Text.AreEquals(funcname, Primitive.GetArrayValue(Global._p_orgtokes, Global._p__enexitloop), "False")))
    {
      if (Primitive.ConvertToBoolean(Global._p_converttoensahla))
      {
        return Primitive.GetArrayValue(Global._p_desttokes, Global._p__enexitloop);
      }
      return (Primitive)"ExitLoop";
    }

    // Sound checks its second token against five named sounds in turn; anything else is taken as
    // an expression passed to `Sound.Play`.
    if (Primitive.ConvertToBoolean(Text.AreEquals(funcname, Primitive.GetArrayValue(Global._p_orgtokes, Global._p__ensound), "False")))
    {
      funcname2 = Primitive.GetArrayValue(Primitive.GetArrayValue(Global._p_tokens, 2d), 3d);
      if (Primitive.ConvertToBoolean(Text.AreEquals(funcname2, Primitive.GetArrayValue(Global._p_orgtokes, Global._p__enbeep), "False")))
      {
        if (Primitive.ConvertToBoolean(Global._p_converttoensahla))
        {
          return (Primitive.GetArrayValue(Global._p_desttokes, Global._p__ensound) + " ") + Primitive.GetArrayValue(Global._p_desttokes, Global._p__enbeep);
        }
        return (Primitive)"Sound.PlayBeep()";
      }
      if (Primitive.ConvertToBoolean(Text.AreEquals(funcname2, Primitive.GetArrayValue(Global._p_orgtokes, Global._p__enbell), "False")))
      {
        if (Primitive.ConvertToBoolean(Global._p_converttoensahla))
        {
          return (Primitive.GetArrayValue(Global._p_desttokes, Global._p__ensound) + " ") + Primitive.GetArrayValue(Global._p_desttokes, Global._p__enbell);
        }
        return (Primitive)"Sound.PlayBellRing()";
      }
      
      if (Primitive.ConvertToBoolean(Text.AreEquals(funcname2, Primitive.GetArrayValue(Global._p_orgtokes, Global._p__ending), "False")))
      {
        if (Primitive.ConvertToBoolean(Global._p_converttoensahla))
        {
          return (Primitive.GetArrayValue(Global._p_desttokes, Global._p__ensound) + " ") + Primitive.GetArrayValue(Global._p_desttokes, Global._p__ending);
      
        }
        return (Primitive)"Sound.PlayDing()";
      }

      if (Primitive.ConvertToBoolean(Text.AreEquals(funcname2, Primitive.GetArrayValue(Global._p_orgtokes, Global._p__enclick), "False")))
      {
        if (Primitive.ConvertToBoolean(Global._p_converttoensahla))
        {
          return (Primitive.GetArrayValue(Global._p_desttokes, Global._p__ensound) + " ") + Primitive.GetArrayValue(Global._p_desttokes, Global._p__enclick);
        }
        return (Primitive)"Sound.PlayClick()";
      }
      if (Primitive.ConvertToBoolean(Text.AreEquals(funcname2, Primitive.GetArrayValue(Global._p_orgtokes, Global._p__enchime), "False")))
      {
        if (Primitive.ConvertToBoolean(Global._p_converttoensahla))
        {
          return (Primitive.GetArrayValue(Global._p_desttokes, Global._p__ensound) + " ") + Primitive.GetArrayValue(Global._p_desttokes, Global._p__enchime);
        }
        return (Primitive)"Sound.PlayChime()";
      }

      // The fallback Sound form starts its expression at token 2, so the second token is part of
      // the argument.
      expresion = Global.BuildExpressionText(2d);
      if (Primitive.ConvertToBoolean(Global._p_converttoensahla))
      {
        return (Primitive.GetArrayValue(Global._p_desttokes, Global._p__ensound) + " ") + Primitive.GetArrayValue(expresion, 1d);
      }
      return ("Sound.Play(" + Primitive.GetArrayValue(expresion, 1d)) + ")";
    }

    // This check runs only after every keyword test has failed, so a line that starts with a
    // keyword is never treated as an assignment even if its second token is "=".
    if ((Primitive.ConvertToBoolean(_enlen >= 3d) && Primitive.ConvertToBoolean(Text.AreEquals(Primitive.GetArrayValue(Primitive.GetArrayValue(Global._p_tokens, 2d), 3d), "=", "True"))))
    {
      expresion = Global.BuildExpressionText(3d);
      // The assigned name is converted and stored under its source text; the returned array is
      // assigned back to `_p_vars` so later Next and expression code can look it up.
      Global._p_vars = Primitive.SetArrayValue(Global.ConvertVarName(funcname), Global._p_vars, funcname);
      return (Primitive.GetArrayValue(Global._p_vars, funcname) + " = ") + Primitive.GetArrayValue(expresion, 1d);
    }
    // A line that matches nothing is returned unchanged from `_p_statements` at the current line
    // index.
    return Primitive.GetArrayValue(Global._p_statements, Global._p_lineindex);
  }

  /// <summary>
  /// Builds a For header from tokens laid out as For, variable, "=", start, To, end, and an
  /// optional Step and value. Unlike most `ConvertLine` branches it always prints destination
  /// keywords.
  /// </summary>
  [ReturnValueType(VariableType.Array)]
  public static Primitive ConvertForLoopHeader()
  {
    Primitive _enlen = ArrayEx.GetCount(Global._p_tokens);
    Primitive forvar = Primitive.GetArrayValue(Primitive.GetArrayValue(Global._p_tokens, 2d), 3d);
    // The loop variable is registered in `_p_vars` before the expressions are built, so the header
    // and a later Next both use the converted name.
    Global._p_vars = Primitive.SetArrayValue(Global.ConvertVarName(forvar), Global._p_vars, forvar);
    // Start reading at token 4, after For, the variable and "=".
    Primitive expresion = Global.BuildExpressionText(4d);
    Primitive forfrom = Primitive.GetArrayValue(expresion, 1d);
    // Element 2 gives the token index where the start expression stopped; the end expression is
    // then read from the token after that index.
    Primitive _entokenindex = Primitive.GetArrayValue(expresion, 2d);
    Primitive forstr = Primitive.GetArrayValue(Primitive.GetArrayValue(Global._p_tokens, _entokenindex), 3d);
    // Traced for "For i = 1 To 10 Step 2", if each expression stops at the next keyword: the start
    // is "1" and stops at token 5, the end is "10" and stops at token 7, and Step at token 7 leads
    // to the step "2" read from token 8.
    expresion = Global.BuildExpressionText(_entokenindex + 1d);
    Primitive forto = Primitive.GetArrayValue(expresion, 1d);
    _entokenindex = Primitive.GetArrayValue(expresion, 2d);
    // nostep stays "True" unless a Step keyword follows the end value. While it is "True", the
    // header is returned without a Step clause.
    Primitive nostep = "True";
    Primitive forstep = default(Primitive);
    // If the end expression used every token, its stop index is past the count, so no Step is
    // looked for.
    if (Primitive.ConvertToBoolean(_entokenindex <= _enlen))
    {
      forstr = Primitive.GetArrayValue(Primitive.GetArrayValue(Global._p_tokens, _entokenindex), 3d);
      // Only a token equal to the source Step keyword turns on the Step clause; any other trailing
      // token is ignored.
      if (Primitive.ConvertToBoolean(Text.AreEquals(forstr, Primitive.GetArrayValue(Global._p_orgtokes, Global._p__enstep), "False")))
      {
        expresion = Global.BuildExpressionText(_entokenindex + 1d);
        forstep = Primitive.GetArrayValue(expresion, 1d);
        nostep = "False";
      }
    }

    // The To keyword is printed from `_p_desttokes`, not from the source token.
    Primitive enfor = (((((((Primitive.GetArrayValue(Global._p_desttokes, Global._p__enfor) + " ") + Primitive.GetArrayValue(Global._p_vars, forvar)) + " = ") + forfrom) + " ") + Primitive.GetArrayValue(Global._p_desttokes, Global._p__ento)) + " ") + forto;
    if (Primitive.ConvertToBoolean(nostep))
    {
      return enfor;
    }
    // The step value goes after the destination Step keyword, giving e.g. "For i = 1 To 10 Step 2"
    // in the destination keywords.
    return (((enfor + " ") + Primitive.GetArrayValue(Global._p_desttokes, Global._p__enstep)) + " ") + forstep;
  }
};
