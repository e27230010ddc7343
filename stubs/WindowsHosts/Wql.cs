// Stand-in: evaluates the WQL that the program sends to WMI (SELECT * FROM class [WHERE ...]) against the
// [Win32_Xxx] sections of a host file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;

namespace WindowsHosts
{
    /// <summary>
    /// Evaluates a WQL query against a host file's sections: Parse tokenizes the text, checks for
    /// SELECT * FROM, reads the class name and builds the WHERE clause into one predicate, which
    /// Matches then applies to each section.
    /// </summary>
    internal class Wql
    {
        public string ClassName;
        Func<HostSection, bool> where = s => true;

        List<string> tokens = new List<string>();
        int pos;

        public bool Matches(HostSection Section)
        {
            return where(Section);
        }

        /// <summary>Throws ManagementException ("Invalid query") for anything it cannot parse, as WMI does.</summary>
        public static Wql Parse(string Query)
        {
            Wql wql = new Wql();
            wql.Tokenize(Query);
            wql.Expect("select");
            // Only the star is accepted here. WMI also takes a comma-separated list of properties,
            // which this stub rejects as an invalid query.
            wql.Expect("*");
            wql.Expect("from");
            wql.ClassName = wql.Next();
            if (wql.Peek() != null)
            {
                wql.Expect("where");
                wql.where = wql.ParseOr();
            }
            if (wql.Peek() != null)
                throw Invalid(Query);
            return wql;
        }

        static ManagementException Invalid(string Why)
        {
            return new ManagementException("Invalid query: " + Why);
        }

        void Tokenize(string Query)
        {
            int i = 0;
            while (i < Query.Length)
            {
                char c = Query[i];
                if (Char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '\'' || c == '"')
                {
                    StringBuilder sb = new StringBuilder("'");
                    for (i++; i < Query.Length && Query[i] != c; i++)
                    {
                        if (Query[i] == '\\' && i + 1 < Query.Length)
                            i++;
                        sb.Append(Query[i]);
                    }
                    if (i >= Query.Length)
                        throw Invalid("unterminated string");
                    i++;
                    tokens.Add(sb.ToString());
                    continue;
                }
                if (Char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '-')
                {
                    int start = i;
                    while (i < Query.Length && (Char.IsLetterOrDigit(Query[i]) || Query[i] == '_' || Query[i] == '.' || (Query[i] == '-' && i == start)))
                        i++;
                    tokens.Add(Query.Substring(start, i - start));
                    continue;
                }
                string two = i + 1 < Query.Length ? Query.Substring(i, 2) : null;
                if (two == "<>" || two == "<=" || two == ">=" || two == "!=")
                {
                    tokens.Add(two);
                    i += 2;
                    continue;
                }
                if ("()=<>*".IndexOf(c) < 0)
                    throw Invalid("unexpected '" + c + "'");
                tokens.Add(c.ToString());
                i++;
            }
        }

        string Peek()
        {
            return pos < tokens.Count ? tokens[pos] : null;
        }

        string Next()
        {
            if (pos >= tokens.Count)
                throw Invalid("unexpected end");
            return tokens[pos++];
        }

        bool Accept(string Keyword)
        {
            if (String.Equals(Peek(), Keyword, StringComparison.OrdinalIgnoreCase))
            {
                pos++;
                return true;
            }
            return false;
        }

        void Expect(string Keyword)
        {
            if (!Accept(Keyword))
                throw Invalid("expected " + Keyword + " at '" + Peek() + "'");
        }

        Func<HostSection, bool> ParseOr()
        {
            Func<HostSection, bool> left = ParseAnd();
            while (Accept("or"))
            {
                Func<HostSection, bool> l = left, r = ParseAnd();
                left = s => l(s) || r(s);
            }
            return left;
        }

        Func<HostSection, bool> ParseAnd()
        {
            Func<HostSection, bool> left = ParseNot();
            while (Accept("and"))
            {
                Func<HostSection, bool> l = left, r = ParseNot();
                left = s => l(s) && r(s);
            }
            return left;
        }

        Func<HostSection, bool> ParseNot()
        {
            if (Accept("not"))
            {
                Func<HostSection, bool> inner = ParseNot();
                return s => !inner(s);
            }
            if (Accept("("))
            {
                Func<HostSection, bool> inner = ParseOr();
                Expect(")");
                return inner;
            }
            string property = Next();
            if (property.StartsWith("'") || !Regex.IsMatch(property, "^[A-Za-z_][A-Za-z0-9_]*$"))
                throw Invalid("expected a property name at '" + property + "'");
            string op = Next().ToLowerInvariant();
            string literal = Next();
            if (!literal.StartsWith("'") && !Regex.IsMatch(literal, @"^-?[0-9.]+$"))
                throw Invalid("expected a value at '" + literal + "'");
            string value = literal.StartsWith("'") ? literal.Substring(1) : literal;
            if (op == "like")
            {
                // Regex.Escape turns square brackets into literal characters. WQL LIKE instead
                // reads [ ] as a set or range of characters, so such patterns match differently in
                // this stub.
                Regex like = new Regex("^" + Regex.Escape(value).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                return s => s.Get(property) != null && like.IsMatch(s.Get(property));
            }
            Func<int, bool> test;
            switch (op)
            {
                case "=": test = c => c == 0; break;
                case "<>": case "!=": test = c => c != 0; break;
                case "<": test = c => c < 0; break;
                case "<=": test = c => c <= 0; break;
                case ">": test = c => c > 0; break;
                case ">=": test = c => c >= 0; break;
                default: throw Invalid("unknown operator " + op);
            }
            return s => s.Get(property) != null && test(Compare(s.Get(property), value));
        }

        /// <summary>Numbers compare as numbers, a DMTF datetime as a date, anything else as text without case.</summary>
        static int Compare(string PropertyValue, string Literal)
        {
            double a, b;
            if (Double.TryParse(PropertyValue, NumberStyles.Float, CultureInfo.InvariantCulture, out a)
                && Double.TryParse(Literal, NumberStyles.Float, CultureInfo.InvariantCulture, out b))
                return a.CompareTo(b);
            if (Regex.IsMatch(PropertyValue, @"^\d{14}\.\d{6}[+-]\d{3}$"))
            {
                DateTime left = ManagementDateTimeConverter.ToDateTime(PropertyValue).ToUniversalTime();
                DateTime right;
                if (Regex.IsMatch(Literal, @"^\d{14}\.\d{6}[+-]\d{3}$"))
                    right = ManagementDateTimeConverter.ToDateTime(Literal).ToUniversalTime();
                else if (DateTime.TryParse(Literal, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out right))
                    right = right.ToUniversalTime();
                else
                    throw Invalid("'" + Literal + "' is not a date");
                return left.CompareTo(right);
            }
            return String.Compare(PropertyValue, Literal, StringComparison.OrdinalIgnoreCase);
        }
    }
}
