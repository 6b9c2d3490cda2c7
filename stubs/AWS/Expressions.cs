// Stand-in for the AWS Mobile SDK for Unity (DynamoDB): the expression language of the requests (key conditions, filters, projections, updates), parsed and evaluated the way the service does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Amazon.DynamoDBv2.Model;

namespace Amazon.DynamoDBv2
{
    using Item = Dictionary<string, AttributeValue>;

    /// <summary>Values and names an expression refers to, resolved from the request's placeholders.</summary>
    internal sealed class ExpressionContext
    {
        readonly Dictionary<string, string> names;
        readonly Dictionary<string, AttributeValue> values;
        public readonly HashSet<string> UsedNames = new HashSet<string>();
        public readonly HashSet<string> UsedValues = new HashSet<string>();

        public ExpressionContext(Dictionary<string, string> names, Dictionary<string, AttributeValue> values)
        {
            this.names = names ?? new Dictionary<string, string>();
            this.values = values ?? new Dictionary<string, AttributeValue>();
        }

        public string Name(string token)
        {
            if (!token.StartsWith("#")) return token;
            if (!names.TryGetValue(token, out var n))
                throw new AmazonDynamoDBException("Invalid expression: An expression attribute name used in the document path is not defined; attribute name: " + token);
            UsedNames.Add(token);
            return n;
        }

        public AttributeValue Value(string token)
        {
            if (!values.TryGetValue(token, out var v))
                throw new AmazonDynamoDBException("Invalid expression: An expression attribute value used in expression is not defined; attribute value: " + token);
            UsedValues.Add(token);
            AttributeValues.Check(v);
            return v;
        }

        /// <summary>The service refuses placeholders the expressions don't use.</summary>
        public void CheckAllUsed()
        {
            var unusedNames = names.Keys.Where(k => !UsedNames.Contains(k)).ToList();
            if (unusedNames.Count > 0)
                throw new AmazonDynamoDBException("Value provided in ExpressionAttributeNames unused in expressions: keys: {" + string.Join(", ", unusedNames) + "}");
            var unusedValues = values.Keys.Where(k => !UsedValues.Contains(k)).ToList();
            if (unusedValues.Count > 0)
                throw new AmazonDynamoDBException("Value provided in ExpressionAttributeValues unused in expressions: keys: {" + string.Join(", ", unusedValues) + "}");
        }
    }

    internal static class AttributeValues
    {
        public static void Check(AttributeValue v)
        {
            if (v == null || (v.S == null && v.N == null))
                throw new AmazonDynamoDBException("Supplied AttributeValue is empty, must contain exactly one of the supported datatypes");
            if (v.S != null && v.N != null)
                throw new AmazonDynamoDBException("Supplied AttributeValue has more than one datatypes set, must contain exactly one of the supported datatypes");
            if (v.N != null) ParseNumber(v.N);
        }

        public static string TypeOf(AttributeValue v) => v.S != null ? "S" : "N";

        /// <summary>
        /// Numbers go through decimal here, so values above about 7.9E28 are refused, and digits
        /// beyond decimal's 28 to 29 are rounded. The service keeps up to 38 significant digits and
        /// magnitudes up to about 1E126.
        /// </summary>
        public static decimal ParseNumber(string n)
        {
            if (!decimal.TryParse(n, NumberStyles.Float, CultureInfo.InvariantCulture, out var d))
                throw new AmazonDynamoDBException("A value provided cannot be converted into a number");
            return d;
        }

        /// <summary>Numbers are kept in the service's canonical form ("1.50" is stored as "1.5").</summary>
        public static string Canonical(decimal d) => d.ToString("0.#############################", CultureInfo.InvariantCulture);

        public static AttributeValue Copy(AttributeValue v) => v.S != null ? new AttributeValue { S = v.S } : new AttributeValue { N = Canonical(ParseNumber(v.N)) };

        public static Item Copy(Item item) => item.ToDictionary(kv => kv.Key, kv => Copy(kv.Value));

