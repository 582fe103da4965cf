/*
 * Fills the shared static fields that the rest of the program reads: the keywords, the messages,
 * the completion and operator lists, the coloring flags and the font settings. Each keyword has an
 * English field and a working field copied from it. The completion lists are built from the
 * working fields, so those fields must be set first. The font name and size come from a text file
 * under the user's application data folder, with built-in defaults when the file gives fewer than
 * two lines. _List turns its arguments into a library array in the order given.
 */
using System;
using Microsoft.SmallVisualBasic.Library;
using Microsoft.SmallVisualBasic.WinForms;
using Array = Microsoft.SmallVisualBasic.Library.Array;

public sealed partial class Global
{
    /// <summary>
    /// Sets the language's words, its messages, the word lists and the settings. The native words
    /// are the English ones, so English Sahla and native Sahla read alike.
    /// </summary>
    public static void Initialize()
    {
        // Only the working fields below, not these English ones, feed the completion and operator
        // lists.
        _p__entrue = "True";
        _p__enfalse = "False";
        _p__enif = "If";
        _p__enelseif = "ElseIf";
        _p__enelse = "Else";
        _p__enendif = "EndIf";
        _p__enand = "And";
        _p__enor = "Or";
        _p__enwhile = "While";
        _p__enwend = "Wend";
        _p__enfor = "For";
        _p__ento = "To";
        _p__enstep = "Step";
        _p__ennext = "Next";
        _p__enexitloop = "ExitLoop";
        _p__enwrite = "Write";
        _p__enline = "Line";
        _p__enread = "Read";
        _p__entext = "Text";
        _p__ennumber = "Number";
        _p__enrandom = "Random";
        _p__enwait = "Wait";
        _p__ensound = "Sound";
        _p__enbeep = "Beep";
        _p__enbell = "Bell";
        _p__ending = "Ding";
        _p__enclick = "Click";
        _p__enchime = "Chime";
        _p__enintegraldivision = "\\";
        _p__encommentsymbol = "'";
        _p__true = _p__entrue;
        _p__false = _p__enfalse;
        _p__if = _p__enif;
        _p__elseif = _p__enelseif;
        _p__else = _p__enelse;
        _p__endif = _p__enendif;
        _p__and = _p__enand;
        _p__or = _p__enor;
        _p__while = _p__enwhile;
        _p__wend = _p__enwend;
        _p__for = _p__enfor;
        _p__to = _p__ento;
        _p__step = _p__enstep;
        _p__next = _p__ennext;
        _p__exitloop = _p__enexitloop;
        _p__write = _p__enwrite;
        _p__line = _p__enline;
        _p__read = _p__enread;
        _p__text = _p__entext;
        _p__number = _p__ennumber;
        _p__random = _p__enrandom;
        _p__wait = _p__enwait;
        _p__sound = _p__ensound;
        _p__beep = _p__enbeep;
        _p__bell = _p__enbell;
        _p__ding = _p__ending;
        _p__click = _p__enclick;
        _p__chime = _p__enchime;
        _p__integraldivision = _p__enintegraldivision;
        _p__commentsymbol = _p__encommentsymbol;

        _p__proend = "The program has ended.";
        _p__errorattoken = "Error at word ";
        _p__erroratline = "on line ";
        _p__unknowncommand = "is not a command.";
        _p__unknowntoken = "is not known.";
        _p__unexpected = "is not expected here.";
        _p__invalidduration = "is not a number of milliseconds.";
        _p__nomsg = "Nothing to write after";
        _p__nosound = "A sound is expected after Sound.";
        _p__noloop = "ExitLoop is not inside a loop.";
        _p__fornotcomplete = "The For line is not complete.";
        _p__isexpected = "is expected.";
        _p__nostepvalue = "A value is expected after Step.";
        _p__notfound = "is not found.";
        _p__startswithdigit = "starts with a digit.";
        _p__singleunderscore = "A name cannot be _ alone.";
        _p__invalidsymbol = "holds the symbol";
        _p__nofor = "Next has no For.";
        _p__nowhile = "Wend has no While.";
        _p__wrongcountername = "is not the counter";
        _p__norightoperand = "A value is missing.";
        _p__savechanges = "Save changes";
        _p__confirmclosing = "The code has changed. Yes: save it first.";
        _p__discardchanges = "No: discard the changes.";
        _p__cancelclosing = "Cancel: go back to the code.";
        _p__condition = "Condition";

        // Commands come first, then the words used only inside statements; the 12 plus 16 entries
        // make the 28 items of _p_basicwords.
        _p_commandscompletionlist = _List(_p__if, _p__elseif, _p__else, _p__endif, _p__while, _p__wend, _p__for, _p__next, _p__exitloop, _p__write, _p__wait, _p__sound);
        _p_operatorscompletionlist = _List(_p__true, _p__false, _p__and, _p__or, _p__to, _p__step, _p__line, _p__read, _p__text, _p__number, _p__random, _p__beep, _p__bell, _p__ding, _p__click, _p__chime);
        // Joining both lists with spaces and splitting on a space again flattens them into one
        // list running from If to Chime.
        _p_basicwords = Text.Split(ArrayEx.Join(_p_commandscompletionlist, " ") + " " + ArrayEx.Join(_p_operatorscompletionlist, " "), " ", "False", "False");
        // Uses the working integral-division symbol, so changing that symbol changes this list as
        // well.
        _p_operators = _List("+", "-", "*", "/", _p__integraldivision, "%", "^", "=", "<", ">", "(", ")");
        _p_counternames = _List("i", "j", "k", "n", "m");
        _p_whilestack = "WhileStack";
        _p_forstack = "ForStack";
        _p__keywordscolor = "#0000FF";
        // Flags are held as the text "True" or "False", in the form library values use.
        _p__initializing = "True";
        _p__coloringrequested = "False";
        _p__stillcoloring = "False";

        // The settings file holds the editor's font name and size, a line each.
        _p__settingsfile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sahla", "settings.txt");
        // Each line of the file gives one entry: the font name first, the size second.
        _p_ops = Text.Split(File.ReadContents(_p__settingsfile), Chars.Lf, "True", "True");
        // With fewer than two entries both values fall back together, so a font name is never
        // paired with a missing size.
        if (ArrayEx.GetCount(_p_ops) < 2)
        {
            _p_ops = _List("Courier New", 11);
        }
    }

    /// <summary>
    /// Appends each argument with AddNextItem so their order is kept; the tests read the font name
    /// at index 1 and the size at index 2.
    /// </summary>
    static Primitive _List(params Primitive[] items)
    {
        Primitive list = Array.EmptyArray;
        foreach (Primitive item in items)
        {
            Array.AddNextItem(list, item);
        }
        return list;
    }
}
