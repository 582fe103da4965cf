/*
 * Interprets For/Next and While/Wend loops in a line-by-line interpreter. Each handler reads the
 * current line's tokens from _p_tokens and can move execution by rewriting _p_lineindex. A For or
 * While header finds its matching closing line, checks its bounds or condition, and either jumps
 * to that closing line or pushes a loop record onto _p_forstack or _p_whilestack. The matching
 * Next or Wend handler peeks at the top record and jumps back to the header line or pops the
 * record, so a header must run before its closer. IsValidVarName and IsUsableVarName check
 * identifier characters.
 */
using Microsoft.SmallVisualBasic;
using Microsoft.SmallVisualBasic.Library;
using System;
using Text = Microsoft.SmallVisualBasic.Library.Text;
using Array = Microsoft.SmallVisualBasic.Library.Array;
using Microsoft.SmallVisualBasic.WinForms;

public sealed partial class Global {
		public static void ProcessForLoopHeader() {
			Primitive _v_tokenCount = ArrayEx.GetCount(_p_tokens);
			// Six tokens is the shortest full header: For, name, =, start, To, end.
			if ((_v_tokenCount < 6)) {
				ReportError(_p__fornotcomplete, _p_lineindex, 1);
				return;
			}
			Primitive _v_varName = ((_p_tokens[2])[3]);
			if ((IsValidVarName(_v_varName, _p_lineindex, 2) == "False")) {
				return;
			}
			if ((Text.AreEquals(((_p_tokens[3])[3]), "=", "True") == "False")) {
				ReportError(("= " + _p__isexpected), _p_lineindex, 3);
				return;
			}
			// EvaluateExpression returns the value in slot 1 and the index of the first unused
			// token in slot 2.
			Primitive _v_evaluatedExpression = EvaluateExpression(4);
			Primitive _v_startValue = _v_evaluatedExpression[1];
			Primitive _v_tokenIndex = _v_evaluatedExpression[2];
			Primitive _v_currentToken = ((_p_tokens[_v_tokenIndex])[3]);
			if ((Text.AreEquals(_v_currentToken, _p__to, "False") == "False")) {
				ReportError((("'" + _p__to) + "' " + _p__isexpected), _p_lineindex, _v_tokenIndex);
				return;
			}
			_v_evaluatedExpression = EvaluateExpression(_v_tokenIndex + 1);
			Primitive _v_endValue = _v_evaluatedExpression[1];
			Primitive _v_stepValue;
			// With no Step, the direction comes from the bounds. Equal bounds give -1, and the
			// loop still runs once.
			if ((_v_startValue < _v_endValue)) {
				_v_stepValue = 1;
			} else {
				_v_stepValue = -1;
			}
			_v_tokenIndex = _v_evaluatedExpression[2];
			// An index past the token count means the expression consumed the whole line. Anything
			// left over must be Step followed by an expression that ends the line.
			if ((_v_tokenIndex <= _v_tokenCount)) {
				_v_currentToken = ((_p_tokens[_v_tokenIndex])[3]);
				if ((Text.AreEquals(_v_currentToken, _p__step, "False") == "False")) {
					ReportError((("'" + _p__step) + "' " + _p__isexpected), _p_lineindex, _v_tokenIndex);
					return;
				}
				if ((_v_tokenIndex == _v_tokenCount)) {
					ReportError(_p__nostepvalue, _p_lineindex, _v_tokenIndex);
					return;
				}
				_v_evaluatedExpression = EvaluateExpression(_v_tokenIndex + 1);
				_v_tokenIndex = _v_evaluatedExpression[2];
				if ((_v_tokenIndex <= _v_tokenCount)) {
					ReportError((("'" + (_p_tokens[_v_tokenIndex])[3]) + "' " + _p__unexpected), _p_lineindex, _v_tokenIndex);
					return;
				}
				_v_stepValue = _v_evaluatedExpression[1];
			}
			Primitive _v_endIndex;
			_v_endIndex = FindClosingToken(_p__for, _p__next, _p_lineindex + 1);
			if ((_v_endIndex == 0)) {
				ReportError(("'" + _p__next + " " + _v_varName + "' " + _p__notfound), _p_lineindex, 1);
				return;
			}
			// The counter is assigned before the range check, so a skipped loop still leaves it
			// holding the start value.
			_p_vars = Primitive.SetArrayValue(_v_startValue, _p_vars, _v_varName);
			// A step of zero takes the else branch and runs only when start >= end.
			if ((_v_stepValue > 0)) {
				if ((_v_startValue > _v_endValue)) {
					_p_lineindex = _v_endIndex;
					return;
				}
			} else {
				if ((_v_startValue < _v_endValue)) {
					_p_lineindex = _v_endIndex;
					return;
				}
			}
			// Record layout is 1 counter name, 2 end value, 3 step, 4 header line, 5 matching Next
			// line. ProcessForLoopNext reads slots 1 to 4.
			Primitive _v_forLoopInfo = "";
			_v_forLoopInfo = Primitive.SetArrayValue(_v_varName, _v_forLoopInfo, 1);
			Array.AddNextItem(_v_forLoopInfo, _v_endValue);
			Array.AddNextItem(_v_forLoopInfo, _v_stepValue);
			Array.AddNextItem(_v_forLoopInfo, _p_lineindex);
			Array.AddNextItem(_v_forLoopInfo, _v_endIndex);
			Stack.PushValue(_p_forstack, _v_forLoopInfo);
		}
		[ReturnValueType(VariableType.Array)]
		public static Primitive IsValidVarName(Primitive name, Primitive line, Primitive tokenIndex) {
			Primitive _v_varNameString = name;
			Primitive _v_line = line;
			Primitive _v_tokenIndex = tokenIndex;
			if (Text.IsNumeric(_v_varNameString[1])) {
				ReportError(("'" + _v_varNameString + "' " + _p__startswithdigit), _v_line, _v_tokenIndex);
				return "False";
			} else {
				if (Text.AreEquals(_v_varNameString, "_", "True")) {
					ReportError(_p__singleunderscore, _v_line, _v_tokenIndex);
					return "False";
				} else {
					Primitive _v_chars = _v_varNameString;
					Primitive _v_indices = Array.GetAllIndices(_v_chars);
					Primitive _v_charCount = Array.GetItemCount(_v_indices);
					Primitive _v_position = 1;
					while (true) {
						if (!((_v_position <= _v_charCount))) {
							break;
						}

						Primitive _v_i = (_v_chars[(_v_indices[_v_position])]);
						_v_position += 1;
						if ((((_v_i == "_" || Chars.IsDigit(_v_i) || Chars.IsLetter(_v_i)) == "False"))) {
							ReportError(("'" + _v_varNameString + "' " + _p__invalidsymbol + " '" + _v_i + "'"), _v_line, _v_tokenIndex);
							return "False";
						}
					}
					return "True";
				}
			}
		}
		[ReturnValueType(VariableType.Array)]
		public static Primitive IsUsableVarName(Primitive name) {
			Primitive _v_name = name;
			if (((Text.IsNumeric(_v_name[1]) || (GetBasicWordIndex(_v_name) > 0)))) {
				return "False";
			} else {
				Primitive _v_chars = _v_name;
				Primitive _v_indices = Array.GetAllIndices(_v_chars);
				Primitive _v_charCount = Array.GetItemCount(_v_indices);
				Primitive _v_position = 1;
				while (true) {
					if (!((_v_position <= _v_charCount))) {
						break;
					}
					Primitive _v_i = (_v_chars[(_v_indices[_v_position])]);
					_v_position += 1;
					if ((((_v_i == "_" || Chars.IsDigit(_v_i) || Chars.IsLetter(_v_i)) == "False"))) {
						return "False";
					}
				}
				return "True";
			}
		}
		public static void ProcessForLoopNext() {
			Primitive _v_counterName = ((_p_tokens[2])[3]);
			// Next is only valid after a For header has pushed a record.
			if ((Stack.GetCount(_p_forstack) == 0)) {
				ReportError(_p__nofor, _p_lineindex, 1);
				return;
			}
			Primitive _v_forLoopInfo = Stack.PeekValue(_p_forstack);
			// The name after Next must match the counter of the innermost open loop.
			if ((Text.AreEquals((_v_forLoopInfo[1]), _v_counterName, "False") == "False")) {
				ReportError(("'" + _v_counterName + "' " + _p__wrongcountername + " '" + (_v_forLoopInfo[1]) + "'"), _p_lineindex, 2);
				return;
			}
			Primitive _v_endValue = (_v_forLoopInfo[2]);
			Primitive _v_stepValue = (_v_forLoopInfo[3]);
			// Example for For i = 1 To 3: the counter becomes 2, then 3, and each time jumps back
			// to the header line. On the third pass it becomes 4, fails 4 <= 3, and the record is
			// popped, leaving i at 4.
			Primitive _v_counterValue = ((_p_vars[_v_counterName]) + _v_stepValue);
			_p_vars = Primitive.SetArrayValue(_v_counterValue, _p_vars, _v_counterName);
			// A zero step matches neither branch, so the loop ends at its first Next.
			if (((((_v_stepValue > 0) && (_v_counterValue <= _v_endValue)) || ((_v_stepValue < 0) && (_v_counterValue >= _v_endValue))))) {
				_p_lineindex = (_v_forLoopInfo[4]);
			} else {
				Stack.PopValue(_p_forstack);
			}
		}
		public static void ProcessWhileLoopHeader() {
			Primitive _v_evaluatedExpression = EvaluateExpression(2);
			Primitive _v_tokenIndex = _v_evaluatedExpression[2];
			// The condition must use every remaining token on the line.
			if ((_v_tokenIndex <= ArrayEx.GetCount(_p_tokens))) {
				ReportError(("'" + (_p_tokens[_v_tokenIndex])[3] + "' " + _p__unexpected), _p_lineindex, _v_tokenIndex);
				return;
			}
			Primitive _v_endIndex = FindClosingToken(_p__while, _p__wend, _p_lineindex + 1);
			if ((_v_endIndex == 0)) {
				ReportError(("'" + _p__wend + "' " + _p__notfound), _p_lineindex, 1);
				return;
			}
			Primitive _v_condition = _v_evaluatedExpression[1];
			// A true condition pushes a record holding the header line in slot 1 and the Wend line
			// in slot 2.
			if (_v_condition) {
				Primitive _v_whileLoopInfo = "";
				_v_whileLoopInfo = Primitive.SetArrayValue(_p_lineindex, _v_whileLoopInfo, 1);
				Array.AddNextItem(_v_whileLoopInfo, _v_endIndex);
				Stack.PushValue(_p_whilestack, _v_whileLoopInfo);
			} else {
				// A false condition jumps straight to the matching Wend line without pushing a
				// record.
				Primitive _v_previousLine = _p_lineindex;
				_p_lineindex = FindClosingToken(_p__while, _p__wend, _p_lineindex + 1);
				if ((_p_lineindex == 0)) {
					ReportError(("'" + _p__wend + "' " + _p__notfound), _v_previousLine, 1);
				}
			}
		}
		public static void ProcessWhileLoopEnd() {
			if ((Stack.GetCount(_p_whilestack) == 0)) {
				ReportError(_p__nowhile, _p_lineindex, 1);
				return;
			}
			Primitive _v_whileLoopInfo = Stack.PeekValue(_p_whilestack);
			Primitive _v_loopStartLine = _v_whileLoopInfo[1];
			// Re-tokenizes the header statement before evaluating from token 2. This makes the
			// condition read the header's tokens, not the Wend line's, with the variables' current
			// values.
			Tokenize((_p_statements[_v_loopStartLine]), _v_loopStartLine, _p__commentsymbol, "True");
			Primitive _v_evaluatedExpression = EvaluateExpression(2);
			// A true condition returns to the header line and keeps the record. A false condition
			// pops the record so execution continues past Wend.
			if ((_v_evaluatedExpression[1])) {
				_p_lineindex = _v_loopStartLine;
			} else {
				Stack.PopValue(_p_whilestack);
			}
		}
	}
