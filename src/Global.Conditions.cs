/*
 * Runs If / ElseIf / Else / EndIf blocks of a program held as statement lines in _p_statements,
 * and evaluates their Or/And conditions over the current line's token list. ProcessIfBlock first
 * uses FindClosingToken to confirm that a matching EndIf exists. It then evaluates the condition
 * with EvaluateExpression, and either runs the following lines through Tokenize and ExecuteLine or
 * uses FindNextIfBranch to hop to the next ElseIf, Else or EndIf at the same nesting level. The
 * shared state is _p_lineindex, the current statement number, and _p_tokens, which Tokenize
 * overwrites for every line it reads, so a token lookup only holds until the next Tokenize call.
 * The expression parsers each return a two-item array: the value first and the token position
 * where parsing stopped second.
 */
using Microsoft.SmallVisualBasic;
using Microsoft.SmallVisualBasic.Library;
using Microsoft.SmallVisualBasic.WinForms;

public sealed partial class Global
{
    /// <summary>
    /// Expects _p_lineindex on the If line and _p_tokens holding that line's tokens, with the
    /// keyword as token 1. On return, _p_lineindex sits on the EndIf line, on endIfLine, or
    /// wherever ExecuteLine moved it past the block.
    /// </summary>
    public static void ProcessIfBlock()
    {
        var tokenCount = ArrayEx.GetCount(Global._p_tokens);
        // The search starts on the line after the If, so the If itself is not counted as a nested
        // opener. A result of 0 means no matching EndIf exists before the last statement.
        var endIfLine = FindClosingToken(Global._p__if, Global._p__endif, Global._p_lineindex + (Primitive)1);
        if (Primitive.ConvertToBoolean(endIfLine == (Primitive)0))
        {
            // The message is the quoted EndIf keyword followed by _p__notfound, reported at column
            // 1 of the If line. No line of the block runs in this case.
            ReportError(Primitive.op_Concatenate(Primitive.op_Concatenate(Primitive.op_Concatenate((Primitive)"'", Global._p__endif), (Primitive)"' "), Global._p__notfound), Global._p_lineindex, 1);
        }
        else
        {
            // Parsing starts at token 2 to skip the If keyword. Item 1 of the result is the
            // condition value and item 2 the position of the first token not consumed.
            var result = EvaluateExpression((Primitive)2);
            var errorPos = Primitive.GetArrayValue(result, (Primitive)2);
            // A stop position not past the token count means tokens were left over after the
            // condition. The first leftover token is reported as unexpected.
            if (Primitive.ConvertToBoolean(errorPos <= ArrayEx.GetCount(Global._p_tokens)))
            {
                // The message quotes the text field (item 3) of the leftover token, and the error
                // is placed at that token's position on the line.
                ReportError(Primitive.op_Concatenate(Primitive.op_Concatenate(Primitive.op_Concatenate((Primitive)"'", Primitive.GetArrayValue(Primitive.GetArrayValue(Global._p_tokens, errorPos), (Primitive)3)), (Primitive)"' "), Global._p__unexpected), Global._p_lineindex, errorPos);
            }
            else if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(result, (Primitive)1)))
            {
                // The condition is true, so the lines after the If run one at a time. Each line is
                // retokenized first because ExecuteLine works on whatever _p_tokens holds.
                Global._p_lineindex += (Primitive)1;

                while (Primitive.ConvertToBoolean(Global._p_lineindex <= ArrayEx.GetCount(Global._p_statements)))
                {
                    Tokenize(
                        Primitive.GetArrayValue(Global._p_statements, Global._p_lineindex),
                        Global._p_lineindex,
                        Global._p__commentsymbol,
                        "True"
                    );
                    tokenCount = ArrayEx.GetCount(Global._p_tokens);

                    // Lines with no tokens are stepped over without being executed.
                    if (Primitive.ConvertToBoolean(tokenCount > (Primitive)0))
                    {
                        var keyword = Primitive.GetArrayValue(Primitive.GetArrayValue(Global._p_tokens, (Primitive)1), (Primitive)3);

                        // Reaching EndIf ends the block and leaves _p_lineindex on the EndIf line.
                        if (Primitive.ConvertToBoolean(keyword == Global._p__endif))
                        {
                            return;
                        }

                        // An ElseIf or Else marks the end of the taken branch. The loop breaks,
                        // and the jump to endIfLine below skips every remaining branch.
                        if (Primitive.ConvertToBoolean(Primitive.op_Or(keyword == Global._p__elseif, keyword == Global._p__else)))
                        {
                            break;
                        }

                        ExecuteLine();

                        // ExecuteLine can move _p_lineindex itself. Once it lies beyond the EndIf,
                        // control has already left the block, so it must not be pulled back to
                        // endIfLine.
                        if (Primitive.ConvertToBoolean(Global._p_lineindex > endIfLine))
                        {
                            return;
                        }
                    }

                    Global._p_lineindex += (Primitive)1;
                }

                // Reached after a break at ElseIf/Else or after running out of statements. Either
                // way the rest of the block is skipped.
                Global._p_lineindex = endIfLine;
            }
            else
            {
                // The condition is false, so the code walks from one branch header to the next
                // until an ElseIf condition holds or an Else or EndIf is reached.
                Primitive branchKeyword;
                while (true)
                {
                    // FindNextIfBranch skips ElseIf and Else lines inside nested If blocks, so
                    // only this block's own headers are visited. The EndIf already found also
                    // bounds the search.
                    Global._p_lineindex = FindNextIfBranch(Global._p_lineindex + (Primitive)1);
                    Tokenize(Primitive.GetArrayValue(Global._p_statements, Global._p_lineindex), Global._p_lineindex, Global._p__commentsymbol, "True");
                    branchKeyword = Primitive.GetArrayValue(Primitive.GetArrayValue(Global._p_tokens, (Primitive)1), (Primitive)3);

                    // Any header other than ElseIf, meaning Else or EndIf, ends the scan. The
                    // keyword is examined again after the loop.
                    if (Primitive.ConvertToBoolean(Text.AreEquals(branchKeyword, Global._p__elseif, "False") == (Primitive)"False"))
                    {
                        break;
                    }

                    // The ElseIf condition is parsed from token 2 of its own line. Leftover tokens
                    // cause the same unexpected-token error as for the If line.
                    result = EvaluateExpression((Primitive)2);
                    errorPos = Primitive.GetArrayValue(result, (Primitive)2);

                    if (Primitive.ConvertToBoolean(errorPos <= ArrayEx.GetCount(Global._p_tokens)))
                    {
                        ReportError(Primitive.op_Concatenate(Primitive.op_Concatenate(Primitive.op_Concatenate((Primitive)"'", Primitive.GetArrayValue(Primitive.GetArrayValue(Global._p_tokens, errorPos), (Primitive)3)), (Primitive)"' "), Global._p__unexpected), Global._p_lineindex, errorPos);
                        return;
                    }

                    if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(result, (Primitive)1)))
                    {
                        // The first ElseIf whose condition is true runs its lines with the same
                        // rules as the If branch: stop at EndIf, stop before the next ElseIf or
                        // Else, and leave if ExecuteLine jumps past the EndIf.
                        Global._p_lineindex += (Primitive)1;

                        while (Primitive.ConvertToBoolean(Global._p_lineindex <= ArrayEx.GetCount(Global._p_statements)))
                        {
                            Tokenize(
                                Primitive.GetArrayValue(Global._p_statements, Global._p_lineindex),
                                Global._p_lineindex,
                                Global._p__commentsymbol,
                                "True"
                            );
                            tokenCount = ArrayEx.GetCount(Global._p_tokens);

                            if (Primitive.ConvertToBoolean(tokenCount > (Primitive)0))
                            {
                                var keyword = Primitive.GetArrayValue(Primitive.GetArrayValue(Global._p_tokens, (Primitive)1), (Primitive)3);

                                if (Primitive.ConvertToBoolean(Text.AreEquals(keyword, Global._p__endif, "False")))
                                {
                                    return;
                                }

                                if (Primitive.ConvertToBoolean(Primitive.op_Or(
                                    Text.AreEquals(keyword, Global._p__elseif, "False"),
                                    Text.AreEquals(keyword, Global._p__else, "False"))))
                                {
                                    break;
                                }

                                ExecuteLine();

                                if (Primitive.ConvertToBoolean(Global._p_lineindex > endIfLine))
                                {
                                    return;
                                }
                            }

                            Global._p_lineindex += (Primitive)1;
                        }

                        // Returning here means later ElseIf conditions are never evaluated, so at
                        // most one branch of the block runs.
                        Global._p_lineindex = endIfLine;
                        return;
                    }
                }

                // Else runs only when no condition was true. If the header found was EndIf
                // instead, nothing runs and _p_lineindex stays on the EndIf line set by
                // FindNextIfBranch.
                if (Primitive.ConvertToBoolean(Text.AreEquals(branchKeyword, Global._p__else, "False")))
                {
                    Global._p_lineindex += (Primitive)1;

                    while (Primitive.ConvertToBoolean(Global._p_lineindex <= ArrayEx.GetCount(Global._p_statements)))
                    {
                        Tokenize(
                            Primitive.GetArrayValue(Global._p_statements, Global._p_lineindex),
                            Global._p_lineindex,
                            Global._p__commentsymbol,
                            "True"
                        );
                        tokenCount = ArrayEx.GetCount(Global._p_tokens);

                        if (Primitive.ConvertToBoolean(tokenCount > (Primitive)0))
                        {
                            // Inside an Else branch only EndIf stops the loop; the line's first
                            // token is compared with the EndIf keyword.
                            if (Primitive.ConvertToBoolean(Text.AreEquals(
                                Primitive.GetArrayValue(Primitive.GetArrayValue(Global._p_tokens, (Primitive)1), (Primitive)3),
                                Global._p__endif,
                                "False")))
                            {
                                return;
                            }

                            ExecuteLine();

                            if (Primitive.ConvertToBoolean(Global._p_lineindex > endIfLine))
                            {
                                return;
                            }
                        }

                        Global._p_lineindex += (Primitive)1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the line number of the closeToken that matches an opener just before startLine, or 0
    /// when there is none. Same-kind openers raise the depth and same-kind closers lower it. Nested
    /// If, While and For blocks are jumped over whole through recursive calls. A stray EndIf, Wend
    /// or Next at this level makes the search fail.
    /// </summary>
    [ReturnValueType(VariableType.Double)]
    public static Primitive FindClosingToken(Primitive openToken, Primitive closeToken, Primitive startLine)
    {
        var depth = (Primitive)0;
        // The line count and starting line are converted to numbers so that the loop compares
        // numerically.
        var lineCount = Text.ToNumber(
            ArrayEx.GetCount(Global._p_statements)
        );

        var step =
            (Primitive)1;

        var lineNumber = Text.ToNumber(startLine);

        while (Primitive.ConvertToBoolean(lineNumber <= lineCount))
        {
            var line = Text.Trim(
                Primitive.GetArrayValue(Global._p_statements, lineNumber)
            );

            // The opener test comes first, so when openToken is the If keyword a nested If is
            // depth-counted here rather than handled by the recursive branch below.
            if (Primitive.ConvertToBoolean(Global.StartsWithToken(line, openToken)))
            {
                depth += (Primitive)1;
            }
            else
            {
                if (Primitive.ConvertToBoolean(Global.StartsWithToken(line, closeToken)))
                {
                    // A closer at depth 0 belongs to the block being searched. Example: with lines
                    // "For", "Next", "Next" starting after an outer For, the first For raises the
                    // depth to 1, the first Next lowers it to 0, and the second Next is returned.
                    if (Primitive.ConvertToBoolean(depth == (Primitive)0))
                    {
                        return lineNumber;
                    }

                    depth -= (Primitive)1;
                }
                else
                {
                    if (Primitive.ConvertToBoolean(Global.StartsWithToken(line, Global._p__if)))
                    {
                        // The search resumes from the nested block's EndIf line, and the step at
                        // the bottom of the loop moves just past it.
                        lineNumber = Global.FindClosingToken(
                            Global._p__if,
                            Global._p__endif,
                            lineNumber + (Primitive)1
                        );

                        if (Primitive.ConvertToBoolean(lineNumber == (Primitive)0))
                        {
                            return (Primitive)0;
                        }
                    }
                    else
                    {
                        if (Primitive.ConvertToBoolean(Global.StartsWithToken(line, Global._p__while)))
                        {
                            lineNumber = Global.FindClosingToken(
                                Global._p__while,
                                Global._p__wend,
                                lineNumber + (Primitive)1
                            );

                            if (Primitive.ConvertToBoolean(lineNumber == (Primitive)0))
                            {
                                return (Primitive)0;
                            }
                        }
                        else
                        {
                            if (Primitive.ConvertToBoolean(Global.StartsWithToken(line, Global._p__for)))
                            {
                                lineNumber = Global.FindClosingToken(
                                    Global._p__for,
                                    Global._p__next,
                                    lineNumber + (Primitive)1
                                );

                                if (Primitive.ConvertToBoolean(lineNumber == (Primitive)0))
                                {
                                    return (Primitive)0;
                                }
                            }
                            else
                                if (Primitive.ConvertToBoolean(
                                    Primitive.op_Or(
                                    Primitive.op_Or(
                                    Global.StartsWithToken(
                                        line,
                                        Global._p__endif
                                    ),
                                    Global.StartsWithToken(
                                        line,
                                        Global._p__wend
                                    )),
                                    Global.StartsWithToken(
                                        line,
                                        Global._p__next
                                    ))))
                            {
                                // A closer of another kind at this level means the blocks are
                                // mismatched. For example, a Wend found while looking for an EndIf
                                // returns 0.
                                return (Primitive)0;
                            }
                        }
                    }
                }
            }

            lineNumber += step;
        }

        return (Primitive)0;
    }

    /// <summary>
    /// Returns the line number of the next ElseIf, Else or EndIf belonging to the same If level as
    /// startLine, or 0 if none is found. Only If and EndIf change the depth; ElseIf and Else lines
    /// inside nested If blocks are ignored.
    /// </summary>
    [ReturnValueType(VariableType.Double)]
    public static Primitive FindNextIfBranch(Primitive startLine)
    {
        var depth = (Primitive)0;
        var lineCount = Text.ToNumber(
            ArrayEx.GetCount(Global._p_statements)
        );

        var step =
            (Primitive)1;

        var lineNumber = Text.ToNumber(startLine);

        while (Primitive.ConvertToBoolean(lineNumber <= lineCount))
        {
            var line = Text.Trim(
                Primitive.GetArrayValue(Global._p_statements, lineNumber)
            );

            if (Primitive.ConvertToBoolean(Global.StartsWithToken(line, Global._p__if)))
            {
                depth += (Primitive)1;
            }
            else
            {
                // EndIf is tested before ElseIf and Else, so at depth 0 the block's own EndIf is
                // returned as a branch header as well.
                if (Primitive.ConvertToBoolean(Global.StartsWithToken(line, Global._p__endif)))
                {
                    if (Primitive.ConvertToBoolean(depth == (Primitive)0))
                    {
                        return lineNumber;
                    }

                    depth -= (Primitive)1;
                }
                else
                {
                    if (Primitive.ConvertToBoolean(depth == (Primitive)0))
                    {
                        if (Primitive.ConvertToBoolean(Primitive.op_Or(
                            Global.StartsWithToken(line, Global._p__elseif),
                            Global.StartsWithToken(line, Global._p__else))))
                        {
                            return lineNumber;
                        }
                    }
                }
            }

            lineNumber += step;
        }

        return (Primitive)0;
    }

    /// <summary>
    /// Case-insensitive test that a trimmed statement begins with a whole keyword, not merely a
    /// prefix of a longer name. The result is the text "True" or "False".
    /// </summary>
    [ReturnValueType(VariableType.Boolean)]
    public static Primitive StartsWithToken(Primitive statement, Primitive token)
    {
        var lowerStatement = Text.ToLower(statement);
        var lowerToken = Text.ToLower(token);

        if (Primitive.ConvertToBoolean(Text.StartsWith(lowerStatement, lowerToken) == (Primitive)"False"))
        {
            return "False";
        }

        // A statement made only of the keyword, such as a bare EndIf, counts as a match.
        if (Primitive.ConvertToBoolean(lowerStatement == lowerToken))
        {
            return "True";
        }

        // Reads the character just after the token from the statement as given, not the lowered
        // copy.
        var nextChar = Primitive.GetArrayValue(
            statement,
            Text.GetLength(token) + (Primitive)1
        );

        // The match holds only if that character cannot continue a name. Example: token "If" with
        // "If x" gives a space and returns True, while "Iffy" gives the letter "f" and returns
        // False; an underscore or digit also gives False.
        return Primitive.op_Or(
            Primitive.op_Or(nextChar == (Primitive)"_", Chars.IsDigit(nextChar)),
            Chars.IsLetter(nextChar)) == (Primitive)"False";
    }

    /// <summary>
    /// Wraps ParseExpression so that a comment after the condition does not count as leftover
    /// tokens.
    /// </summary>
    [ReturnValueType(VariableType.Array)]
    public static Primitive EvaluateExpression(Primitive start)
    {
        var parsed = Global.ParseExpression(start);
        var endPos = Primitive.GetArrayValue(parsed, (Primitive)2);
        // The token text at the stop position is trimmed, and its first character is compared with
        // the comment symbol.
        var nextToken = Text.Trim(Primitive.GetArrayValue(Primitive.GetArrayValue(Global._p_tokens, endPos), (Primitive)3));

        if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(nextToken, (Primitive)1) == Global._p__commentsymbol))
        {
            Primitive adjusted = "";
            // The result is rebuilt with the same value and a stop position one past the comment
            // token. A comment that is the line's last token therefore passes the caller's check
            // that the stop position lies beyond the token count.
            adjusted = Primitive.SetArrayValue(Primitive.GetArrayValue(parsed, (Primitive)1), adjusted, 1);
            Array.AddNextItem(adjusted, endPos + (Primitive)1);
            return adjusted;
        }
        else
        {
            return parsed;
        }
    }

    [ReturnValueType(VariableType.Array)]
    public static Primitive ParseExpression(Primitive pos)
    {
        // Or is the lowest-precedence level, so parsing the full expression starts there.
        return Global.ParseOr(pos);
    }

    /// <summary>
    /// Parses And-terms joined by Or. Because ParseAnd sits beneath this level, "a Or b And c"
    /// groups as a Or (b And c).
    /// </summary>
    [ReturnValueType(VariableType.Array)]
    public static Primitive ParseOr(Primitive pos)
    {
        var position = pos;
        var left = Global.ParseAnd(position);
        var value = Primitive.GetArrayValue(left, (Primitive)1);
        position = Primitive.GetArrayValue(left, (Primitive)2);
        var tokenCount = ArrayEx.GetCount(Global._p_tokens);
        Primitive right;

        // The position check comes first so that reading stops once every token on the line has
        // been consumed.
        while (Primitive.ConvertToBoolean(Primitive.op_And(
                   position <= tokenCount,
                   Text.AreEquals(
                       Primitive.GetArrayValue(Primitive.GetArrayValue(Global._p_tokens, position), (Primitive)3),
                       Global._p__or,
                       "False"))))
        {
            position += (Primitive)1;
            // The right side is always parsed, even when the left is already true, because parsing
            // is what advances the position past it.
            right = Global.ParseAnd(position);
            value = Primitive.op_Or(value, Primitive.GetArrayValue(right, (Primitive)1));
            position = Primitive.GetArrayValue(right, (Primitive)2);
        }

        // The result array is built as [value, stop position], the shape every caller reads
        // through items 1 and 2.
        Primitive resultArray = "";
        resultArray = Primitive.SetArrayValue(value, resultArray, 1);
        Array.AddNextItem(resultArray, position);
        return resultArray;
    }

    /// <summary>
    /// Parses comparisons joined by And, one level of precedence above Or, returning the same
    /// [value, stop position] array.
    /// </summary>
    [ReturnValueType(VariableType.Array)]
    public static Primitive ParseAnd(Primitive pos)
    {
        var position = pos;
        var left = Global.ParseComparison(position);
        var value = Primitive.GetArrayValue(left, (Primitive)1);
        position = Primitive.GetArrayValue(left, (Primitive)2);
        var tokenCount = ArrayEx.GetCount(Global._p_tokens);
        Primitive right;

        while (Primitive.ConvertToBoolean(Primitive.op_And(
                   position <= tokenCount,
                   Text.AreEquals(
                       Primitive.GetArrayValue(Primitive.GetArrayValue(Global._p_tokens, position), (Primitive)3),
                       Global._p__and,
                       "False"))))
        {
            position += (Primitive)1;
            // Each operand after an And is parsed as a full comparison. Its value is combined with
            // And and its stop position carried forward to the next loop test.
            right = Global.ParseComparison(position);
            value = Primitive.op_And(value, Primitive.GetArrayValue(right, (Primitive)1));
            position = Primitive.GetArrayValue(right, (Primitive)2);
        }

        Primitive resultArray = "";
        resultArray = Primitive.SetArrayValue(value, resultArray, 1);
        Array.AddNextItem(resultArray, position);
        return resultArray;
    }
}
