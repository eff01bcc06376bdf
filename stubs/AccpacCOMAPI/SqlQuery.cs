// Part of the stand-in for Sage 300's COM API: the SQL that the query view CS0120 runs over the
// tables of the company file. It handles only what the program sends: a list of columns, or of
// ISNULL(AVG([column]),default), from one table, with a WHERE of =, >= and <= comparisons joined by
// AND. Dates are compared as yyyyMMdd numbers, as the company file stores them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace AccpacCOMAPI
{
    internal static class SqlQuery
    {
        private static readonly Regex Statement = new Regex(
            @"^\s*SELECT\s+(?<columns>.+?)\s+FROM\s+\[(?<table>\w+)\](?:\s+WHERE\s+(?<where>.+?))?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static readonly Regex Column = new Regex(
            @"ISNULL\(AVG\(\[(?<average>\w+)\]\)\s*,\s*(?<default>[-\d.]+)\)|\[(?<name>\w+)\]", RegexOptions.IgnoreCase);

        private static readonly Regex Condition = new Regex(
            @"\[(?<name>\w+)\]\s*(?<op>>=|<=|=)\s*(?:'(?<text>(?:[^']|'')*)'|(?<number>-?[\d.]+))");

        public static List<string[]> Run(XElement database, string sql, out List<string> columns)
        {
            var statement = Statement.Match(sql ?? string.Empty);
            if (!statement.Success)
                throw new NotSupportedException("The query view does not handle this SQL: " + sql);

            var where = statement.Groups["where"].Value;
            var conditions = Condition.Matches(where).Cast<Match>().ToList();
            if (!Regex.IsMatch(Condition.Replace(where, string.Empty), @"^(\s*AND\s*)*$", RegexOptions.IgnoreCase) ||
                (conditions.Count == 0 && where.Trim().Length > 0))
                throw new NotSupportedException("The query view does not handle this WHERE clause: " + where);

            var rows = database.Elements(statement.Groups["table"].Value)
                .Where(row => conditions.All(c => Holds(row, c)))
                .ToList();

            var selected = Column.Matches(statement.Groups["columns"].Value).Cast<Match>().ToList();
            columns = selected.Select(c => c.Value).ToList();
            if (selected.All(c => c.Groups["average"].Success))
            {
                // Aggregates give one row, with the default where no row matched.
                return new List<string[]>
                {
                    selected.Select(c => rows.Count == 0
                            ? c.Groups["default"].Value
                            : rows.Average(r => Number((string)r.Attribute(c.Groups["average"].Value)))
                                .ToString(CultureInfo.InvariantCulture))
                        .ToArray()
                };
            }
            if (selected.Any(c => c.Groups["average"].Success))
                throw new NotSupportedException("The query view does not mix columns and aggregates.");

            return rows.Select(r => selected.Select(c => (string)r.Attribute(c.Groups["name"].Value) ?? string.Empty).ToArray())
                .ToList();
        }

        private static decimal Number(string value)
        {
            return decimal.Parse(value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        private static bool Holds(XElement row, Match condition)
        {
            var stored = (string)row.Attribute(condition.Groups["name"].Value) ?? string.Empty;
            var order = condition.Groups["text"].Success
                ? string.CompareOrdinal(stored, condition.Groups["text"].Value.Replace("''", "'"))
                : Number(stored).CompareTo(Number(condition.Groups["number"].Value));
            switch (condition.Groups["op"].Value)
            {
                case ">=": return order >= 0;
                case "<=": return order <= 0;
                default: return order == 0;
            }
        }
    }
}
