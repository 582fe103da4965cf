// Stand-in for the runtime library's value type, written from its callers in src/ (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Microsoft.SmallVisualBasic
{
    public enum VariableType { Any, Array, Boolean, Double, Primitive, String }
}

namespace Microsoft.SmallVisualBasic.Library
{
    /// <summary>
    /// A text, a number (held as its text) or an array. Arrays keep their insertion order and match
    /// keys without regard to case.
    /// </summary>
    public struct Primitive
    {
        readonly string _text;
        readonly Items _items;

        internal sealed class Items
        {
            internal readonly List<string> Keys = new List<string>();
            internal readonly Dictionary<string, Primitive> Values = new Dictionary<string, Primitive>(StringComparer.OrdinalIgnoreCase);

            internal void Set(string key, Primitive value)
            {
                if (!Values.ContainsKey(key)) Keys.Add(key);
                Values[key] = value;
            }

            internal Items Copy()
            {
                var copy = new Items();
                foreach (var key in Keys) copy.Set(key, Values[key]);
                return copy;
            }
        }

        Primitive(string text) { _text = text; _items = null; }
        internal Primitive(Items items) { _text = null; _items = items; }

        internal Items ArrayItems => _items;
        internal IEnumerable<Primitive> ArrayValues
        {
            get
            {
                var items = _items;
                return items?.Keys.Select(key => items.Values[key]) ?? Enumerable.Empty<Primitive>();
            }
        }

        public static implicit operator Primitive(string text) => new Primitive(text);
        public static implicit operator Primitive(int number) => new Primitive(number.ToString(CultureInfo.InvariantCulture));
        public static implicit operator Primitive(double number) => (decimal)number;
        public static implicit operator Primitive(decimal number) => new Primitive(number.ToString("0.############################", CultureInfo.InvariantCulture));
        public static implicit operator Primitive(bool value) => new Primitive(value ? "True" : "False");

        public override string ToString() =>
            _items == null ? _text ?? "" : string.Concat(_items.Keys.Zip(ArrayValues, (key, value) => key + "=" + value + ";"));

        internal static bool TryNumber(Primitive value, out decimal number) =>
            decimal.TryParse(value._items == null ? value._text : null, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number);

        internal static decimal ToNumber(Primitive value) => TryNumber(value, out var number) ? number : 0;

        static Primitive Numeric(Primitive a, Primitive b, Func<decimal, decimal, decimal> operation)
        {
            try { return operation(ToNumber(a), ToNumber(b)); }
            catch (OverflowException) { return 0; }
        }

        public static Primitive operator +(Primitive a, Primitive b) =>
            TryNumber(a, out _) && TryNumber(b, out _) ? Numeric(a, b, (x, y) => x + y) : op_Concatenate(a, b);
        public static Primitive operator -(Primitive a, Primitive b) => Numeric(a, b, (x, y) => x - y);
        public static Primitive operator *(Primitive a, Primitive b) => Numeric(a, b, (x, y) => x * y);
        public static Primitive operator /(Primitive a, Primitive b) => Numeric(a, b, (x, y) => y == 0 ? 0 : x / y);
        public static Primitive operator %(Primitive a, Primitive b) => Numeric(a, b, (x, y) => y == 0 ? 0 : x % y);

        /// <summary>Numbers compare as numbers, anything else as text without regard to case.</summary>
        static int Compare(Primitive a, Primitive b) =>
            TryNumber(a, out var x) && TryNumber(b, out var y) ? x.CompareTo(y) : string.Compare(a.ToString(), b.ToString(), StringComparison.OrdinalIgnoreCase);

        public static Primitive operator ==(Primitive a, Primitive b) => Compare(a, b) == 0;
        public static Primitive operator !=(Primitive a, Primitive b) => Compare(a, b) != 0;
        public static Primitive operator <(Primitive a, Primitive b) => Compare(a, b) < 0;
        public static Primitive operator >(Primitive a, Primitive b) => Compare(a, b) > 0;
        public static Primitive operator <=(Primitive a, Primitive b) => Compare(a, b) <= 0;
        public static Primitive operator >=(Primitive a, Primitive b) => Compare(a, b) >= 0;

        public static bool operator true(Primitive value) => ConvertToBoolean(value);
        public static bool operator false(Primitive value) => !ConvertToBoolean(value);
        public static Primitive operator !(Primitive value) => !ConvertToBoolean(value);
        public static Primitive operator &(Primitive a, Primitive b) => op_And(a, b);
        public static Primitive operator |(Primitive a, Primitive b) => op_Or(a, b);

        public static Primitive op_And(Primitive a, Primitive b) => ConvertToBoolean(a) && ConvertToBoolean(b);
        public static Primitive op_Or(Primitive a, Primitive b) => ConvertToBoolean(a) || ConvertToBoolean(b);
        public static Primitive op_Concatenate(Primitive a, Primitive b) => a.ToString() + b.ToString();

        /// <summary>True for "True" in any case and for a number other than 0.</summary>
        public static bool ConvertToBoolean(Primitive value) =>
            string.Equals(value.ToString(), "True", StringComparison.OrdinalIgnoreCase) || (TryNumber(value, out var number) && number != 0);

        public override bool Equals(object obj) => obj is Primitive other && Compare(this, other) == 0;
        public override int GetHashCode() => ToString().ToLowerInvariant().GetHashCode();

        /// <summary>A text that is not an array, indexed by a number, gives its character there.</summary>
        static int CharIndex(Primitive text, Primitive index) =>
            text._items == null && TryNumber(index, out var n) && n >= 1 && n <= (text._text ?? "").Length && n == decimal.Truncate(n) ? (int)n : 0;

        public static Primitive GetArrayValue(Primitive array, Primitive index)
        {
            if (array._items != null)
                return array._items.Values.TryGetValue(index.ToString(), out var value) ? value : "";
            var at = CharIndex(array, index);
            return at > 0 ? array._text[at - 1].ToString() : "";
        }

        /// <summary>Gives a new array with the value set; the array passed in is left unchanged.</summary>
        public static Primitive SetArrayValue(Primitive value, Primitive array, Primitive index)
        {
            var at = CharIndex(array, index);
            if (at > 0)
                return array._text.Substring(0, at - 1) + value + array._text.Substring(at);
            var items = array._items?.Copy() ?? new Items();
            items.Set(index.ToString(), value);
            return new Primitive(items);
        }

        public Primitive this[Primitive index]
        {
            get => GetArrayValue(this, index);
            set => this = SetArrayValue(value, this, index);
        }

        public Primitive GetCount() => _items?.Keys.Count ?? 0;

        /// <summary>Adds to this array in place, so every variable holding it sees the new item.</summary>
        internal void AddNextItem(Primitive value) => _items?.Set((_items.Keys.Count + 1).ToString(), value);
    }
}
