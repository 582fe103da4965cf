/*
 * Translates an expression held in the shared _p_tokens array into destination text by recursive
 * descent, with one method per precedence level: ConvertOr calls ConvertAnd, ConvertAnd calls
 * ConvertComparison, ConvertComparison calls ConvertAddExpr, and ConvertPower chains factors. Each
 * method takes a token position and returns an array whose item 1 is the emitted text and item 2
 * is the first token it did not consume. The caller continues from that position. Token text is
 * read from index 3 of each token, and keywords are mapped from _p_orgtokes to _p_desttokes.
 */
using Microsoft.SmallVisualBasic;
using Microsoft.SmallVisualBasic.Library;
using Microsoft.SmallVisualBasic.WinForms;

public sealed partial class Global
{
    /// <summary>
    /// Converts a full expression, then checks the token right after it. If that token's trimmed
    /// text begins with the source comment symbol, the token is rewritten with the destination
    /// symbol and appended, and the returned position moves past it.
    /// </summary>
    [ReturnValueType(VariableType.Array)]
    public static Primitive BuildExpressionText(Primitive start)
    {
        Primitive position = start;
        Primitive result = ConvertExpression(position);
        Primitive nextPosition = result[2d];
        Primitive tokenText = _p_tokens[nextPosition][3d];
        // Trimming lets a comment token with leading spaces still match.
        if (Text.StartsWith(Text.Trim(tokenText), _p_orgtokes[_p__encommentsymbol]) == "True")
        {
            Primitive commentIndex = Text.IndexOf(tokenText, _p_orgtokes[_p__encommentsymbol], 1d, "False");
            tokenText[commentIndex] = _p_desttokes[_p__encommentsymbol];
            Primitive output = "";
            output[1d] = result[1d] + tokenText;
            // Adding 1 skips the comment token, so callers do not process it a second time.
            Array.AddNextItem(output, nextPosition + 1d);
            return output;
        }
        return result;
    }

    /// <summary>
    /// Entry point for the lowest-precedence level. Use it when no trailing comment handling is
    /// wanted.
    /// </summary>
    [ReturnValueType(VariableType.Array)]
    public static Primitive ConvertExpression(Primitive pos)
    {
        Primitive position = pos;
        return ConvertOr(position);
    }

    /// <summary>
    /// Left-associative chain of Or operands. For "a Or b Or c" the text grows to " a OR b" and
    /// then "  a OR b OR c", where OR is the destination keyword. Each pass adds one leading space.
    /// </summary>
    [ReturnValueType(VariableType.Array)]
    public static Primitive ConvertOr(Primitive pos)
    {
        Primitive position = pos;
        Primitive left = ConvertAnd(position);
        Primitive text = left[1d];
        position = left[2d];
        Primitive count = _p_tokens.GetCount();
        // The bound check stops the loop at the end of the token list. Without it, the loop would
        // index past the last token.
        while (position <= count && Text.AreEquals(_p_tokens[position][3d], _p_orgtokes[_p__enor], "False") == "True")
        {
            position += 1d;
            Primitive right = ConvertAnd(position);
            text = " " + text + " " + _p_desttokes[_p__enor] + " " + right[1d];
            position = right[2d];
        }
        Primitive output = "";
        output[1d] = text;
        Array.AddNextItem(output, position);
        return output;
    }

    /// <summary>
    /// Same pattern as ConvertOr, one level tighter, so And binds before Or.
    /// </summary>
    [ReturnValueType(VariableType.Array)]
    public static Primitive ConvertAnd(Primitive pos)
    {
        Primitive position = pos;
        Primitive left = ConvertComparison(position);
        Primitive text = left[1d];
        position = left[2d];
        Primitive count = _p_tokens.GetCount();
        while (position <= count && Text.AreEquals(_p_tokens[position][3d], _p_orgtokes[_p__enand], "False") == "True")
        {
            position += 1d;
            Primitive right = ConvertComparison(position);
            text = " " + text + " " + _p_desttokes[_p__enand] + " " + right[1d];
            position = right[2d];
        }
        Primitive output = "";
        output[1d] = text;
        Array.AddNextItem(output, position);
        return output;
    }

