/*
 * Runs the program typed into the editor text box line by line and reports how it ends. Run resets
 * the interpreter state and splits the source into lines. For each line it calls Tokenize to fill
 * the shared Tokens array, then calls ExecuteLine, and it finishes through Terminate. Tokenize
 * breaks one line into tokens, each an array of line number, start column and text, splitting on
 * spaces, quotes, the comment symbol and the characters held in the operators array. The public
 * properties give access to the static fields these routines share, and StartColoringTimer
 * attaches ManageCodeColoring to the timer.
 */
using System;
using Microsoft.SmallVisualBasic.Library;
using Microsoft.SmallVisualBasic.WinForms;
using static Microsoft.SmallVisualBasic.WinForms.WinFormsHelper;
using Array = Microsoft.SmallVisualBasic.Library.Array;
using Stack = Microsoft.SmallVisualBasic.Library.Stack;

public sealed partial class Global {
	/// <summary>
	/// Each property below only reads or writes its static backing field, so assigning through it
	/// replaces the value that every routine reading that field sees.
	/// </summary>
	public static Primitive DestTokes
	{
		get
		{
			return _p_desttokes;
		}
		set
		{
			_p_desttokes = value;
		}
	}
	
	public static Primitive Statements
	{
		get
		{
			return _p_statements;
		}
		set
		{
			_p_statements = value;
		}
	}
	
	public static Primitive LineIndex
	{
		get
		{
			return _p_lineindex;
		}
		set
		{
			_p_lineindex = value;
		}
	}
	
	public static Primitive Tokens
	{
		get
		{
			return _p_tokens;
		}
		set
		{
			_p_tokens = value;
		}
	}
	
	public static Primitive Vars
	{
		get
		{
			return _p_vars;
		}
		set
		{
			_p_vars = value;
		}
	}
	
	public static Primitive WhileStack
	{
		get
		{
			return _p_whilestack;
		}
		set
		{
			_p_whilestack = value;
		}
	}
	
	public static Primitive ForStack
	{
		get
		{
			return _p_forstack;
		}
		set
		{
			_p_forstack = value;
		}
	}
	
	public static Primitive EditorTextBox
	{
		get
		{
			return _p_editortextbox;
		}
		set
		{
			_p_editortextbox = value;
		}
	}
	
	public static Primitive LblFormat
	{
		get
		{
			return _p_lblformat;
		}
		set
		{
			_p_lblformat = value;
		}
	}
	
	public static Primitive LblLine
	{
		get
		{
			return _p_lblline;
		}
		set
		{
			_p_lblline = value;
		}
	}
	
	public static Primitive Terminated
	{
		get
		{
			return _p_terminated;
		}
		set
		{
			_p_terminated = value;
		}
	}
	
	public static Primitive IndentLevel
	{
		get
		{
			return _p_indentlevel;
		}
		set
		{
			_p_indentlevel = value;
		}
	}
	
	public static Primitive ConvertToEnSahla
	{
		get
		{
			return _p_converttoensahla;
		}
		set
		{
			_p_converttoensahla = value;
		}
	}

	public static Primitive Ops
	{
		get
		{
			return _p_ops;
		}
		set
		{
			_p_ops = value;
		}
	}

	public static Primitive CommandsCompletionList
	{
		get
		{
			return _p_commandscompletionlist;
		}
		set
		{
			_p_commandscompletionlist = value;
		}
	}

	public static Primitive OperatorsCompletionList
	{
		get
		{
			return _p_operatorscompletionlist;
		}
		set
		{
			_p_operatorscompletionlist = value;
		}
	}

	public static Primitive SaveChanges
	{
		get
		{
			return _p__savechanges;
		}
		set
		{
			_p__savechanges = value;
		}
	}

	public static Primitive ConfirmClosing
	{
		get
		{
			return _p__confirmclosing;
		}
		set
		{
			_p__confirmclosing = value;
		}
	}

	public static Primitive DiscardChanges
	{
		get
		{
			return _p__discardchanges;
		}
		set
		{
			_p__discardchanges = value;
		}
	}

