// Stand-in for DevExpress XPO criteria (DevExpress.Data.Filtering): only the subset this project writes,
// translated to T-SQL for ADO.NET. Not the real DevExpress library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DevExpress.Data.Filtering
{
    // Language: property names (bare or [bracketed]), integer and 'string' literals, ? parameters,
    // = <> < <= > >=, and/or (any case), parentheses, upper(x), isnull(x, y).
    public abstract class CriteriaOperator
    {
        public static CriteriaOperator Parse(string criteria, params object[] parameters)
        {
            return string.IsNullOrWhiteSpace(criteria) ? null : new CriteriaParser(criteria, parameters ?? new object[0]).ParseAll();
        }

        // T-SQL text; ? values go to parameters and appear as @pN.
        internal abstract string ToSql(List<object> parameters);

        internal static string Text(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    sealed class BinaryOperator : CriteriaOperator
    {
        internal static readonly string[] Symbols = { "=", "<>", "<=", ">=", "<", ">" };
        readonly CriteriaOperator left, right;
        readonly string op;

        public BinaryOperator(CriteriaOperator left, string op, CriteriaOperator right) { this.left = left; this.op = op; this.right = right; }

        internal override string ToSql(List<object> parameters)
        {
            var value = right as OperandValue;
            if (value != null && value.Value == null && (op == "=" || op == "<>"))
                return left.ToSql(parameters) + (op == "=" ? " is null" : " is not null");
            return left.ToSql(parameters) + " " + op + " " + right.ToSql(parameters);
        }
    }

    sealed class GroupOperator : CriteriaOperator
    {
        readonly bool isOr;
        readonly List<CriteriaOperator> operands;

        public GroupOperator(bool isOr, IEnumerable<CriteriaOperator> operands)
        {
            this.isOr = isOr;
            this.operands = operands.Where(o => !ReferenceEquals(o, null)).ToList();
        }

        internal override string ToSql(List<object> parameters) => Join(o => o.ToSql(parameters), isOr ? " or " : " and ");

        string Join(Func<CriteriaOperator, string> format, string separator) =>
            string.Join(separator, operands.Select(o => o is GroupOperator ? "(" + format(o) + ")" : format(o)));
    }

    sealed class OperandProperty : CriteriaOperator
    {
        readonly string name;
        public OperandProperty(string name) { this.name = name; }
        internal override string ToSql(List<object> parameters) => "[" + name + "]";
    }

    // A literal (int or string, written into the SQL) or a ? parameter (sent as @pN).
    sealed class OperandValue : CriteriaOperator
    {
        readonly bool isParameter;
        public OperandValue(object value, bool isParameter) { Value = value; this.isParameter = isParameter; }
        public object Value { get; }

        internal override string ToSql(List<object> parameters)
        {
            if (!isParameter && Value is string) return "N'" + ((string)Value).Replace("'", "''") + "'";
            if (!isParameter && Value is int) return Text(Value);
            parameters.Add(Value);
            return "@p" + (parameters.Count - 1);
        }
    }

    // upper(x) -> UPPER(x), isnull(x, y) -> ISNULL(x,y).
    sealed class FunctionOperator : CriteriaOperator
    {
        readonly string name;
        readonly List<CriteriaOperator> args;

        public FunctionOperator(string name, List<CriteriaOperator> args)
        {
            this.name = name.ToUpperInvariant();
            this.args = args;
            // Only upper with one argument and isnull with two are accepted, and any other
            // function throws NotSupportedException. The DevExpress criteria language also has
            // functions such as Len, Trim and Concat.
            if (!(this.name == "UPPER" && args.Count == 1) && !(this.name == "ISNULL" && args.Count == 2))
                throw new NotSupportedException("Criteria function " + name + " with " + args.Count + " argument(s) is not supported.");
        }

        internal override string ToSql(List<object> parameters) => name + "(" + string.Join(",", args.Select(a => a.ToSql(parameters))) + ")";
    }

    sealed class CriteriaParser
    {
        readonly string text;
        readonly object[] parameters;
        int pos, nextParameter;

        public CriteriaParser(string text, object[] parameters) { this.text = text; this.parameters = parameters; }

        public CriteriaOperator ParseAll()
        {
            var result = ParseLogical(true);
            if (Peek() != '\0') throw Error("unexpected text");
            return result;
        }

        // or-list of and-lists of comparisons
        CriteriaOperator ParseLogical(bool or)
        {
            var operands = new List<CriteriaOperator> { or ? ParseLogical(false) : ParseComparison() };
            while (TryKeyword(or ? "or" : "and")) operands.Add(or ? ParseLogical(false) : ParseComparison());
            return operands.Count == 1 ? operands[0] : new GroupOperator(or, operands);
        }

        CriteriaOperator ParseComparison()
        {
            var left = ParseOperand();
            Peek();
            // Only the six comparison symbols are recognised. Operators that DevExpress criteria
            // accept, such as Like, In and Between, are not parsed and end in an error here.
            string op = BinaryOperator.Symbols.FirstOrDefault(s => string.CompareOrdinal(text, pos, s, 0, s.Length) == 0);
            if (op == null) return left;
            pos += op.Length;
            return new BinaryOperator(left, op, ParseOperand());
        }

        CriteriaOperator ParseOperand()
        {
            char c = Peek();
            int start = pos;
            if (c == '(')
            {
                pos++;
                var inner = ParseLogical(true);
                Expect(')');
                return inner;
            }
            if (c == '?')
            {
                pos++;
                if (nextParameter >= parameters.Length) throw Error("no value for parameter " + nextParameter);
                return new OperandValue(parameters[nextParameter++], true);
            }
            if (c == '[')
            {
                pos = text.IndexOf(']', pos);
                if (pos < 0) throw Error("']' expected");
                return new OperandProperty(text.Substring(start + 1, pos++ - start - 1));
            }
            if (c == '\'')
            {
                int end = pos;
                while (true)
                {
                    end = text.IndexOf('\'', end + 1);
                    if (end < 0) throw Error("unterminated string");
                    if (end + 1 < text.Length && text[end + 1] == '\'') end++;   // '' inside the string
                    else break;
                }
                pos = end + 1;
                return new OperandValue(text.Substring(start + 1, end - start - 1).Replace("''", "'"), false);
            }
            // Only a run of digits is read, as an int. A decimal point or a number-type suffix,
            // which DevExpress reads as part of a numeric literal, is left unconsumed and causes a
            // parse error.
            if (char.IsDigit(c))
            {
                while (pos < text.Length && char.IsDigit(text[pos])) pos++;
                return new OperandValue(int.Parse(text.Substring(start, pos - start), CultureInfo.InvariantCulture), false);
            }
            if (!char.IsLetter(c) && c != '_') throw Error("operand expected");
            while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_')) pos++;
            string word = text.Substring(start, pos - start);
            // Any bare word not followed by a parenthesis becomes a property name. Keywords that
            // DevExpress treats specially, such as True, False and Not, are not recognised here.
            if (Peek() != '(') return new OperandProperty(word);
            pos++;
            var args = new List<CriteriaOperator>();
            if (Peek() != ')')
                do args.Add(ParseLogical(true)); while (TryChar(','));
            Expect(')');
            return new FunctionOperator(word, args);
        }

        // Skips blanks; the next character, or '\0' at the end.
        char Peek()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
            return pos < text.Length ? text[pos] : '\0';
        }

        bool TryKeyword(string keyword)
        {
            Peek();
            int end = pos + keyword.Length;
            if (end > text.Length || string.Compare(text, pos, keyword, 0, keyword.Length, StringComparison.OrdinalIgnoreCase) != 0) return false;
            if (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_')) return false;
            pos = end;
            return true;
        }

        bool TryChar(char c)
        {
            if (Peek() != c) return false;
            pos++;
            return true;
        }

        void Expect(char c) { if (!TryChar(c)) throw Error("'" + c + "' expected"); }

        Exception Error(string message) => new FormatException("Criteria \"" + text + "\" at " + pos + ": " + message);
    }
}