    /// <summary>
    /// Accepts at most one comparison with no loop. For "a &lt; b &lt; c" only "a &lt; b" is
    /// consumed, and the returned position points at the second "&lt;".
    /// </summary>
    [ReturnValueType(VariableType.Array)]
    public static Primitive ConvertComparison(Primitive pos)
    {
        Primitive position = pos;
        Primitive left = ConvertAddExpr(position);
        Primitive text = left[1d];
        position = left[2d];
        if (position <= _p_tokens.GetCount())
        {
            Primitive op = _p_tokens[position][3d];
            // Two-character operators arrive as two tokens. Both tokens are inspected so "<"
            // followed by "=" becomes one operator.
            if (position != "" && (Text.AreEquals(op, "<", "True") == "True" || Text.AreEquals(op, ">", "True") == "True" || Text.AreEquals(op, "=", "True") == "True"))
            {
                Primitive nextOp = _p_tokens[position + 1d][3d];
                if (Text.AreEquals(nextOp, "=", "True") == "True" || Text.AreEquals(nextOp, ">", "True") == "True")
                {
                    // A two-token operator such as "<" then ">" consumes both tokens. For "x < >
                    // 5" the right side starts at the 5 and the output is " x <> 5".
                    position += 2d;
                }
                else
                {
                    position += 1d;
                }
                Primitive right = ConvertAddExpr(position);
                Primitive rightText = right[1d];
                position = right[2d];
                // The operator is chosen from the first token, refined by the second. Any first
                // token other than "<" or ">" must be "=" by the check above.
                if (Primitive.ConvertToBoolean(op == "<"))
                {
                    if (Primitive.ConvertToBoolean(Text.AreEquals(nextOp, "=", "True") == "True"))
                    {
                        text = " " + text + " <= " + rightText;
                    }
                    else if (Primitive.ConvertToBoolean(Text.AreEquals(nextOp, ">", "True") == "True"))
                    {
                        text = " " + text + " <> " + rightText;
                    }
                    else
                    {
                        text = " " + text + " < " + rightText;
                    }
                }
                else if (Primitive.ConvertToBoolean(op == ">"))
                {
                    if (Primitive.ConvertToBoolean(nextOp == "="))
                    {
                        text = " " + text + " >= " + rightText;
                    }
                    else
                    {
                        text = " " + text + " > " + rightText;
                    }
                }
                else
                {
                    text = " " + text + " = " + rightText;
                }
            }
        }
        Primitive output = "";
        output[1d] = text;
        Array.AddNextItem(output, position);
        return output;
    }

    /// <summary>
    /// Left-associative chain of + and - over terms. For "a - b + c" the output is "  a - b + c".
    /// </summary>
    [ReturnValueType(VariableType.Array)]
    public static Primitive ConvertAddExpr(Primitive pos)
    {
        Primitive position = pos;
        Primitive left = ConvertTerm(position);
        Primitive text = left[1d];
        position = left[2d];
        // The operator is fetched before the loop and fetched again after each right operand, so
        // the loop condition always sees the token following the last term.
        Primitive op = _p_tokens[position][3d];
        Primitive count = _p_tokens.GetCount();
        while (position <= count && (Text.AreEquals(op, "+", "True") == "True" || Text.AreEquals(op, "-", "True") == "True"))
        {
            position += 1d;
            Primitive right = ConvertTerm(position);
            Primitive rightText = right[1d];
            if (Primitive.ConvertToBoolean(op == "+"))
            {
                text = " " + text + " + " + rightText;
            }
            else
            {
                text = " " + text + " - " + rightText;
            }
            position = right[2d];
            op = _p_tokens[position][3d];
        }
        Primitive output = "";
        output[1d] = text;
        Array.AddNextItem(output, position);
        return output;
    }

    /// <summary>
    /// Binds ^ between factors. If the token after the first factor starts with _p__commentsymbol,
    /// it returns immediately and leaves the comment token unconsumed for the caller.
    /// </summary>
    [ReturnValueType(VariableType.Array)]
    public static Primitive ConvertPower(Primitive pos)
    {
        Primitive position = pos;
        Primitive left = ConvertFactor(position);
        Primitive text = left[1d];
        position = left[2d];
        Primitive op = Text.Trim(_p_tokens[position][3d]);
        Primitive count = _p_tokens.GetCount();
        if (Primitive.ConvertToBoolean(op[1d] == _p__commentsymbol))
        {
            Primitive commentOutput = "";
            commentOutput[1d] = text;
            Array.AddNextItem(commentOutput, position);
            return commentOutput;
        }
        while (position <= count && Text.AreEquals(op, "^", "True") == "True")
        {
            position += 1d;
            Primitive right = ConvertFactor(position);
            Primitive rightText = right[1d];
            // When _p_converttoensahla is set, ^ is kept as an infix operator. Otherwise calls are
            // nested left to right, so "a ^ b ^ c" becomes "Math.Power(Math.Power(a, b), c)".
            if (Primitive.ConvertToBoolean(_p_converttoensahla))
            {
                text = " " + text + " ^ " + rightText;
            }
            else
            {
                text = "Math.Power(" + text + ", " + rightText + ")";
            }
            position = right[2d];
            op = _p_tokens[position][3d];
        }
        Primitive output = "";
        output[1d] = text;
        Array.AddNextItem(output, position);
        return output;
    }
}
