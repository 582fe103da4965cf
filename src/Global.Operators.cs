/*
 * Evaluates arithmetic and comparison expressions from the shared token list _p_tokens, where
 * field 3 of each token holds its text. The methods form a precedence chain: ParseComparison calls
 * ParseAddExpr, which calls ParseTerm, which calls ParsePower, which calls ParseFactor, so
 * tighter-binding operators are folded first. Each method takes a token position and returns a
 * two-item array. Index 1 holds the computed value and index 2 holds the position of the first
 * unconsumed token, which the caller continues from.
 */
using Microsoft.SmallVisualBasic;
using Microsoft.SmallVisualBasic.Library;
using Microsoft.SmallVisualBasic.WinForms;
public sealed partial class Global
{
    /// <summary>
    /// Applies at most one comparison after the left operand. A following = or &gt; token joins the
    /// first operator, so &lt;= and &gt;= compare order and &lt;&gt; tests inequality. With no
    /// comparison operator, the sum from ParseAddExpr passes through unchanged.
    /// </summary>
    [ReturnValueType(VariableType.Primitive)]
    public static Primitive ParseComparison(Primitive pos)
    {
        Primitive AddResults = ParseAddExpr(pos);
        Primitive left = AddResults[1];
        Primitive NewPos = AddResults[2];
        // Guards the token read, so a left operand that ends past the last token is returned as
        // is.
        if ((NewPos <= ArrayEx.GetCount(_p_tokens)))
        {
            Primitive op = _p_tokens[NewPos][3];
            if ((NewPos != "") && (Text.AreEquals(op, "<", "True") || Text.AreEquals(op, ">", "True") || Text.AreEquals(op, "=", "True")))
            {
                Primitive nextOp = _p_tokens[NewPos + 1][3];
                if ((Text.AreEquals(nextOp, "=", "True") || Text.AreEquals(nextOp, ">", "True")))
                {
                    // When the operator spans two tokens, such as < followed by =, both are
                    // skipped before the right operand is parsed.
                    NewPos += 2;
                }
                else
                {
                    NewPos += 1;
                }
                Primitive Results = ParseAddExpr(NewPos);
                Primitive Right = Results[1];
                NewPos = Results[2];
                if ((op == "<"))
                {
                    if (Text.AreEquals(nextOp, "=", "True"))
                    {
                        left = (left <= Right);
                    }
                    else
                    {
                        if (Text.AreEquals(nextOp, ">", "True"))
                        {
                            left = (left != Right);
                        }
                        else
                        {
                            left = (left < Right);
                        }
                    }
                }
                else
                {
                    if ((op == ">"))
                    {
                        if (Text.AreEquals(nextOp, "=", "True"))
                        {
                            left = (left >= Right);
                        }
                        else
                        {
                            left = (left > Right);
                        }
                    }
                    else
                    {
                        // Reached for = whether or not a second token joined it, so the result is
                        // an equality test.
                        left = (left == Right);
                    }
                }
            }
        }
        Primitive newres = "";
        newres["1"] = left;
        Array.AddNextItem(newres,NewPos);
        return newres;
    }
    /// <summary>
    /// Folds + and - from left to right, so 5 - 2 - 1 gives (5 - 2) - 1 = 2. The loop stops at the
    /// first token that is neither, leaving it for ParseComparison.
    /// </summary>
    [ReturnValueType(VariableType.Primitive)]
    public static Primitive ParseAddExpr(Primitive pos)
    {
        Primitive Results2 = ParseTerm(pos);
        Primitive left = Results2[1];
        Primitive NewPos = Results2[2];
        Primitive op = _p_tokens[NewPos][3];
        Primitive Count = ArrayEx.GetCount(_p_tokens);
    while ((NewPos <= Count) && (Text.AreEquals(op, "+", "True") || Text.AreEquals(op, "-", "True")))
    {
        NewPos += 1;
        Primitive Results = ParseTerm(NewPos);
        Primitive Right = Results[1];
        if ((op == "+"))
        {
            left = (left + Right);
        }
        else
        {
            left = (left - Right);
        }
        NewPos = Results[2];
        // Reads the operator after the new right operand so the loop condition can test it.
        op = _p_tokens[NewPos][3];
    }
        Primitive newres = "";
        newres["1"] = left;
        Array.AddNextItem(newres,NewPos);
        return newres;
    }
    /// <summary>
    /// Parses a factor and then any chain of ^. Before looping it checks the token after the
    /// factor. A comment ends the expression. An unknown word is reported with _p__unexpected. A
    /// last token other than ) is reported with _p__norightoperand. In each of these cases only the
    /// factor is returned.
    /// </summary>
    [ReturnValueType(VariableType.Primitive)]
    public static Primitive ParsePower(Primitive pos)
    {
        Primitive Results = ParseFactor(pos);
        Primitive Left = Results[1];
        Primitive Newpos = Results[2];
        Primitive op = Text.Trim(_p_tokens[Newpos][3]);
        Primitive Count = ArrayEx.GetCount(_p_tokens);
        // op[1] is the first character, so any token that starts with the comment symbol counts as
        // a comment.
        if (op[1] == _p__commentsymbol)
        {
            Primitive newres = "";
            newres["1"] = Left;
            Array.AddNextItem(newres,Newpos);
            return newres;
        }
        if ((op != ""))
        {
            if (((ArrayEx.ContainsValue(_p_operators, op) == "False") && (GetBasicWordIndex(op) == 0)))
            {
            ReportError("'" + op + "' " + _p__unexpected, _p_lineindex, Newpos);
                Primitive newres = "";
                newres["1"] = Left;
                Array.AddNextItem(newres,Newpos);
                return newres;
            }
            if (((Newpos == Count) && (Text.AreEquals(op, ")", "True") == "False")))
            {
                ReportError(_p__norightoperand, _p_lineindex, Newpos);
        {
            Primitive newres = "";
            newres["1"] = Left;
            Array.AddNextItem(newres,Newpos);
            return newres;
        }
            }
        }
    // The loop folds left to right, so 2 ^ 3 ^ 2 yields (2 ^ 3) ^ 2 = 64.
    while ((Newpos <= Count) && Text.AreEquals(op, "^", "True"))
    {
        Newpos += 1;
        Primitive Results2 = ParseFactor(Newpos);
        Primitive Right = Results2[1];
        Left = Math.Power(Left, Right);
        Newpos = Results2[2];
        op = Text.Trim(_p_tokens[Newpos][3]);
    }
        Primitive powerRes = "";
        powerRes["1"] = Left;
        Array.AddNextItem(powerRes,Newpos);
        return powerRes;
    }
    /// <summary>
    /// Folds *, /, % and the integral-division operator over ParsePower results, left to right, so
    /// 8 / 4 * 2 gives 4.
    /// </summary>
    [ReturnValueType(VariableType.Primitive)]
    public static Primitive ParseTerm(Primitive pos)
    {
        Primitive Results = ParsePower(pos);
        Primitive left = Results[1];
        Primitive NewPos = Results[2];
        Primitive op = Text.Trim(_p_tokens[NewPos][3]);
        Primitive Count = ArrayEx.GetCount(_p_tokens);
    while ((NewPos <= Count) && (Text.AreEquals(op, "*", "True") || ((Text.AreEquals(op, "/", "True") || ((Text.AreEquals(op, _p__integraldivision, "True") || (Text.AreEquals(op, "%", "True") || Text.AreEquals(op, "^", "True"))))))))
    {
        NewPos += 1;
        Primitive Results2 = ParsePower(NewPos);
        Primitive Right = Results2[1];
        // Integral division keeps only the integer part of the quotient, so 7 over 2 gives 3.
        if ((op == "*"))
        {
            left = (left * Right);
        }
        else if ((op == "/"))
        {
            left = (left / Right);
        }
        else if ((op == _p__integraldivision))left = (Math.Truncate(left / Right));
        else
        {
            // Keeps the remainder, as in 7 % 3 = 1.
            left = (left % Right);
        }
        NewPos = Results2[2];
        op = _p_tokens[NewPos][3];
    }
        Primitive newres = "";
        newres["1"] = left;
        Array.AddNextItem(newres,NewPos);
        return newres;
    }
}
