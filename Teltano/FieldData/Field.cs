/*
 * Plain data model for a field and everything drawn on it: boundaries and headlands as point
 * lists, AB lines, AB and adaptive curves, and flags. The parameterless Field constructor starts
 * every list empty. The list properties stay settable, so exporters still guard them against null.
 */
using System.Collections.Generic;

namespace Teltano.FieldData
{
    /// <summary>
    /// Talhão: limites, cabeceiras, linhas AB, curvas e bandeiras de um cliente/fazenda
    /// </summary>
    public class Field
    {
        public string ClientName { get; set; }
        public string FarmName { get; set; }
        public string FieldName { get; set; }
        public List<Boundary> Boundaries { get; set; }
        public List<Headland> Headlands { get; set; }
        public List<ABLine> ABLines { get; set; }
        public List<ABCurve> ABCurves { get; set; }
        public List<AdaptiveCurve> Adaptives { get; set; }
        public List<Flag> Flags { get; set; }

        /// <summary>
        /// These lists must be non-null for MergeRepeatedFields, which calls AddRange on them, and
        /// for ExtractAdaptiveGroupNumber, which reads Adaptives.Count.
        /// </summary>
        public Field()
        {
            Boundaries = new List<Boundary>();
            Headlands = new List<Headland>();
            ABLines = new List<ABLine>();
            ABCurves = new List<ABCurve>();
            Adaptives = new List<AdaptiveCurve>();
            Flags = new List<Flag>();
        }
    }

    public class Boundary
    {
        /// <summary>
        /// External vem antes de Internal na ordenação
        /// </summary>
        public enum BoundaryType
        {
            /// <summary>
            /// External is 0 and Internal is 1, so OrderBy(Type) puts external boundaries first.
            /// ISOXML_EXPORT depends on that order to attach internal rings to an external boundary
            /// it has already created.
            /// </summary>
            External,
            Internal,
            // Nome usado pelo EXPORT e pelo TAP para o limite externo
            Boundary = External,
        }

        public BoundaryType Type { get; set; }
        public string Name { get; set; }
        public List<Point> Points { get; set; } = new List<Point>();
        /// <summary>
        /// This is a stored value, not computed here from Points. ISOXML_EXPORT sums it as square
        /// metres, adding external areas and subtracting internal ones.
        /// </summary>
        public double Area { get; set; }
        public double? Rate { get; set; }
        public bool Passable { get; set; }
    }

    public class Headland
    {
        /// <summary>
        /// Headlands reuse the boundary enum to mark themselves as external or internal.
        /// </summary>
        public Boundary.BoundaryType Type { get; set; }
        public string Name { get; set; }
        public List<Point> Points { get; set; } = new List<Point>();
        public double? Rate { get; set; }
    }

    public class ABLine
    {
        public string Name { get; set; }
        public Point A { get; set; }
        public Point B { get; set; }
        public double Length { get; set; }
        public double Heading { get; set; }
    }

    public class ABCurve
    {
        public string Name { get; set; }
        public List<Point> Points { get; set; } = new List<Point>();
        public double Length { get; set; }
        public double Heading { get; set; }
    }

    public class AdaptiveCurve
    {
        public string Name { get; set; }
        /// <summary>
        /// ExtractAdaptiveGroupNumber sets this to a two-digit string in order of creation within
        /// the field: "00", "01", and so on.
        /// </summary>
        public string Group { get; set; }
        public List<Point> Points { get; set; } = new List<Point>();
        public double Length { get; set; }
    }

    public class Flag
    {
        public string Name { get; set; }
        public Point Point { get; set; }
    }
}
