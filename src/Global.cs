using Microsoft.SmallVisualBasic.Library;

public sealed partial class Global
{
    // Static field declarations
    static Primitive _p__proend;
    /// <summary>
    /// These fields are static, so one value is shared across the whole program and lasts as long
    /// as the process. Any state that must start fresh for each run has to be reset explicitly
    /// before reuse.
    /// </summary>
    static Primitive _p__errorattoken;
    static Primitive _p__erroratline;
    static Primitive _p__unknowncommand;
    static Primitive _p__unknowntoken;
    static Primitive _p__unexpected;
    static Primitive _p__invalidduration;
    static Primitive _p__nomsg;
    static Primitive _p__nosound;
    static Primitive _p__noloop;
    static Primitive _p__fornotcomplete;
    static Primitive _p__isexpected;
    static Primitive _p__nostepvalue;
    static Primitive _p__notfound;
    static Primitive _p__startswithdigit;
    static Primitive _p__singleunderscore;
    static Primitive _p__invalidsymbol;
    static Primitive _p__nofor;
    static Primitive _p__nowhile;
    static Primitive _p__wrongcountername;
    static Primitive _p__norightoperand;
    static Primitive _p__savechanges;
    static Primitive _p__confirmclosing;
    static Primitive _p__discardchanges;
    static Primitive _p__cancelclosing;
    static Primitive _p__condition;
    static Primitive _p_counternames;
    static Primitive _p_lettersmap;
    static Primitive _p__true;
    static Primitive _p__false;
    static Primitive _p__if;
    static Primitive _p__elseif;
    static Primitive _p__else;
    static Primitive _p__endif;
    static Primitive _p__and;
    static Primitive _p__or;
    static Primitive _p__while;
    static Primitive _p__wend;
    static Primitive _p__for;
    static Primitive _p__to;
    static Primitive _p__step;
    static Primitive _p__next;
    static Primitive _p__exitloop;
    static Primitive _p__write;
    static Primitive _p__line;
    static Primitive _p__read;
    static Primitive _p__text;
    static Primitive _p__number;
    static Primitive _p__random;
    static Primitive _p__wait;
    static Primitive _p__sound;
    static Primitive _p__beep;
    static Primitive _p__bell;
    static Primitive _p__ding;
    static Primitive _p__click;
    static Primitive _p__chime;
    static Primitive _p__integraldivision;
    static Primitive _p__commentsymbol;
    static Primitive _p_basicwords;
    static Primitive _p_commandscompletionlist;
    static Primitive _p_operatorscompletionlist;
    static Primitive _p_operators;
    static Primitive _p_fontnames;
    static Primitive _p__settingsfile;
    static Primitive _p__settings;
    static Primitive _p_ops;
    static Primitive _p__entrue;
    static Primitive _p__enfalse;
    static Primitive _p__enif;
    static Primitive _p__enelseif;
    static Primitive _p__enelse;
    static Primitive _p__enendif;
    static Primitive _p__enand;
    static Primitive _p__enor;
    static Primitive _p__enwhile;
    static Primitive _p__enwend;
    static Primitive _p__enfor;
    static Primitive _p__ento;
    static Primitive _p__enstep;
    static Primitive _p__ennext;
    static Primitive _p__enexitloop;
    static Primitive _p__enwrite;
    static Primitive _p__enline;
    static Primitive _p__enread;
    static Primitive _p__entext;
    static Primitive _p__ennumber;
    static Primitive _p__enrandom;
    static Primitive _p__enwait;
    static Primitive _p__ensound;
    static Primitive _p__enbeep;
    static Primitive _p__enbell;
    static Primitive _p__ending;
    static Primitive _p__enclick;
    static Primitive _p__enchime;
    static Primitive _p__enintegraldivision;
    static Primitive _p__encommentsymbol;
    static Primitive _p_orgtokes;
    static Primitive _p_desttokes;
    static Primitive _p_statements;
    static Primitive _p_lineindex;
    static Primitive _p_tokens;
    static Primitive _p_vars;
    static Primitive _p_whilestack;
    static Primitive _p_forstack;
    static Primitive _p__keywordscolor;
    static Primitive _p_editortextbox;
    static Primitive _p_lblformat;
    static Primitive _p_lblline;
    static Primitive _p_terminated;
    static Primitive _p__coloringrequested;
    static Primitive _p__stillcoloring;
    static Primitive _p__initializing;
    static Primitive _p_indentlevel;
    static Primitive _p_converttoensahla;

    // Temporary arrays
    static Primitive __tmparray__1;
    /// <summary>
    /// The temporary arrays are static as well. Two uses of the same one that overlap, such as a
    /// nested call, would overwrite each other's contents.
    /// </summary>
    static Primitive __tmparray__3;
    static Primitive __tmparray__4;
    static Primitive __tmparray__5;
    static Primitive __tmparray__6;

}
