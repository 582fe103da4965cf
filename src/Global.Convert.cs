/*
 * Translates program text line by line between native keywords and their "en" counterparts, in
 * either direction, keeping each line's leading-space indentation. The public entry points pick
 * the text source and direction, then hand off to _ConvertSahlaCode. That method fills the shared
 * token tables through InitTransTokes, calls MapLetters, and resets the shared variable list. It
 * then sends each line through Tokenize and ConvertLine and joins the results with CrLf. All of
 * this works through static fields shared by the partial Global class, so calls are not
 * independent of each other.
 */
using Microsoft.SmallVisualBasic;
using Microsoft.SmallVisualBasic.Library;
using Microsoft.SmallVisualBasic.WinForms;
using static Microsoft.SmallVisualBasic.Library.Primitive;

public sealed partial class Global
{
  /// <summary>
  /// Fills two shared tables, both keyed by the "en" form of each keyword. _p_orgtokes holds the
  /// token to look for in the source, and _p_desttokes holds the token to write in its place.
  /// SetArrayValue takes (value, array, index), and its result is assigned back to the field each
  /// time. The same keywords appear in both branches, so the key set is identical whichever
  /// direction runs. Entries are only added or overwritten, never cleared.
  /// </summary>
  public static void InitTransTokes(Primitive forwardConversion)
  {
    // Forward: the source holds native keywords and the output gets "en" keywords. For example,
    // orgtokes[entrue] = true and desttokes[entrue] = entrue, so a native true becomes the en
    // form.
    if (ConvertToBoolean(forwardConversion))
    {
      _p_orgtokes = SetArrayValue(_p__true, _p_orgtokes, _p__entrue);
      _p_desttokes = SetArrayValue(_p__entrue, _p_desttokes, _p__entrue);
      _p_orgtokes = SetArrayValue(_p__false, _p_orgtokes, _p__enfalse);
      _p_desttokes = SetArrayValue(_p__enfalse, _p_desttokes, _p__enfalse);
      _p_orgtokes = SetArrayValue(_p__if, _p_orgtokes, _p__enif);
      _p_desttokes = SetArrayValue(_p__enif, _p_desttokes, _p__enif);
      _p_orgtokes = SetArrayValue(_p__elseif, _p_orgtokes, _p__enelseif);
      _p_desttokes = SetArrayValue(_p__enelseif, _p_desttokes, _p__enelseif);
      _p_orgtokes = SetArrayValue(_p__else, _p_orgtokes, _p__enelse);
      _p_desttokes = SetArrayValue(_p__enelse, _p_desttokes, _p__enelse);
      _p_orgtokes = SetArrayValue(_p__endif, _p_orgtokes, _p__enendif);
      _p_desttokes = SetArrayValue(_p__enendif, _p_desttokes, _p__enendif);
      _p_orgtokes = SetArrayValue(_p__and, _p_orgtokes, _p__enand);
      _p_desttokes = SetArrayValue(_p__enand, _p_desttokes, _p__enand);
      _p_orgtokes = SetArrayValue(_p__or, _p_orgtokes, _p__enor);
      _p_desttokes = SetArrayValue(_p__enor, _p_desttokes, _p__enor);
      _p_orgtokes = SetArrayValue(_p__while, _p_orgtokes, _p__enwhile);
      _p_desttokes = SetArrayValue(_p__enwhile, _p_desttokes, _p__enwhile);
      _p_orgtokes = SetArrayValue(_p__wend, _p_orgtokes, _p__enwend);
      _p_desttokes = SetArrayValue(_p__enwend, _p_desttokes, _p__enwend);
      _p_orgtokes = SetArrayValue(_p__for, _p_orgtokes, _p__enfor);
      _p_desttokes = SetArrayValue(_p__enfor, _p_desttokes, _p__enfor);
      _p_orgtokes = SetArrayValue(_p__to, _p_orgtokes, _p__ento);
      _p_desttokes = SetArrayValue(_p__ento, _p_desttokes, _p__ento);
      _p_orgtokes = SetArrayValue(_p__step, _p_orgtokes, _p__enstep);
      _p_desttokes = SetArrayValue(_p__enstep, _p_desttokes, _p__enstep);
      _p_orgtokes = SetArrayValue(_p__next, _p_orgtokes, _p__ennext);
      _p_desttokes = SetArrayValue(_p__ennext, _p_desttokes, _p__ennext);
      _p_orgtokes = SetArrayValue(_p__exitloop, _p_orgtokes, _p__enexitloop);
      _p_desttokes = SetArrayValue(_p__enexitloop, _p_desttokes, _p__enexitloop);
      _p_orgtokes = SetArrayValue(_p__write, _p_orgtokes, _p__enwrite);
      _p_desttokes = SetArrayValue(_p__enwrite, _p_desttokes, _p__enwrite);
      _p_orgtokes = SetArrayValue(_p__line, _p_orgtokes, _p__enline);
      _p_desttokes = SetArrayValue(_p__enline, _p_desttokes, _p__enline);
      _p_orgtokes = SetArrayValue(_p__read, _p_orgtokes, _p__enread);
      _p_desttokes = SetArrayValue(_p__enread, _p_desttokes, _p__enread);
      _p_orgtokes = SetArrayValue(_p__text, _p_orgtokes, _p__entext);
      _p_desttokes = SetArrayValue(_p__entext, _p_desttokes, _p__entext);
      _p_orgtokes = SetArrayValue(_p__number, _p_orgtokes, _p__ennumber);
      _p_desttokes = SetArrayValue(_p__ennumber, _p_desttokes, _p__ennumber);
      _p_orgtokes = SetArrayValue(_p__random, _p_orgtokes, _p__enrandom);
      _p_desttokes = SetArrayValue(_p__enrandom, _p_desttokes, _p__enrandom);
      _p_orgtokes = SetArrayValue(_p__wait, _p_orgtokes, _p__enwait);
      _p_desttokes = SetArrayValue(_p__enwait, _p_desttokes, _p__enwait);
      _p_orgtokes = SetArrayValue(_p__sound, _p_orgtokes, _p__ensound);
      _p_desttokes = SetArrayValue(_p__ensound, _p_desttokes, _p__ensound);
      _p_orgtokes = SetArrayValue(_p__beep, _p_orgtokes, _p__enbeep);
      _p_desttokes = SetArrayValue(_p__enbeep, _p_desttokes, _p__enbeep);
      _p_orgtokes = SetArrayValue(_p__bell, _p_orgtokes, _p__enbell);
      _p_desttokes = SetArrayValue(_p__enbell, _p_desttokes, _p__enbell);
      _p_orgtokes = SetArrayValue(_p__ding, _p_orgtokes, _p__ending);
      _p_desttokes = SetArrayValue(_p__ending, _p_desttokes, _p__ending);
      _p_orgtokes = SetArrayValue(_p__click, _p_orgtokes, _p__enclick);
      _p_desttokes = SetArrayValue(_p__enclick, _p_desttokes, _p__enclick);
      _p_orgtokes = SetArrayValue(_p__chime, _p_orgtokes, _p__enchime);
      _p_desttokes = SetArrayValue(_p__enchime, _p_desttokes, _p__enchime);
      // The integral-division operator and the comment symbol are mapped the same way as words.
      // This lets their spelling differ between the two forms too.
      _p_orgtokes = SetArrayValue(_p__integraldivision, _p_orgtokes, _p__enintegraldivision);
      _p_desttokes = SetArrayValue(_p__enintegraldivision, _p_desttokes, _p__enintegraldivision);
      _p_orgtokes = SetArrayValue(_p__commentsymbol, _p_orgtokes, _p__encommentsymbol);
      _p_desttokes = SetArrayValue(_p__encommentsymbol, _p_desttokes, _p__encommentsymbol);
      
    }
    else
    {
      // Reverse: the lookup token is the "en" form itself and the replacement is the native form.
      // For example, orgtokes[entrue] = entrue and desttokes[entrue] = true, which undoes the
      // forward mapping.
      _p_orgtokes = SetArrayValue(_p__entrue, _p_orgtokes, _p__entrue);
      _p_desttokes = SetArrayValue(_p__true, _p_desttokes, _p__entrue);
      _p_orgtokes = SetArrayValue(_p__enfalse, _p_orgtokes, _p__enfalse);
      _p_desttokes = SetArrayValue(_p__false, _p_desttokes, _p__enfalse);
      _p_orgtokes = SetArrayValue(_p__enif, _p_orgtokes, _p__enif);
      _p_desttokes = SetArrayValue(_p__if, _p_desttokes, _p__enif);
      _p_orgtokes = SetArrayValue(_p__enelseif, _p_orgtokes, _p__enelseif);
      _p_desttokes = SetArrayValue(_p__elseif, _p_desttokes, _p__enelseif);
      _p_orgtokes = SetArrayValue(_p__enelse, _p_orgtokes, _p__enelse);
      _p_desttokes = SetArrayValue(_p__else, _p_desttokes, _p__enelse);
      _p_orgtokes = SetArrayValue(_p__enendif, _p_orgtokes, _p__enendif);
      _p_desttokes = SetArrayValue(_p__endif, _p_desttokes, _p__enendif);
      _p_orgtokes = SetArrayValue(_p__enand, _p_orgtokes, _p__enand);
      _p_desttokes = SetArrayValue(_p__and, _p_desttokes, _p__enand);
      _p_orgtokes = SetArrayValue(_p__enor, _p_orgtokes, _p__enor);
      _p_desttokes = SetArrayValue(_p__or, _p_desttokes, _p__enor);
      _p_orgtokes = SetArrayValue(_p__enwhile, _p_orgtokes, _p__enwhile);
      _p_desttokes = SetArrayValue(_p__while, _p_desttokes, _p__enwhile);
      _p_orgtokes = SetArrayValue(_p__enwend, _p_orgtokes, _p__enwend);
      _p_desttokes = SetArrayValue(_p__wend, _p_desttokes, _p__enwend);
      _p_orgtokes = SetArrayValue(_p__enfor, _p_orgtokes, _p__enfor);
      _p_desttokes = SetArrayValue(_p__for, _p_desttokes, _p__enfor);
      _p_orgtokes = SetArrayValue(_p__ento, _p_orgtokes, _p__ento);
      _p_desttokes = SetArrayValue(_p__to, _p_desttokes, _p__ento);
      _p_orgtokes = SetArrayValue(_p__enstep, _p_orgtokes, _p__enstep);
      _p_desttokes = SetArrayValue(_p__step, _p_desttokes, _p__enstep);
      _p_orgtokes = SetArrayValue(_p__ennext, _p_orgtokes, _p__ennext);
      _p_desttokes = SetArrayValue(_p__next, _p_desttokes, _p__ennext);
      _p_orgtokes = SetArrayValue(_p__enexitloop, _p_orgtokes, _p__enexitloop);
      _p_desttokes = SetArrayValue(_p__exitloop, _p_desttokes, _p__enexitloop);
      _p_orgtokes = SetArrayValue(_p__enwrite, _p_orgtokes, _p__enwrite);
      _p_desttokes = SetArrayValue(_p__write, _p_desttokes, _p__enwrite);
      _p_orgtokes = SetArrayValue(_p__enline, _p_orgtokes, _p__enline);
      _p_desttokes = SetArrayValue(_p__line, _p_desttokes, _p__enline);
      _p_orgtokes = SetArrayValue(_p__enread, _p_orgtokes, _p__enread);
      _p_desttokes = SetArrayValue(_p__read, _p_desttokes, _p__enread);
      _p_orgtokes = SetArrayValue(_p__entext, _p_orgtokes, _p__entext);
      _p_desttokes = SetArrayValue(_p__text, _p_desttokes, _p__entext);
      _p_orgtokes = SetArrayValue(_p__ennumber, _p_orgtokes, _p__ennumber);
      _p_desttokes = SetArrayValue(_p__number, _p_desttokes, _p__ennumber);
      _p_orgtokes = SetArrayValue(_p__enrandom, _p_orgtokes, _p__enrandom);
      _p_desttokes = SetArrayValue(_p__random, _p_desttokes, _p__enrandom);
      _p_orgtokes = SetArrayValue(_p__enwait, _p_orgtokes, _p__enwait);
      _p_desttokes = SetArrayValue(_p__wait, _p_desttokes, _p__enwait);
      _p_orgtokes = SetArrayValue(_p__ensound, _p_orgtokes, _p__ensound);
      _p_desttokes = SetArrayValue(_p__sound, _p_desttokes, _p__ensound);
      _p_orgtokes = SetArrayValue(_p__enbeep, _p_orgtokes, _p__enbeep);
      _p_desttokes = SetArrayValue(_p__beep, _p_desttokes, _p__enbeep);
      _p_orgtokes = SetArrayValue(_p__enbell, _p_orgtokes, _p__enbell);
      _p_desttokes = SetArrayValue(_p__bell, _p_desttokes, _p__enbell);
      _p_orgtokes = SetArrayValue(_p__ending, _p_orgtokes, _p__ending);
      _p_desttokes = SetArrayValue(_p__ding, _p_desttokes, _p__ending);
      _p_orgtokes = SetArrayValue(_p__enclick, _p_orgtokes, _p__enclick);
      _p_desttokes = SetArrayValue(_p__click, _p_desttokes, _p__enclick);
      _p_orgtokes = SetArrayValue(_p__enchime, _p_orgtokes, _p__enchime);
      _p_desttokes = SetArrayValue(_p__chime, _p_desttokes, _p__enchime);
      _p_orgtokes = SetArrayValue(_p__enintegraldivision, _p_orgtokes, _p__enintegraldivision);
      _p_desttokes = SetArrayValue(_p__integraldivision, _p_desttokes, _p__enintegraldivision);
      _p_orgtokes = SetArrayValue(_p__encommentsymbol, _p_orgtokes, _p__encommentsymbol);
      _p_desttokes = SetArrayValue(_p__commentsymbol, _p_desttokes, _p__encommentsymbol);
      
    }
  }
  
