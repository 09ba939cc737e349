// Stand-in for Excel's COM interop (Microsoft.Office.Interop.Excel). Excel is a host program that
// cannot be had here: this is a plain stand-in that lets RalsaTec's code run, with only the members
// that it uses. Workbooks, sheets and cells live in memory; opening and saving a workbook file needs
// Excel and is refused with NotSupportedException. The objects are no COM objects, so
// Marshal.ReleaseComObject refuses them too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>The access mode that SaveAs gives a workbook.</summary>
    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    /// <summary>The kind of cells that SpecialCells finds.</summary>
    public enum XlCellType
    {
        xlCellTypeLastCell = 11
    }

    /// <summary>An Excel instance.</summary>
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks();
        }

        public bool Visible { get; set; }

        public bool DisplayAlerts { get; set; }

        public Workbooks Workbooks { get; }

        /// <summary>Closes all workbooks.</summary>
        public void Quit()
        {
            Workbooks.Lijst.Clear();
        }
    }

    /// <summary>The open workbooks of an instance.</summary>
    public class Workbooks
    {
        internal readonly List<Workbook> Lijst = new List<Workbook>();

        /// <summary>A new workbook with one sheet.</summary>
        public Workbook Add(object Template = null)
        {
            var werkboek = new Workbook(this);
            werkboek.Sheets.Add();
            Lijst.Add(werkboek);
            return werkboek;
        }

        public Workbook Open(string Filename)
        {
            throw new NotSupportedException("Excel is not available here: the workbook " + Filename + " cannot be opened.");
        }
    }

    /// <summary>A workbook: its sheets.</summary>
    public class Workbook
    {
        private readonly Workbooks _werkboeken;

        internal Workbook(Workbooks werkboeken)
        {
            _werkboeken = werkboeken;
            Sheets = new Sheets();
        }

        public Sheets Sheets { get; }

        public Sheets Worksheets => Sheets;

        public void SaveAs(object Filename, object FileFormat = null, object Password = null, object WriteResPassword = null,
            object ReadOnlyRecommended = null, object CreateBackup = null, XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange,
            object ConflictResolution = null, object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null, object Local = null)
        {
            throw new NotSupportedException("Excel is not available here: the workbook cannot be saved as " + Filename + ".");
        }

        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            _werkboeken.Lijst.Remove(this);
        }
    }

    /// <summary>The sheets of a workbook, counted from 1 or found by name.</summary>
    public class Sheets : IEnumerable
    {
        private readonly List<Worksheet> _bladen = new List<Worksheet>();
        private int _gemaakt;

        public int Count => _bladen.Count;

        /// <summary>The same as get_Item (named apart, since the indexer would take get_Item's name).</summary>
        [IndexerName("Blad")]
        public dynamic this[object Index] => get_Item(Index);

        public dynamic get_Item(object Index)
        {
            var blad = Index is string naam
                ? _bladen.FirstOrDefault(b => string.Equals(b.Name, naam, StringComparison.OrdinalIgnoreCase))
                : Convert.ToInt32(Index) is int nummer && nummer >= 1 && nummer <= _bladen.Count ? _bladen[nummer - 1] : null;
            if (blad == null)
            {
                throw new COMException("Invalid index: " + Index, unchecked((int)0x8002000B));
            }
            return blad;
        }

        /// <summary>A new sheet, before or after the given one, else before the first.</summary>
        public dynamic Add(object Before = null, object After = null, object Count = null, object Type = null)
        {
            _gemaakt++;
            var blad = new Worksheet(this) { Name = "Blad" + _gemaakt };
            int plaats = After is Worksheet na ? _bladen.IndexOf(na) + 1 : Before is Worksheet voor ? _bladen.IndexOf(voor) : 0;
            _bladen.Insert(plaats, blad);
            return blad;
        }

        internal void Verwijder(Worksheet blad) => _bladen.Remove(blad);

        public IEnumerator GetEnumerator() => _bladen.GetEnumerator();
    }

    /// <summary>A sheet: its name and its cells.</summary>
    public class Worksheet
    {
        private readonly Sheets _bladen;
        internal readonly Dictionary<(int Rij, int Kolom), object> Waarden = new Dictionary<(int, int), object>();

        internal Worksheet(Sheets bladen)
        {
            _bladen = bladen;
        }

        public string Name { get; set; }

        /// <summary>All cells of the sheet, counted from row 1, column 1.</summary>
        public Range Cells => new Range(this, 1, 1, 1048576, 16384);

        /// <summary>The cells from the first to the last that hold a value (A1 on an empty sheet).</summary>
        public Range UsedRange
        {
            get
            {
                if (Waarden.Count == 0)
                {
                    return new Range(this, 1, 1, 1, 1);
                }
                int eersteRij = Waarden.Keys.Min(c => c.Rij), eersteKolom = Waarden.Keys.Min(c => c.Kolom);
                return new Range(this, eersteRij, eersteKolom,
                    Waarden.Keys.Max(c => c.Rij) - eersteRij + 1, Waarden.Keys.Max(c => c.Kolom) - eersteKolom + 1);
            }
        }

        public void Delete() => _bladen.Verwijder(this);
    }

    /// <summary>
    /// A block of cells of a sheet. Indexing counts from its first cell; enumerating gives its cells
    /// row by row, or its rows when it came from Rows. Value is the value of its first cell.
    /// </summary>
    public class Range : IEnumerable
    {
        private readonly Worksheet _blad;
        private readonly int _rijen;
        private readonly int _kolommen;
        private readonly bool _perRij;

        internal Range(Worksheet blad, int rij, int kolom, int rijen, int kolommen, bool perRij = false)
        {
            _blad = blad;
            Row = rij;
            Column = kolom;
            _rijen = rijen;
            _kolommen = kolommen;
            _perRij = perRij;
        }

        public int Row { get; }

        public int Column { get; }

        public Range Cells => new Range(_blad, Row, Column, _rijen, _kolommen);

        public Range Rows => new Range(_blad, Row, Column, _rijen, _kolommen, true);

        /// <summary>The cell at a row and column counted from this block's first cell; setting it sets its value.</summary>
        public dynamic this[object RowIndex, object ColumnIndex]
        {
            get => Cel(RowIndex, ColumnIndex);
            set => Cel(RowIndex, ColumnIndex).Value = value is Range bron ? bron.Value : (object)value;
        }

        public object Value
        {
            get
            {
                return _blad.Waarden.TryGetValue((Row, Column), out var waarde) ? waarde : null;
            }
            set
            {
                if (value == null) _blad.Waarden.Remove((Row, Column));
                else _blad.Waarden[(Row, Column)] = value;
            }
        }

        public object Value2
        {
            get => Value;
            set => Value = value;
        }

        /// <summary>The last cell: the last used row and column of the sheet.</summary>
        public Range SpecialCells(XlCellType Type, object Value = null)
        {
            var gebruikt = _blad.UsedRange;
            return new Range(_blad, gebruikt.Row + gebruikt._rijen - 1, gebruikt.Column + gebruikt._kolommen - 1, 1, 1);
        }

        public IEnumerator GetEnumerator()
        {
            for (int rij = Row; rij < Row + _rijen; rij++)
            {
                if (_perRij)
                {
                    yield return new Range(_blad, rij, Column, 1, _kolommen);
                    continue;
                }
                for (int kolom = Column; kolom < Column + _kolommen; kolom++)
                {
                    yield return new Range(_blad, rij, kolom, 1, 1);
                }
            }
        }

        private Range Cel(object rij, object kolom) => new Range(_blad, Row + Convert.ToInt32(rij) - 1, Column + Convert.ToInt32(kolom) - 1, 1, 1);
    }
}
