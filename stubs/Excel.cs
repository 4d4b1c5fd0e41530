// Stand-in for Excel, a host program that isn't on this machine and whose interop assembly no
// registry serves: only what the program's label, invoice and manifest exports call. A workbook
// opened from a template starts with one empty sheet (the template's own cells are not read) and
// keeps the values and fill colours set on its cells. ExportAsFixedFormat writes a real PDF, one
// text line per row that holds anything: the row number, then its cells in column order, a fill
// colour beside its value. SaveAs writes the same rows as tab-separated text.
// The PDF starts with the line "#!/usr/bin/env xdg-open" and is marked executable: under Mono,
// Process.Start of a file that isn't executable always fails, while this one is handed to the
// desktop's opener, as Windows hands a PDF to its viewer. PDF readers skip that line.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFileFormat { xlExcel8 = 56 }

    public enum XlSaveAsAccessMode { xlNoChange = 1 }

    public enum XlFixedFormatType { xlTypePDF = 0 }

    public abstract class ExcelHost
    {
        public Application Application { get { return (Application)this; } }
    }

    public class Application : ExcelHost
    {
        public Workbooks Workbooks { get; } = new Workbooks();
        public bool DisplayAlerts { get; set; } = true;

        public void Quit()
        {
            foreach (Workbook book in Workbooks.OpenBooks.ToList()) book.Close();
        }
    }

    public class Workbooks
    {
        internal readonly List<Workbook> OpenBooks = new List<Workbook>();

        /// <summary>Throws as Excel does when the file is missing.</summary>
        public Workbook Open(string Filename)
        {
            File.OpenRead(Filename).Dispose();
            Workbook book = new Workbook(this);
            OpenBooks.Add(book);
            return book;
        }
    }

    public class Sheets
    {
        readonly Worksheet[] sheets = { new Worksheet() };

        public Worksheet this[int index] { get { return sheets[index - 1]; } }
    }

    public class Workbook
    {
        const int LinesPerPage = 60;
        readonly Workbooks owner;

        internal Workbook(Workbooks owner)
        {
            this.owner = owner;
        }

        public Sheets Sheets { get; } = new Sheets();

        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
                           object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode,
                           object ConflictResolution, object AddToMru, object TextCodepage,
                           object TextVisualLayout, object Local)
        {
            File.WriteAllLines((string)Filename, Sheets[1].Lines("\t"));
        }

        public void ExportAsFixedFormat(XlFixedFormatType Type, object Filename, object Quality = null,
                                        object IncludeDocProperties = null, object IgnorePrintAreas = null,
                                        object From = null, object To = null, object OpenAfterPublish = null,
                                        object FixedFormatExtClassPtr = null)
        {
            List<string> lines = Sheets[1].Lines(" | ");
            int pages = Math.Max(1, (lines.Count + LinesPerPage - 1) / LinesPerPage);
            // Courier at 10 points is 6 points a character: the page is made as wide as the longest line.
            int width = Math.Max(612, 72 + 6 * lines.Select(l => l.Length).DefaultIfEmpty(0).Max());
            StringBuilder pdf = new StringBuilder("#!/usr/bin/env xdg-open\n%PDF-1.4\n");
            List<int> offsets = new List<int>();
            Action<string> add = body =>
            {
                offsets.Add(pdf.Length);
                pdf.Append(offsets.Count + " 0 obj\n" + body + "\nendobj\n");
            };
            add("<< /Type /Catalog /Pages 2 0 R >>");
            add("<< /Type /Pages /Kids [" + string.Join(" ", Enumerable.Range(0, pages).Select(p => (4 + 2 * p) + " 0 R")) +
                "] /Count " + pages + " >>");
            add("<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>");
            for (int p = 0; p < pages; p++)
            {
                add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + width + " 792] /Resources << /Font << /F1 3 0 R >> >> /Contents " +
                    (5 + 2 * p) + " 0 R >>");
                string text = "BT /F1 10 Tf 12 TL 36 768 Td" + string.Concat(lines.Skip(p * LinesPerPage).Take(LinesPerPage)
                    .Select(l => " (" + l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") '")) + " ET";
                add("<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 " + (offsets.Count + 1) + "\n0000000000 65535 f \n");
            foreach (int offset in offsets) pdf.Append(offset.ToString("D10") + " 00000 n \n");
            pdf.Append("trailer\n<< /Size " + (offsets.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            // One byte a character, so the offsets above are byte offsets; WinAnsi matches Latin-1 there.
            File.WriteAllBytes((string)Filename, pdf.ToString().Select(c => c < 256 ? (byte)c : (byte)'?').ToArray());
            Process.Start(new ProcessStartInfo("chmod", "+x \"" + Filename + "\"") { UseShellExecute = false }).WaitForExit();
        }

        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            owner.OpenBooks.Remove(this);
        }
    }

    public class Worksheet
    {
        readonly SortedDictionary<int, SortedDictionary<int, Range>> rows = new SortedDictionary<int, SortedDictionary<int, Range>>();
        Range selected;

        public Worksheet Cells { get { return this; } }

        /// <summary>Reading gives the cell; assigning sets its value.</summary>
        public object this[int row, int column]
        {
            get
            {
                if (!rows.ContainsKey(row)) rows[row] = new SortedDictionary<int, Range>();
                if (!rows[row].ContainsKey(column)) rows[row][column] = new Range(r => selected = r);
                return rows[row][column];
            }
            set { ((Range)this[row, column]).Value = value; }
        }

        /// <summary>
        /// Puts the clipboard's text at the selected cell; an image does not come back from the
        /// clipboard under Mono, so anything else marks the cell "[imagen]".
        /// </summary>
        public void Paste()
        {
            selected.Value = Clipboard.ContainsText() ? Clipboard.GetText() : "[imagen]";
        }

        internal List<string> Lines(string separator)
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<int, SortedDictionary<int, Range>> row in rows)
            {
                List<int> used = row.Value.Where(c => c.Value.Value != null || c.Value.Interior.Color != null).Select(c => c.Key).ToList();
                if (used.Count == 0) continue;
                lines.Add(row.Key + separator + string.Join(separator, Enumerable.Range(1, used.Max())
                    .Select(c => row.Value.ContainsKey(c) ? row.Value[c].ToString() : "")));
            }
            return lines;
        }
    }

    public class Range
    {
        readonly Action<Range> select;

        internal Range(Action<Range> select)
        {
            this.select = select;
        }

        public object Value { get; set; }
        public Interior Interior { get; } = new Interior();

        public void Select()
        {
            select(this);
        }

        public override string ToString()
        {
            return Convert.ToString(Value) + (Interior.Color == null ? "" : " [" + ColorTranslator.FromOle(Convert.ToInt32(Interior.Color)).Name + "]");
        }
    }

    public class Interior
    {
        public object Color { get; set; }
    }
}