        /// <summary>Compares two values of one type (numbers by value, strings by code point); null when types differ.</summary>
        public static int? Compare(AttributeValue a, AttributeValue b)
        {
            if (a == null || b == null) return null;
            if (a.N != null && b.N != null) return ParseNumber(a.N).CompareTo(ParseNumber(b.N));
            // CompareOrdinal orders UTF-16 code units, whereas the service compares UTF-8 bytes.
            // The two orders differ only when characters above U+FFFF meet characters from U+E000
            // to U+FFFF.
            if (a.S != null && b.S != null) return string.CompareOrdinal(a.S, b.S);
            return null;
        }

        public static bool Equal(AttributeValue a, AttributeValue b) => Compare(a, b) == 0;
    }

    // ------------------------------------------------------------------ syntax tree

    internal abstract class Operand { public abstract AttributeValue Eval(Item item); }
    internal sealed class PathOperand : Operand
    {
        public string Name;
        public override AttributeValue Eval(Item item) => item.TryGetValue(Name, out var v) ? v : null;
    }
    internal sealed class ValueOperand : Operand
    {
        public AttributeValue Value;
        public override AttributeValue Eval(Item item) => Value;
    }

    internal abstract class Cond { public abstract bool Eval(Item item); }
    internal sealed class AndCond : Cond { public Cond L, R; public override bool Eval(Item i) => L.Eval(i) && R.Eval(i); }
    internal sealed class OrCond : Cond { public Cond L, R; public override bool Eval(Item i) => L.Eval(i) || R.Eval(i); }
    internal sealed class NotCond : Cond { public Cond C; public override bool Eval(Item i) => !C.Eval(i); }
    internal sealed class CmpCond : Cond
    {
        public string Op; public Operand A, B;
        public override bool Eval(Item i)
        {
            var a = A.Eval(i); var b = B.Eval(i);
            if (Op == "<>") { if (a == null || b == null) return a != null || b != null; var c0 = AttributeValues.Compare(a, b); return c0 != 0; }
            var c = AttributeValues.Compare(a, b);
            if (c == null) return false;
            switch (Op)
            {
                case "=": return c == 0;
                case "<": return c < 0;
                case "<=": return c <= 0;
                case ">": return c > 0;
                default: return c >= 0;
            }
        }
    }
    internal sealed class BetweenCond : Cond
    {
        public Operand X, Lo, Hi;
        public override bool Eval(Item i)
        {
            var x = X.Eval(i); var lo = Lo.Eval(i); var hi = Hi.Eval(i);
            var c1 = AttributeValues.Compare(x, lo); var c2 = AttributeValues.Compare(x, hi);
            return c1 != null && c2 != null && c1 >= 0 && c2 <= 0;
        }
    }
    internal sealed class InCond : Cond
    {
        public Operand X; public List<Operand> Set;
        public override bool Eval(Item i) { var x = X.Eval(i); return x != null && Set.Any(o => AttributeValues.Equal(x, o.Eval(i))); }
    }
    internal sealed class FuncCond : Cond
    {
        public string Func; public List<Operand> Args;
        public override bool Eval(Item i)
        {
            var a = Args[0].Eval(i);
            switch (Func)
            {
                case "attribute_exists": return a != null;
                case "attribute_not_exists": return a == null;
                case "begins_with": { var b = Args[1].Eval(i); return a?.S != null && b?.S != null && a.S.StartsWith(b.S, StringComparison.Ordinal); }
                default: { var b = Args[1].Eval(i); return a?.S != null && b?.S != null && a.S.Contains(b.S); } // contains
            }
        }
    }

    internal sealed class UpdateAction
    {
        public string Kind;      // SET, ADD, REMOVE
        public string Path;
        public Operand A, B;     // SET: A [op B]
        public string Op;        // "+", "-" or null
        public Operand IfNotExistsDefault; // SET path = if_not_exists(A, default)
    }

    // ------------------------------------------------------------------ parser

