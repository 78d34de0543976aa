/*
 * Reads all the text once in the constructor: the first non-blank line becomes a name-to-index map
 * that every later row shares, and each row keeps its raw split fields. Lookups go through that
 * map, and the typed getters parse the field text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Util
{
    /// <summary>
    /// Reads a separated text table: the first line names the columns, each further non-empty line
    /// is a row. Rows are read by column name, so the column order does not matter. A column that
    /// the file lacks reads as empty; a value that does not parse throws.
    /// </summary>
    public class CTxtParser
    {
        public class CRow
        {
            private Dictionary<string, int> m_Columns;
            private string[] m_Values;

            public CRow(Dictionary<string, int> Columns, string[] Values)
            {
                m_Columns = Columns;
                m_Values = Values;
            }

            public string ToS(string Column)
            {
                int Idx;
                // A name the header lacks, or a row with fewer fields than the header, reads as
                // empty; e.g. header a,b,c with row 1,2 gives empty for c.
                if (!m_Columns.TryGetValue(Column, out Idx) || Idx >= m_Values.Length)
                    return string.Empty;
                return m_Values[Idx];
            }

            /// <summary>
            /// Empty reads as 0; other text parses with the invariant culture and throws on bad or
            /// out-of-range text, such as 300 for a byte.
            /// </summary>
            public byte ToByte(string Column) { string S = ToS(Column); return S.Length == 0 ? (byte)0 : byte.Parse(S, CultureInfo.InvariantCulture); }
            public ushort ToUI16(string Column) { string S = ToS(Column); return S.Length == 0 ? (ushort)0 : ushort.Parse(S, CultureInfo.InvariantCulture); }
            public uint ToUI32(string Column) { string S = ToS(Column); return S.Length == 0 ? 0u : uint.Parse(S, CultureInfo.InvariantCulture); }
            public float ToF(string Column) { string S = ToS(Column); return S.Length == 0 ? 0f : float.Parse(S, CultureInfo.InvariantCulture); }
        }

        private List<CRow> m_Rows = new List<CRow>();

        public CTxtParser(StreamReader Reader, char Separator)
        {
            Dictionary<string, int> Columns = null;
            string Line;
            while ((Line = Reader.ReadLine()) != null)
            {
                Line = Line.TrimEnd('\r');
                if (Line.Trim().Length == 0)
                    continue;

                // Fields are not trimmed here; only header names are.
                string[] Values = Line.Split(Separator);
                if (Columns == null)
                {
                    Columns = new Dictionary<string, int>();
                    for (int i = 0; i < Values.Length; ++i)
                    {
                        // Strips a leading byte order mark from the name; when a name repeats, the
                        // first column keeps it.
                        string Name = Values[i].Trim().TrimStart('\uFEFF');
                        if (!Columns.ContainsKey(Name))
                            Columns.Add(Name, i);
                    }
                    continue;
                }
                m_Rows.Add(new CRow(Columns, Values));
            }
        }

        public int Count { get { return m_Rows.Count; } }

        public CRow this[int Row] { get { return m_Rows[Row]; } }
    }
}