	public static Primitive CancelClosing
	{
		get
		{
			return _p__cancelclosing;
		}
		set
		{
			_p__cancelclosing = value;
		}
	}

	/// <summary>
	/// Clears the initializing flag before subscribing, then makes the timer tick every 20
	/// milliseconds.
	/// </summary>
	public static void StartColoringTimer()
	{_p__initializing = "False";
		Timer.Interval = 20;
		Timer.Tick += ManageCodeColoring;
	}
	/// <summary>
	/// Rebuilds Tokens from empty on every call. Each token holds the line number at index 1, then
	/// its start column and its text, which AddNextItem appends at 2 and 3. Tokens are numbered 1,
	/// 2, 3… in the order they appear on the line.
	/// </summary>
	public static void Tokenize(Primitive line, Primitive lineNum, Primitive commentSymbol, Primitive ignoreComments)
	{_p_tokens = Array.EmptyArray;
		// The flags track scanning state: isStr is "True" inside a quoted string, inStr collects
		// the current word or string, and strStart is the column where it began.
		Primitive _p_ind = 1;Primitive _p_inStr = "";Primitive _p_strStart = 0;Primitive _p_isStr = "False";Primitive _p_len = TextEx.GetLength(line);Primitive _p_end = Text.ToNumber(_p_len);Primitive _p_step = 1;Primitive _p_index = Text.ToNumber(1);while (true)
		{
			if (!Primitive.ConvertToBoolean((_p_index <= _p_end)))
			{
				break;
			}Primitive _p_c = Primitive.GetArrayValue(line, _p_index);if (Primitive.ConvertToBoolean(Primitive.op_Or(_p_c == Chars.Cr, _p_c==Chars.Lf)))
			{
			}
			else if (Primitive.ConvertToBoolean(_p_c == "\""))
			{
				// An opening quote first emits any word collected so far. For example, in x"a" the
				// x becomes its own token.
				if (Primitive.ConvertToBoolean(_p_isStr == "False"))
				{
					if (Primitive.ConvertToBoolean(_p_inStr != ""))
					{
						Primitive _p_aTok = "";
						_p_aTok = Primitive.SetArrayValue(lineNum, _p_aTok, 1);
						Array.AddNextItem(_p_aTok, _p_strStart);
						Array.AddNextItem(_p_aTok, _p_inStr);
						_p_tokens = Primitive.SetArrayValue(_p_aTok, _p_tokens, _p_ind);
						_p_ind += 1;
					}
					_p_isStr = "True";
					_p_strStart = _p_index;
					_p_inStr = _p_c;
				}
				else
				{
					_p_inStr = Primitive.op_Concatenate(_p_inStr, _p_c);
					Primitive _p_aTok = "";
					_p_aTok = Primitive.SetArrayValue(lineNum, _p_aTok, 1);
					Array.AddNextItem(_p_aTok, _p_strStart);
					Array.AddNextItem(_p_aTok, _p_inStr);
					_p_tokens = Primitive.SetArrayValue(_p_aTok, _p_tokens, _p_ind);
					_p_ind += 1;
					_p_inStr = "";
					_p_isStr = "False";
				}
			}
			else if (Primitive.ConvertToBoolean(_p_isStr))
			{
				_p_inStr = Primitive.op_Concatenate(_p_inStr, _p_c);
			}
			else
			{
				// The comment symbol counts only outside strings, because quoted text is handled
				// by the branches above.
				if (Primitive.ConvertToBoolean(_p_c == commentSymbol))
				{
					if (Primitive.ConvertToBoolean(_p_inStr != ""))
					{
						Primitive _p_aTok = "";
						_p_aTok = Primitive.SetArrayValue(lineNum, _p_aTok, 1);
						Array.AddNextItem(_p_aTok, _p_strStart);
						Array.AddNextItem(_p_aTok, _p_inStr);
						_p_tokens = Primitive.SetArrayValue(_p_aTok, _p_tokens, _p_ind);
						_p_ind += 1;
					}
					// With ignoreComments set, everything from the comment symbol onward is
					// discarded without producing a token.
					if (Primitive.ConvertToBoolean(ignoreComments))
					{
						return;
					}
					// Walks back over the spaces before the comment symbol so the comment token
					// begins right after the last non-space character. For x = 1  'hi the symbol
					// is at column 8, the scan stops at the 1 in column 5, and the token becomes "
					// 'hi" starting at column 6. If only spaces precede the symbol, the start
					// stays at the symbol.
					Primitive _p_stopAt = Text.ToNumber(1);Primitive _p_backStep = Text.ToNumber(-1);Primitive _p_i = Text.ToNumber((_p_index - 1));while (true)
					{
						Primitive _p_cur = _p_i;
						Primitive _p_limit = _p_stopAt;
						if (Primitive.ConvertToBoolean((_p_backStep < 0)))
						{
							if (!Primitive.ConvertToBoolean((_p_cur >= _p_limit)))
							{
								break;
							}
						}
						else if (!Primitive.ConvertToBoolean((_p_cur <= _p_limit)))
						{
							break;
						}
						if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(line, _p_i) != " "))
						{
							_p_index = _p_i + 1;
							break;
						}
						_p_i += _p_backStep;
					}
					Primitive _p_commentTok = "";
					_p_commentTok = Primitive.SetArrayValue(lineNum, _p_commentTok, 1);
					Array.AddNextItem(_p_commentTok, _p_index);
					Array.AddNextItem(_p_commentTok, TextEx.SubTextToEnd(line, _p_index));
					_p_tokens = Primitive.SetArrayValue(_p_commentTok, _p_tokens, _p_ind);
					return;
				}
				else if (Primitive.ConvertToBoolean(_p_c == " "))
				{
					if (Primitive.ConvertToBoolean(_p_inStr != ""))
					{
						Primitive _p_aTok = "";
						_p_aTok = Primitive.SetArrayValue(lineNum, _p_aTok, 1);
						Array.AddNextItem(_p_aTok, _p_strStart);
						Array.AddNextItem(_p_aTok, _p_inStr);
						_p_tokens = Primitive.SetArrayValue(_p_aTok, _p_tokens, _p_ind);
						_p_ind += 1;
						_p_inStr = "";
					}
				}
				else if (Primitive.ConvertToBoolean(ArrayEx.ContainsValue(_p_operators, _p_c)))
				{
					if (Primitive.ConvertToBoolean(_p_inStr != ""))
					{
						Primitive _p_aTok = "";
						_p_aTok = Primitive.SetArrayValue(lineNum, _p_aTok, 1);
						Array.AddNextItem(_p_aTok, _p_strStart);
						Array.AddNextItem(_p_aTok, _p_inStr);
						_p_tokens = Primitive.SetArrayValue(_p_aTok, _p_tokens, _p_ind);
						_p_ind += 1;
						_p_inStr = "";
					}Primitive _p_opTok = "";
					_p_opTok = Primitive.SetArrayValue(lineNum, _p_opTok, 1);
					Array.AddNextItem(_p_opTok, _p_index);
					Array.AddNextItem(_p_opTok, _p_c);
					_p_tokens = Primitive.SetArrayValue(_p_opTok, _p_tokens, _p_ind);
					_p_ind += 1;
				}
				else if (Primitive.ConvertToBoolean(_p_inStr == ""))
				{
					_p_strStart = _p_index;
					_p_inStr = _p_c;
				}
				else if (Primitive.ConvertToBoolean(Primitive.op_And(Primitive.op_Or(_p_c == ".", Chars.IsDigit(_p_c)) == "False", TextEx.GetIsNumeric(_p_inStr))))
				{
					Primitive _p_aTok = "";
					_p_aTok = Primitive.SetArrayValue(lineNum, _p_aTok, 1);
					Array.AddNextItem(_p_aTok, _p_strStart);
					Array.AddNextItem(_p_aTok, _p_inStr);
					_p_tokens = Primitive.SetArrayValue(_p_aTok, _p_tokens, _p_ind);
					_p_ind += 1;
					_p_strStart = _p_index;
					_p_inStr = _p_c;
				}
				else
				{
					_p_inStr = Primitive.op_Concatenate(_p_inStr, _p_c);
				}
			}
			_p_index += _p_step;
		}
		// A string still open at the end of the line gets a closing quote appended to its text, so
		// the token always ends with a quote.
		if (Primitive.ConvertToBoolean(_p_isStr))
		{
			Primitive _p_aTok = "";
			_p_aTok = Primitive.SetArrayValue(lineNum, _p_aTok, 1);
			Array.AddNextItem(_p_aTok, _p_strStart);
			Array.AddNextItem(_p_aTok, Primitive.op_Concatenate(_p_inStr, "\""));
			_p_tokens = Primitive.SetArrayValue(_p_aTok, _p_tokens, _p_ind);
		}
		else if (Primitive.ConvertToBoolean(_p_inStr != ""))
		{
			Primitive _p_aTok = "";
			_p_aTok = Primitive.SetArrayValue(lineNum, _p_aTok, 1);
			Array.AddNextItem(_p_aTok, _p_strStart);
			Array.AddNextItem(_p_aTok, _p_inStr);
			_p_tokens = Primitive.SetArrayValue(_p_aTok, _p_tokens, _p_ind);
		}
	}
	/// <summary>
	/// Resets the terminated flag, the variables and both loop stacks before each run, so no state
	/// carries over from a previous run.
	/// </summary>
	public static void Run()
	{_p_terminated = "False";
		TextWindow.Clear();
		_p_vars = Array.EmptyArray;
		Stack.Clear(_p_whilestack);
		// Converting CRLF to LF lets the source split on LF alone.
		Stack.Clear(_p_forstack);Primitive _p_src = Text.Replace(TextBox.GetText(_p_editortextbox), Chars.CrLf, Chars.Lf);
		_p_statements = TextEx.Split(_p_src, Chars.Lf, "False", "False");
		_p_lineindex = 1;Primitive _p_stopVal = ArrayEx.GetCount(_p_statements);while (true)
		{
			if (!Primitive.ConvertToBoolean((_p_lineindex <= _p_stopVal)))
			{
				break;
			}
			// Comments are dropped here, so ExecuteLine, which runs next, only sees code tokens
			// for the current line in Tokens.
			Tokenize(Primitive.GetArrayValue(_p_statements, _p_lineindex), _p_lineindex, _p__commentsymbol, "True");
			ExecuteLine();
			// The loop bound was captured once before the loop. The increment is skipped when
			// LineIndex already exceeds the current statement count, and the bound check then ends
			// the loop.
			if (Primitive.ConvertToBoolean((_p_lineindex <= ArrayEx.GetCount(_p_statements))))
			{
				_p_lineindex += 1;
			}
			// If the output window has been closed, the run stops at once, without an end message,
			// and focus returns to the editor.
			if (Primitive.ConvertToBoolean(TextWindow.IsClosed))
			{
				Control.Focus(_p_editortextbox);
				return;
			}
		}
		// Reached only when every line has run, so the end message is shown as a normal finish,
		// not an error.
		Terminate(_p__proend, "False");
		Control.Focus(_p_editortextbox);
	}
	public static void EndProgram()
	{
		Terminate(_p__proend, "False");
	}
	/// <summary>
	/// Both branches start the message on a new line. Errors are drawn with red and yellow
	/// formatting, and other messages are written plainly. The window then waits for a key before
	/// closing.
	/// </summary>
	public static void Terminate(Primitive msg, Primitive isError)
	{
		if (Primitive.ConvertToBoolean(isError))
		{
			TextWindow.AppendFormatted(Primitive.op_Concatenate(Chars.Lf, msg), "", 20, "True", "False", "False", Colors.Red, Colors.Yellow);
		}
		else
		{
			TextWindow.Write(Primitive.op_Concatenate(Chars.Lf, msg));
		}
		TextWindow.PauseWithoutMessage();
		TextWindow.Close();
	}
}
