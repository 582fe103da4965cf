/*
 * Converts a token stream into source text for a target language, one grammar level at a time.
 * ConvertTerm chains operands from ConvertPower with multiplicative operators, and ConvertFactor
 * renders one operand, such as a literal, keyword, variable or parenthesised expression. Both
 * return an array whose item 1 is the produced text and item 2 the next token position, so callers
 * resume from item 2. The output form depends on the shared _p_converttoensahla flag and on the
 * _p_orgtokes/_p_desttokes tables.
 */
using Microsoft.SmallVisualBasic;
using Microsoft.SmallVisualBasic.Library;
using Microsoft.SmallVisualBasic.WinForms;
public sealed partial class Global
{
	[ReturnValueType(VariableType.Array)]
	public static Primitive ConvertTerm(Primitive pos)
	{
		Primitive _l_position = pos;
		Primitive _l_result = ConvertPower(_l_position);
		Primitive _l_tmp = _l_result[1];
		_l_position = _l_result[2];
		// Each token entry holds its text at index 3.
		Primitive _l_op = Text.Trim(_p_tokens[_l_position][3]);
		Primitive _l_count = ArrayEx.GetCount(_p_tokens);
		for (;;)
		{
			// The loop continues only while the position is within the token count and the current
			// token is one of these operators.
			if (!(_l_position <= _l_count && (Text.AreEquals(_l_op, "*", "True") || Text.AreEquals(_l_op, "/", "True") || Text.AreEquals(_l_op, _p_orgtokes[_p__enintegraldivision], "True") || Text.AreEquals(_l_op, "%", "True") || Text.AreEquals(_l_op, "^", "True"))))
			{
				break;
			}
			_l_position += 1;
			Primitive _l_tmpres = ConvertPower(_l_position);
			Primitive _l_tmpval = _l_tmpres[1];
			if (_l_op == "*")
			{
				// Operands fold left to right, so a * b / c becomes " " + " a * b" + " / c".
				_l_tmp = " " + _l_tmp + " * " + _l_tmpval;
			}
			else if (_l_op == "/")
			{
				_l_tmp = " " + _l_tmp + " / " + _l_tmpval;
			}
			else if (_l_op == _p_orgtokes[_p__enintegraldivision])
			{
				if (_p_converttoensahla)
				{
					// When _p_converttoensahla is set, the integral-division operator keeps its
					// own spelling, taken from the destination table.
					_l_tmp = " " + _l_tmp + " " + _p_desttokes[_p__enintegraldivision] + " " + _l_tmpval;
				}
				else
				{
					// Otherwise it becomes truncated division, so 7 and 2 give Math.Truncate(7 /
					// 2), which is 3.
					_l_tmp = "Math.Truncate(" + _l_tmp + " / " + _l_tmpval + ")";
				}
			}
			else if (_p_converttoensahla)
			{
				_l_tmp = " " + _l_tmp + " % " + _l_tmpval;
			}
			else
			{
				_l_tmp = " " + _l_tmp + " Mod " + _l_tmpval;
			}
			// Resume after the operand that ConvertPower consumed.
			_l_position = _l_tmpres[2];
			_l_op = _p_tokens[_l_position][3];
		}
		// Item 1 is set first, so AddNextItem puts the position at item 2.
		Primitive _l_result_R = "";
		_l_result_R[1] = _l_tmp;
		Array.AddNextItem(_l_result_R, _l_position);
		return _l_result_R;
	}
	[ReturnValueType(VariableType.Array)]
	public static Primitive ConvertFactor(Primitive pos)
	{
		Primitive _l_position = pos;
		Primitive _l_token = Text.Trim(_p_tokens[_l_position][3]);
		Primitive _l_count = ArrayEx.GetCount(_p_tokens);
		if (Text.AreEquals(_l_token, _p_orgtokes[_p__entrue], "False"))
		{
			Primitive _l_result_R1 = "";
			_l_result_R1[1] = _p_desttokes[_p__entrue];
			Array.AddNextItem(_l_result_R1, _l_position + 1);
			return _l_result_R1;
		}
		if (Text.AreEquals(_l_token, _p_orgtokes[_p__enfalse], "False"))
		{
			Primitive _l_result_R2 = "";
			_l_result_R2[1] = _p_desttokes[_p__enfalse];
			Array.AddNextItem(_l_result_R2, _l_position + 1);
			return _l_result_R2;
		}
		// The inner expression is converted recursively and wrapped in parentheses. A closing ")"
		// is consumed only when it is present.
		if (Text.AreEquals(_l_token, "(", "True"))
		{
			_l_position += 1;
			Primitive _l_result = ConvertExpression(_l_position);
			_l_token = "(" + _l_result[1] + ")";
			_l_position = _l_result[2];
			if (_l_position <= _l_count && Text.AreEquals(_p_tokens[_l_position][3], ")", "True"))
			{
				_l_position += 1;
			}
			Primitive _l_result_R3 = "";
			_l_result_R3[1] = _l_token;
			Array.AddNextItem(_l_result_R3, _l_position);
			return _l_result_R3;
		}
		if (Text.AreEquals(_l_token, _p_orgtokes[_p__enrandom], "False"))
		{
			if (_p_converttoensahla)
			{
				Primitive _l_result_R4 = "";
				_l_result_R4[1] = _p_desttokes[_p__enrandom];
				Array.AddNextItem(_l_result_R4, _l_position + 1);
				return _l_result_R4;
			}
			Primitive _l_result_R5 = "";
			// Outside _p_converttoensahla, this keyword becomes a random-number call with a
			// maximum of 100.
			_l_result_R5[1] = "Math.GetRandomNumber(100)";
			Array.AddNextItem(_l_result_R5, _l_position + 1);
			return _l_result_R5;
		}
		if (Text.AreEquals(_l_token, _p_orgtokes[_p__enread], "False"))
		{
			// The read keyword must be followed by a text or number keyword, and both tokens are
			// consumed.
			_l_position += 1;
			if (_l_position <= _l_count)
			{
				Primitive _l_xtoken = _p_tokens[_l_position][3];
				if (Text.AreEquals(_l_xtoken, _p_orgtokes[_p__entext], "False"))
				{
					if (_p_converttoensahla)
					{
						Primitive _l_result_R6 = "";
						_l_result_R6[1] = _p_desttokes[_p__enread] + " " + _p_desttokes[_p__entext];
						Array.AddNextItem(_l_result_R6, _l_position + 1);
						return _l_result_R6;
					}
					Primitive _l_result_R7 = "";
					_l_result_R7[1] = "TW.ReadText()";
					Array.AddNextItem(_l_result_R7, _l_position + 1);
					return _l_result_R7;
				}
				if (Text.AreEquals(_l_xtoken, _p_orgtokes[_p__ennumber], "False"))
				{
					if (_p_converttoensahla)
					{
						Primitive _l_result_R8 = "";
						_l_result_R8[1] = _p_desttokes[_p__enread] + " " + _p_desttokes[_p__ennumber];
						Array.AddNextItem(_l_result_R8, _l_position + 1);
						return _l_result_R8;
					}
					Primitive _l_result_R9 = "";
					_l_result_R9[1] = "TW.ReadNumber()";
					Array.AddNextItem(_l_result_R9, _l_position + 1);
					return _l_result_R9;
				}
			}
			{
				// With no valid follower, 0 is returned and the token after the read keyword is
				// left unconsumed.
				Primitive _l_result_R10 = "";
				_l_result_R10[1] = 0;
				Array.AddNextItem(_l_result_R10, _l_position);
				return _l_result_R10;
			}
		}
		// Numbers and double-quoted strings pass through unchanged.
		if (Text.IsNumeric(_l_token) || Text.StartsWith(_l_token, "\"") && Text.EndsWith(_l_token, "\""))
		{
			Primitive _l_result_R11 = "";
			_l_result_R11[1] = _l_token;
			Array.AddNextItem(_l_result_R11, _l_position + 1);
			return _l_result_R11;
		}
		// Names with a non-empty mapping in _p_vars are replaced by that mapping. All other tokens
		// are emitted as they are.
		if (_p_vars[_l_token] != "")
		{
			Primitive _l_result_R12 = "";
			_l_result_R12[1] = _p_vars[_l_token];
			Array.AddNextItem(_l_result_R12, _l_position + 1);
			return _l_result_R12;
		}
		Primitive _l_result_R13 = "";
		_l_result_R13[1] = _l_token;
		Array.AddNextItem(_l_result_R13, _l_position + 1);
		return _l_result_R13;
	}
	[ReturnValueType(VariableType.String)]
	public static Primitive ConvertVarName(Primitive varName)
	{
		return varName;
	}
	static Global()
	{
		// Initialize runs before any static member of Global is used.
		Initialize();
	}
	public Global() {}
}