    /// <summary>Parses the request expressions; placeholders are resolved through the context.</summary>
    internal sealed class ExpressionParser
    {
        readonly List<string> tokens = new List<string>();
        readonly ExpressionContext ctx;
        readonly string source;
        int pos;

        ExpressionParser(string text, ExpressionContext ctx)
        {
            this.ctx = ctx; source = text;
            Tokenize(text);
        }

        AmazonDynamoDBException Syntax(string near) =>
            new AmazonDynamoDBException("Invalid expression: Syntax error; token: \"" + (near ?? "<EOF>") + "\", near: \"" + source + "\"");

        void Tokenize(string s)
        {
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '<' && i + 1 < s.Length && (s[i + 1] == '=' || s[i + 1] == '>')) { tokens.Add(s.Substring(i, 2)); i += 2; continue; }
                if (c == '>' && i + 1 < s.Length && s[i + 1] == '=') { tokens.Add(">="); i += 2; continue; }
                if ("=<>(),+-".IndexOf(c) >= 0) { tokens.Add(c.ToString()); i++; continue; }
                // Dots and brackets are not accepted, so nested document paths such as a.b or a[0]
                // raise a syntax error here, though the service resolves them.
                if (c == '#' || c == ':' || char.IsLetterOrDigit(c) || c == '_')
                {
                    int st = i; i++;
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_')) i++;
                    tokens.Add(s.Substring(st, i - st));
                    continue;
                }
                throw Syntax(c.ToString());
            }
        }

        string Peek => pos < tokens.Count ? tokens[pos] : null;
        bool IsKeyword(string kw) => Peek != null && string.Equals(Peek, kw, StringComparison.OrdinalIgnoreCase);
        string Next() { if (pos >= tokens.Count) throw Syntax(null); return tokens[pos++]; }
        void Expect(string t) { var n = Next(); if (!string.Equals(n, t, StringComparison.OrdinalIgnoreCase)) throw Syntax(n); }
        void End() { if (pos < tokens.Count) throw Syntax(tokens[pos]); }

        /// <summary>
        /// Only these nine words are refused as bare attribute names. The service reserves several
        /// hundred words, such as NAME or STATUS, which must then be written through a #
        /// placeholder.
        /// </summary>
        static readonly string[] Keywords = { "AND", "OR", "NOT", "BETWEEN", "IN", "SET", "ADD", "REMOVE", "DELETE" };

        string PathName()
        {
            var t = Next();
            if (t.StartsWith(":") || Keywords.Contains(t.ToUpperInvariant()) || "=<>(),+-".Contains(t[0]) || t == "<=" || t == ">=" || t == "<>")
                throw Syntax(t);
            return ctx.Name(t);
        }

        Operand ParseOperand()
        {
            var t = Peek;
            if (t == null) throw Syntax(null);
            if (t.StartsWith(":")) { pos++; return new ValueOperand { Value = ctx.Value(t) }; }
            return new PathOperand { Name = PathName() };
        }

        Cond ParseOr()
        {
            var l = ParseAnd();
            while (IsKeyword("OR")) { pos++; l = new OrCond { L = l, R = ParseAnd() }; }
            return l;
        }

        Cond ParseAnd()
        {
            var l = ParseNot();
            while (IsKeyword("AND")) { pos++; l = new AndCond { L = l, R = ParseNot() }; }
            return l;
        }

        Cond ParseNot()
        {
            if (IsKeyword("NOT")) { pos++; return new NotCond { C = ParseNot() }; }
            return ParsePrimary();
        }

        /// <summary>
        /// The service's attribute_type and size functions are not parsed here, so an expression
        /// using them fails as a syntax error.
        /// </summary>
        static readonly string[] Functions = { "attribute_exists", "attribute_not_exists", "begins_with", "contains" };

        Cond ParsePrimary()
        {
            if (Peek == "(") { pos++; var c = ParseOr(); Expect(")"); return c; }
            if (Peek != null && Functions.Contains(Peek) && pos + 1 < tokens.Count && tokens[pos + 1] == "(")
            {
                var f = Next(); Expect("(");
                var args = new List<Operand> { ParseOperand() };
                while (Peek == ",") { pos++; args.Add(ParseOperand()); }
                Expect(")");
                int want = f.StartsWith("attribute_") ? 1 : 2;
                if (args.Count != want || !(args[0] is PathOperand))
                    throw new AmazonDynamoDBException("Invalid ConditionExpression: Incorrect number of operands for operator or function; operator or function: " + f + ", number of operands: " + args.Count);
                return new FuncCond { Func = f, Args = args };
            }
            var a = ParseOperand();
            if (IsKeyword("BETWEEN"))
            {
                pos++; var lo = ParseOperand(); Expect("AND"); var hi = ParseOperand();
                return new BetweenCond { X = a, Lo = lo, Hi = hi };
            }
            if (IsKeyword("IN"))
            {
                pos++; Expect("(");
                var set = new List<Operand> { ParseOperand() };
                while (Peek == ",") { pos++; set.Add(ParseOperand()); }
                Expect(")");
                return new InCond { X = a, Set = set };
            }
            var op = Next();
            if (op != "=" && op != "<>" && op != "<" && op != "<=" && op != ">" && op != ">=") throw Syntax(op);
            return new CmpCond { Op = op, A = a, B = ParseOperand() };
        }

        public static Cond Condition(string text, ExpressionContext ctx)
        {
            var p = new ExpressionParser(text, ctx);
            var c = p.ParseOr();
            p.End();
            return c;
        }

        public static List<string> Projection(string text, ExpressionContext ctx)
        {
            var p = new ExpressionParser(text, ctx);
            var list = new List<string> { p.PathName() };
            while (p.Peek == ",") { p.pos++; list.Add(p.PathName()); }
            p.End();
            return list;
        }

        public static List<UpdateAction> Update(string text, ExpressionContext ctx)
        {
            var p = new ExpressionParser(text, ctx);
            var actions = new List<UpdateAction>();
            var seen = new HashSet<string>();
            if (p.Peek == null) throw p.Syntax(null);
            while (p.Peek != null)
            {
                var clause = p.Next().ToUpperInvariant();
                if (!seen.Add(clause)) throw new AmazonDynamoDBException("Invalid UpdateExpression: The \"" + clause + "\" section can only be used once in an update expression;");
                do
                {
                    // A DELETE clause falls through to the final syntax error here, while the
                    // service accepts DELETE for removing elements from a set.
                    if (clause == "SET")
                    {
                        var a = new UpdateAction { Kind = "SET", Path = p.PathName() };
                        p.Expect("=");
                        if (p.Peek == "if_not_exists")
                        {
                            p.pos++; p.Expect("("); a.A = new PathOperand { Name = p.PathName() }; p.Expect(","); a.IfNotExistsDefault = p.ParseOperand(); p.Expect(")");
                        }
                        else a.A = p.ParseOperand();
                        if (p.Peek == "+" || p.Peek == "-") { a.Op = p.Next(); a.B = p.ParseOperand(); }
                        actions.Add(a);
                    }
                    else if (clause == "ADD")
                    {
                        var a = new UpdateAction { Kind = "ADD", Path = p.PathName() };
                        a.A = p.ParseOperand();
                        if (!(a.A is ValueOperand)) throw p.Syntax(p.Peek);
                        actions.Add(a);
                    }
                    else if (clause == "REMOVE")
                        actions.Add(new UpdateAction { Kind = "REMOVE", Path = p.PathName() });
                    else throw p.Syntax(clause);
                    if (p.Peek == ",") { p.pos++; continue; }
                    break;
                } while (true);
            }
            var paths = actions.GroupBy(a => a.Path).FirstOrDefault(g => g.Count() > 1);
            if (paths != null)
                throw new AmazonDynamoDBException("Invalid UpdateExpression: Two document paths overlap with each other; must remove or rewrite one of these paths; path one: [" + paths.Key + "], path two: [" + paths.Key + "]");
            return actions;
        }
    }
}
