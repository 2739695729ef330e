// Stands in for AutoCAD's hatches and tables (Autodesk.AutoCAD.DatabaseServices Hatch, Table, CellRange).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using NetTopologySuite.Geometries;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum HatchPatternType { UserDefined = 0, PreDefined = 1, CustomDefined = 2 }
    [Flags] public enum HatchLoopTypes { Default = 0, External = 1, Polyline = 2, Derived = 4, Textbox = 8, Outermost = 16 }

    public class Hatch : Entity
    {
        internal const string Dxf = "HATCH";
        internal HatchPatternType patternType = HatchPatternType.PreDefined; internal string patternName = "ANSI31";
        internal bool associative; internal double elevation;
        internal List<(HatchLoopTypes, List<Point3d>)> loops = new List<(HatchLoopTypes, List<Point3d>)>();
        public Hatch() { }
        public bool Associative { get => associative; set => associative = value; }
        public double Elevation { get => elevation; set => elevation = value; }
        public void SetHatchPattern(HatchPatternType patType, string patName) { patternType = patType; patternName = patName; }
        /// <summary>Adds a boundary loop traced from closed curves.</summary>
        public void AppendLoop(HatchLoopTypes loopType, ObjectIdCollection dbObjIds)
        {
            foreach (ObjectId id in dbObjIds)
            {
                if (!(id.Obj is Curve c)) throw new AcException(ErrorStatus.InvalidInput);
                // Each curve is sampled to 32 points here, so arcs and splines become straight
                // chords and Area only approximates the true area; an AutoCAD hatch keeps its
                // boundary edges as exact lines, arcs and splines.
                var pts = c.Sample(32);
                if (pts.Count > 1 && pts[0].DistanceTo(pts[pts.Count - 1]) < 1e-9) pts.RemoveAt(pts.Count - 1);
                loops.Add((loopType, pts));
            }
        }
        /// <summary>
        /// This does nothing in this stub; in AutoCAD it computes the pattern lines the hatch
        /// shows. Area here is taken from the boundary loops alone.
        /// </summary>
        public void EvaluateHatch(bool underEstimateNumLines) { }
        NtsGeometry Region(GeometryFactory gf)
        {
            NtsGeometry g = gf.CreatePolygon();
            foreach (var (_, pts) in loops)
            {
                if (pts.Count < 3) continue;
                var ring = pts.Select(p => new Coordinate(p.X, p.Y)).ToList(); ring.Add(ring[0]);
                g = g.SymmetricDifference(gf.CreatePolygon(ring.ToArray()).Buffer(0));
            }
            return g;
        }
        public double Area => Region(new GeometryFactory()).Area;
        internal override List<Point3d> ExtentPoints() => loops.SelectMany(l => l.Item2).ToList();
        internal override void Transform(Matrix3d m) { foreach (var l in loops) for (int i = 0; i < l.Item2.Count; i++) l.Item2[i] = m.Apply(l.Item2[i]); }
        internal override NtsGeometry Shape(GeometryFactory gf) => Region(gf);
        internal override string Describe() => "pattern=" + patternName + " loops=" + loops.Count + " area=" + F(Area);
    }

    public enum CellAlignment { TopLeft = 1, TopCenter = 2, TopRight = 3, MiddleLeft = 4, MiddleCenter = 5, MiddleRight = 6, BottomLeft = 7, BottomCenter = 8, BottomRight = 9 }
    public enum CellMargins { Top = 1, Left = 2, Bottom = 4, Right = 8 }

    public class CellRange
    {
        readonly Table table;
        internal CellRange(Table t, int r1, int c1, int r2, int c2) { table = t; TopRow = r1; LeftColumn = c1; BottomRow = r2; RightColumn = c2; }
        public int TopRow { get; }
        public int LeftColumn { get; }
        public int BottomRow { get; }
        public int RightColumn { get; }
        public Cell this[int row, int column] => new Cell(table, row, column);
        public static CellRange Create(Table table, int topRow, int leftColumn, int bottomRow, int rightColumn) => new CellRange(table, topRow, leftColumn, bottomRow, rightColumn);
    }

    public class Table : Entity
    {
        internal const string Dxf = "ACAD_TABLE";
        internal class CellData { public string Text = ""; public double TextHeight = 0.18; public CellAlignment Alignment = CellAlignment.TopLeft; public Colors.Color Background; public double[] Margins = new double[4]; public ObjectId Block; public bool AutoScale = true; }
        internal List<List<CellData>> cells = new List<List<CellData>>();
        internal List<double> rowHeights = new List<double>(), colWidths = new List<double>();
        internal List<(int, int, int, int)> merged = new List<(int, int, int, int)>();
        internal Point3d position; internal ObjectId tableStyle;
        public Table() { SetSize(1, 1); }

        public ObjectId TableStyle { get => tableStyle; set => tableStyle = value; }
        public Point3d Position { get => position; set => position = value; }
        public int NumRows { get => rowHeights.Count; set => SetSize(value, NumColumns); }
        public int NumColumns { get => colWidths.Count; set => SetSize(NumRows, value); }
        public double Width => colWidths.Sum();
        public double Height => rowHeights.Sum();

        public void SetSize(int rows, int columns)
        {
            if (rows < 1 || columns < 1) throw new AcException(ErrorStatus.InvalidInput);
            while (rowHeights.Count < rows) { rowHeights.Add(rowHeights.Count > 0 ? rowHeights[rowHeights.Count - 1] : 0.5); cells.Add(new List<CellData>()); }
            while (rowHeights.Count > rows) { rowHeights.RemoveAt(rowHeights.Count - 1); cells.RemoveAt(cells.Count - 1); }
            while (colWidths.Count < columns) colWidths.Add(colWidths.Count > 0 ? colWidths[colWidths.Count - 1] : 2.5);
            while (colWidths.Count > columns) colWidths.RemoveAt(colWidths.Count - 1);
            foreach (var r in cells) { while (r.Count < columns) r.Add(new CellData()); while (r.Count > columns) r.RemoveAt(r.Count - 1); }
        }

        internal CellData At(int row, int col)
        {
            if (row < 0 || row >= NumRows || col < 0 || col >= NumColumns) throw new AcException(ErrorStatus.InvalidIndex);
            return cells[row][col];
        }
        public void SetTextString(int row, int column, string value) => At(row, column).Text = value ?? "";
        public string TextString(int row, int column) => At(row, column).Text;
        public void SetTextHeight(int row, int column, double height) => At(row, column).TextHeight = height;
        public void SetAlignment(int row, int column, CellAlignment alignment) => At(row, column).Alignment = alignment;
        public void SetMargin(int row, int column, CellMargins nMargin, double value) { var c = At(row, column); for (int i = 0; i < 4; i++) if (((int)nMargin & (1 << i)) != 0) c.Margins[i] = value; }
        public void SetColumnWidth(double width) { for (int i = 0; i < colWidths.Count; i++) colWidths[i] = width; }
        public void SetColumnWidth(int col, double width) { At(0, col); colWidths[col] = width; }
        public void SetRowHeight(double height) { for (int i = 0; i < rowHeights.Count; i++) rowHeights[i] = height; }
        public void SetRowHeight(int row, double height) { At(row, 0); rowHeights[row] = height; }
        public void MergeCells(CellRange range) { At(range.TopRow, range.LeftColumn); At(range.BottomRow, range.RightColumn); merged.Add((range.TopRow, range.LeftColumn, range.BottomRow, range.RightColumn)); }
        /// <summary>Rows grow to fit their tallest text with its margins.</summary>
        public void GenerateLayout()
        {
            for (int r = 0; r < NumRows; r++)
            {
                double need = cells[r].Max(c => c.TextHeight * (c.Text.Split('\n').Length) * 5.0 / 3.0 + c.Margins[0] + c.Margins[2]);
                if (rowHeights[r] < need) rowHeights[r] = need;
            }
        }

        public CellRange Cells => new CellRange(this, 0, 0, NumRows - 1, NumColumns - 1);
        public RowsCollection Rows => new RowsCollection(this);
        public ColumnsCollection Columns => new ColumnsCollection(this);

        internal override List<Point3d> ExtentPoints() => new List<Point3d> { position, new Point3d(position.X + Width, position.Y - Height, position.Z) };
        internal override void Transform(Matrix3d m)
        {
            double f = m.ScaleFactor; position = m.Apply(position);
            for (int i = 0; i < rowHeights.Count; i++) rowHeights[i] *= f;
            for (int i = 0; i < colWidths.Count; i++) colWidths[i] *= f;
            foreach (var r in cells) foreach (var c in r) c.TextHeight *= f;
        }
        internal override NtsGeometry Shape(GeometryFactory gf)
        {
            double x0 = position.X, y0 = position.Y, x1 = x0 + Width, y1 = y0 - Height;
            return gf.CreatePolygon(new[] { new Coordinate(x0, y1), new Coordinate(x1, y1), new Coordinate(x1, y0), new Coordinate(x0, y0), new Coordinate(x0, y1) });
        }
        internal override string Describe() =>
            "at " + F(position) + " rows=" + NumRows + " columns=" + NumColumns +
            string.Concat(cells.Select((r, i) => "\n    | " + string.Join(" | ", r.Select(c => c.Text.Replace("\n", "\\n") + (c.Background != null ? " [bg " + c.Background + "]" : ""))) + " |"));
    }

    public class Cell
    {
        readonly Table t; readonly int r, c;
        internal Cell(Table t, int r, int c) { this.t = t; this.r = r; this.c = c; t.At(r, c); }
        public string TextString { get => t.At(r, c).Text; set => t.At(r, c).Text = value ?? ""; }
        public double? TextHeight { get => t.At(r, c).TextHeight; set { if (value.HasValue) t.At(r, c).TextHeight = value.Value; } }
        public CellAlignment? Alignment { get => t.At(r, c).Alignment; set { if (value.HasValue) t.At(r, c).Alignment = value.Value; } }
        public Colors.Color BackgroundColor { get => t.At(r, c).Background; set => t.At(r, c).Background = value; }
        /// <summary>The block shown in the cell (a legend swatch).</summary>
        public ObjectId BlockTableRecordId { get => t.At(r, c).Block; set => t.At(r, c).Block = value; }
        public CellContentsCollection Contents => new CellContentsCollection(t.At(r, c));
    }
    public class Row
    {
        readonly Table t; readonly int r;
        internal Row(Table t, int r) { this.t = t; this.r = r; t.At(r, 0); }
        public double Height { get => t.rowHeights[r]; set => t.rowHeights[r] = value; }
        public double? TextHeight { get => t.cells[r][0].TextHeight; set { if (value.HasValue) foreach (var c in t.cells[r]) c.TextHeight = value.Value; } }
        public CellAlignment? Alignment { get => t.cells[r][0].Alignment; set { if (value.HasValue) foreach (var c in t.cells[r]) c.Alignment = value.Value; } }
    }
    public class RowsCollection
    {
        readonly Table t; internal RowsCollection(Table t) { this.t = t; }
        public Row this[int index] => new Row(t, index);
        public int Count => t.NumRows;
    }
    public class Column
    {
        readonly Table t; readonly int c;
        internal Column(Table t, int c) { this.t = t; this.c = c; t.At(0, c); }
        public double Width { get => t.colWidths[c]; set => t.colWidths[c] = value; }
    }
    public class ColumnsCollection
    {
        readonly Table t; internal ColumnsCollection(Table t) { this.t = t; }
        public Column this[int index] => new Column(t, index);
        public int Count => t.NumColumns;
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class CellContent
    {
        readonly Table.CellData d;
        internal CellContent(Table.CellData data) { d = data; }
        public bool IsAutoScale { get => d.AutoScale; set => d.AutoScale = value; }
    }
    public class CellContentsCollection
    {
        readonly Table.CellData d;
        internal CellContentsCollection(Table.CellData data) { d = data; }
        /// <summary>
        /// This is always 1 in this stub, and any index other than 0 throws; an AutoCAD table cell
        /// can hold several contents, and Count reports how many it has.
        /// </summary>
        public int Count => 1;
        public CellContent this[int index] => index == 0 ? new CellContent(d) : throw new ArgumentOutOfRangeException(nameof(index));
    }
}