  /// <summary>
  /// Converts caller-supplied text with toEnSahla set to "True" and forwardConversion set to
  /// "False", so the reverse tables are used. Unlike ConvertSahlaCode, the input is split on Lf
  /// only and CrLf is not normalised first.
  /// </summary>
  [ReturnValueType(VariableType.String)]
  public static Primitive ConvertToNativeSahlaCode(Primitive enCode)
  {
    return _ConvertSahlaCode(enCode, "True", "False");
  }
  
  /// <summary>
  /// Reads the editor text box, not a parameter, and always runs forward. The caller chooses only
  /// the value stored in _p_converttoensahla.
  /// </summary>
  [ReturnValueType(VariableType.String)]
  public static Primitive ConvertSahlaCode(Primitive toEnSahla)
  {
    // CrLf pairs are collapsed to Lf before the split on Lf. Without this, a trailing carriage
    // return would stay on every line.
    Primitive code = Text.Replace(TextBox.GetText(_p_editortextbox), Chars.CrLf, Chars.Lf);
    return _ConvertSahlaCode(code, toEnSahla, "True");
    
  }
  
  /// <summary>
  /// Shared driver for both entry points. It rebuilds all the shared state first, then converts
  /// each line in order. It returns the converted lines joined by CrLf, or an empty join when there
  /// are no lines.
  /// </summary>
  [ReturnValueType(VariableType.String)]
  static Primitive _ConvertSahlaCode(Primitive code, Primitive toEnSahla, Primitive forwardConversion)
  {
    // These assignments must come before any line is tokenised. Tokenize and ConvertLine run after
    // them and share these fields. _p_vars is emptied so entries from an earlier conversion do not
    // carry over.
    _p_converttoensahla = toEnSahla;
    InitTransTokes(forwardConversion);
    MapLetters(forwardConversion);
    _p_vars = Array.EmptyArray;
    // Each element of _p_statements is one source line. Empty lines are still visited and produce
    // an output line.
    _p_statements = Text.Split(code, Chars.Lf, "False", "False");
    // _p_lineindex is a 1-based line counter. It is passed to Tokenize and advanced once per line,
    // including blank ones.
    _p_lineindex = 1.0;
    Primitive converted = Array.EmptyArray;
    // Walks the split result through its index list in position order, starting at 1, rather than
    // assuming particular keys.
    Primitive indices = Array.GetAllIndices(_p_statements);
    Primitive lineCount = Array.GetItemCount(indices);
    Primitive position = 1.0;
    while (true)
    {
      if (!ConvertToBoolean((position <= lineCount)))
      {
        break;
      }
      Primitive line = GetArrayValue(_p_statements, GetArrayValue(indices, position));
      position += 1.0;
      // Counts leading spaces only, reading the line character by character and stopping at the
      // first non-space. For example, "   x" gives indent 3, and an empty line gives 0. A tab
      // stops the count, so tabs are not carried into the prefix.
      Primitive indent = 0.0;
      Primitive charIndices = Array.GetAllIndices(line);
      Primitive charCount = Array.GetItemCount(charIndices);
      Primitive charPosition = 1.0;
      while (true)
      {
        if (!ConvertToBoolean((charPosition <= charCount)))
        {
          break;
        }
        Primitive ch = GetArrayValue(line, GetArrayValue(charIndices, charPosition));
        charPosition += 1.0;
        if (ConvertToBoolean(ch == " "))
        {
          indent += 1.0;
        }
        else
        {
          break;
        }
      }
      // The comment symbol is taken from _p_orgtokes, so Tokenize receives the symbol written in
      // the source's form for the current direction.
      Tokenize(line, _p_lineindex, GetArrayValue(_p_orgtokes, _p__encommentsymbol), "False");
      // ConvertLine takes no arguments and is called straight after Tokenize for the same line, so
      // the two calls must stay paired in this order. The counted spaces are put back in front of
      // its result.
      ArrayEx.Append(converted, Text.Append(Text.Repeat(" ", indent), ConvertLine()));
      _p_lineindex += 1.0;
    }
    // Output lines are always joined with CrLf, whatever line ending the input used.
    return ArrayEx.Join(converted, Chars.CrLf);
  }
}
