/*
 * Builds the shared array _p_lettersmap as a lookup table for transliteration, choosing one of two
 * fixed tables by the boolean argument of MapLetters. With a true argument the keys are Latin
 * codes and the values single Arabic letters. Otherwise every key maps to itself, giving a set of
 * recognized Latin letters and two-letter groups. The table is rebuilt from empty on every call,
 * so it holds only the latest table, and MapLetters must run with the needed direction before
 * _p_lettersmap is read.
 */
using Microsoft.SmallVisualBasic.Library;

public sealed partial class Global
{
    // Fill public array 'lettersmap' with letters mapping
    // Mapping may be between English letter codes and Arabic letters for forward conversion or
    // from English using Chat Alphabets for backward conversion if forwardConversion is false
    public static void MapLetters(Primitive forwardConversion)
    {
        // The argument is read only once, through this local copy, and nothing below writes to
        // either of them.
        Primitive isForward = forwardConversion;
        // Starting from an empty array discards the entries of any earlier call, so switching
        // direction never leaves keys of the other table behind; for example, the forward key "a_"
        // is gone after a call with false.
        _p_lettersmap = Array.EmptyArray;
        // Any argument that does not convert to true selects the backward table, so only a true
        // value builds the Arabic mapping.
        if (Primitive.ConvertToBoolean(isForward))
        {
            // Array holds english letter as index and arabic as value
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"a", _p_lettersmap, (Primitive)"ا");
            // Single-letter keys carry no underscore, while multi-character keys end in one, such
            // as "a_", "aa_" and "a1_" through "a4_". This keeps them apart from plain letters:
            // "a" and "a_" are different indices with different values.
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"a_", _p_lettersmap, (Primitive)"أ");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"aa_", _p_lettersmap, (Primitive)"آ");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"a1_", _p_lettersmap, (Primitive)"إ");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"a2_", _p_lettersmap, (Primitive)"ء");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"a3_", _p_lettersmap, (Primitive)"ئ");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"a4_", _p_lettersmap, (Primitive)"ؤ");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"b", _p_lettersmap, (Primitive)"ب");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"t", _p_lettersmap, (Primitive)"ت");
            // The same letter can start several keys: "t", "th_", "the_", "t1_" and "t2_" are five
            // separate entries, each mapping to its own value.
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"th_", _p_lettersmap, (Primitive)"ث");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"g", _p_lettersmap, (Primitive)"ج");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"hh_", _p_lettersmap, (Primitive)"ح");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"kh_", _p_lettersmap, (Primitive)"خ");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"d", _p_lettersmap, (Primitive)"د");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"the_", _p_lettersmap, (Primitive)"ذ");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"r", _p_lettersmap, (Primitive)"ر");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"z", _p_lettersmap, (Primitive)"ز");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"s", _p_lettersmap, (Primitive)"س");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"sh_", _p_lettersmap, (Primitive)"ش");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"ss_", _p_lettersmap, (Primitive)"ص");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"dh_", _p_lettersmap, (Primitive)"ض");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"t1_", _p_lettersmap, (Primitive)"ط");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"zh_", _p_lettersmap, (Primitive)"ظ");
            // This key both begins and ends with an underscore and holds a digit rather than a
            // letter, so it cannot collide with any plain letter key.
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"_3_", _p_lettersmap, (Primitive)"ع");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"gh_", _p_lettersmap, (Primitive)"غ");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"f", _p_lettersmap, (Primitive)"ف");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"q", _p_lettersmap, (Primitive)"ق");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"k", _p_lettersmap, (Primitive)"ك");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"l", _p_lettersmap, (Primitive)"ل");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"m", _p_lettersmap, (Primitive)"م");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"n", _p_lettersmap, (Primitive)"ن");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"h", _p_lettersmap, (Primitive)"ه");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"o", _p_lettersmap, (Primitive)"و");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"y", _p_lettersmap, (Primitive)"ي");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"t2_", _p_lettersmap, (Primitive)"ة");
        }
        else
        {
            // Array holds english chat alphabets as both index and value
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"ce", _p_lettersmap, (Primitive)"ce");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"ci", _p_lettersmap, (Primitive)"ci");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"cy", _p_lettersmap, (Primitive)"cy");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"ch", _p_lettersmap, (Primitive)"ch");
            // These keys have no trailing underscore, so "sh", "gh" and "th" here differ from the
            // forward keys "sh_", "gh_" and "th_". The two tables share none of these multi-letter
            // keys.
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"sh", _p_lettersmap, (Primitive)"sh");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"ph", _p_lettersmap, (Primitive)"ph");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"gh", _p_lettersmap, (Primitive)"gh");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"th", _p_lettersmap, (Primitive)"th");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"ie", _p_lettersmap, (Primitive)"ie");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"ei", _p_lettersmap, (Primitive)"ei");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"ea", _p_lettersmap, (Primitive)"ea");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"ou", _p_lettersmap, (Primitive)"ou");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"ow", _p_lettersmap, (Primitive)"ow");
            // Every single lowercase letter from a to z is listed, so each one is found in this
            // table whether or not it is part of a listed pair.
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"a", _p_lettersmap, (Primitive)"a");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"b", _p_lettersmap, (Primitive)"b");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"c", _p_lettersmap, (Primitive)"c");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"d", _p_lettersmap, (Primitive)"d");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"e", _p_lettersmap, (Primitive)"e");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"f", _p_lettersmap, (Primitive)"f");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"g", _p_lettersmap, (Primitive)"g");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"h", _p_lettersmap, (Primitive)"h");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"i", _p_lettersmap, (Primitive)"i");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"j", _p_lettersmap, (Primitive)"j");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"k", _p_lettersmap, (Primitive)"k");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"l", _p_lettersmap, (Primitive)"l");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"m", _p_lettersmap, (Primitive)"m");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"n", _p_lettersmap, (Primitive)"n");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"o", _p_lettersmap, (Primitive)"o");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"p", _p_lettersmap, (Primitive)"p");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"q", _p_lettersmap, (Primitive)"q");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"r", _p_lettersmap, (Primitive)"r");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"s", _p_lettersmap, (Primitive)"s");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"t", _p_lettersmap, (Primitive)"t");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"u", _p_lettersmap, (Primitive)"u");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"v", _p_lettersmap, (Primitive)"v");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"w", _p_lettersmap, (Primitive)"w");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"x", _p_lettersmap, (Primitive)"x");
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"y", _p_lettersmap, (Primitive)"y");
            // Neither branch returns a value; the result is only visible through _p_lettersmap
            // after the call, and the table built here replaces whatever the array held before.
            _p_lettersmap = Primitive.SetArrayValue((Primitive)"z", _p_lettersmap, (Primitive)"z");
        }
    }
}
