using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AGK_Translation_Loader;
using Teltano.FieldData;

namespace GarraTix.Models
{
    /// <summary>
    /// Deserialization root of a classification file: a flat list of shapes, each tagged with
    /// client, farm, field and type.
    /// </summary>
    public class CLASSIFICATION_DATA
    {
        public List<APObject> APObjects = new List<APObject>();
        /// <summary>
        /// Returns null when the file is missing or its JSON deserializes to null. Otherwise it
        /// returns one Field for each distinct (Client, Farm, Field) triple. Malformed JSON throws
        /// from JsonConvert.
        /// </summary>
        public static List<Field> ToLFields(string AGMFILE)
        {
            List<Field> Fields = null;
            if (!File.Exists(AGMFILE))
                return Fields;
            var json = File.ReadAllText(AGMFILE, System.Text.Encoding.Default);
            CLASSIFICATION_DATA cdata = null;
            cdata = JsonConvert.DeserializeObject<CLASSIFICATION_DATA>(json);
            if (cdata == null)
                return Fields;
            Fields = new List<Field>();
            // Anonymous-type keys compare all three strings by value and case-sensitively. Null
            // parts group together.
            var fieldgros = cdata.APObjects.GroupBy(x => new { x.Client, x.Farm, x.Field }).ToList();
            foreach (var fieldm in fieldgros)
            {
                List<Boundary> Boundaries = new List<Boundary>();
                List<Headland> Headlands = new List<Headland>();
                List<ABLine> ABLines = new List<ABLine>();
                List<ABCurve> ABCurves = new List<ABCurve>();
                List<AdaptiveCurve> ADCurves = new List<AdaptiveCurve>();
                List<Flag> Flags = new List<Flag>();
                // A true key sorts first, so types run BEX, HBE, BIN, BIP, HBI, LAB, CAB, ADA. Any
                // other type, FLG included, follows in order of first appearance. Boundaries
                // therefore list external rings before obstacles and passable inner rings, and
                // Headlands list external before internal, whatever the file order.
                var grpObjs = fieldm.Where(x => x.Type != null).GroupBy(x => x.Type)
                    .OrderByDescending(x => x.Key.ToUpperInvariant() == "BEX")
                    .ThenByDescending(x => x.Key.ToUpperInvariant() == "HBE")
                    .ThenByDescending(x => x.Key.ToUpperInvariant() == "BIN")
                    .ThenByDescending(x => x.Key.ToUpperInvariant() == "BIP")
                    .ThenByDescending(x => x.Key.ToUpperInvariant() == "HBI")
                    .ThenByDescending(x => x.Key.ToUpperInvariant() == "LAB")
                    .ThenByDescending(x => x.Key.ToUpperInvariant() == "CAB")
                    .ThenByDescending(x => x.Key.ToUpperInvariant() == "ADA")
                    .ToList();
                foreach (var gObj in grpObjs)
                {
                    // The match is case-insensitive, but grouping is not, so "bex" and "BEX" form
                    // separate groups that are handled alike. Unknown types are ignored.
                    switch (gObj.Key.ToUpperInvariant())
                    {
                        case "BEX":
                            foreach (var coords in gObj)
                            {
                                // Fewer than three points cannot enclose an area, so such shapes
                                // are dropped. The check also keeps the Count - 2 index in range.
                                if (coords.Coords.Count <= 2)
                                    continue;

                                // Drops one repeated trailing point, so [A,B,C,C] becomes [A,B,C]
                                // before Area is computed. This edits the deserialized list in
                                // place, and that same list becomes Points.
                                Point c1 = coords.Coords.LastOrDefault();
                                Point c2 = coords.Coords[coords.Coords.Count - 2];
                                if (c1.X == c2.X && c1.Y == c2.Y)
                                    coords.Coords.RemoveAt(coords.Coords.Count - 1);

                                string grpN = coords.Group;
                                // The name falls back from the file's group to the translation and
                                // then to a fixed literal.
                                if (string.IsNullOrEmpty(grpN))
                                {
                                    grpN = I18n.TXT("@BOUNDARIES");
                                    if (string.IsNullOrEmpty(grpN))
                                        grpN = "Limites Ext.";
                                }
                                var bnd = new Boundary
                                {
                                    Points = coords.Coords,
                                    Area = coords.Coords.Area(),
                                    Name = grpN,
                                    Type = Boundary.BoundaryType.External,
                                    Rate = coords.Rate
                                };
                                Boundaries.Add(bnd);
                            }
                            break;
                        case "BIN":
                            foreach (var coords in gObj)
                            {
                                if (coords.Coords.Count <= 2)
                                    continue;

                                Point c1 = coords.Coords.LastOrDefault();
                                Point c2 = coords.Coords[coords.Coords.Count - 2];
                                if (c1.X == c2.X && c1.Y == c2.Y)
                                    coords.Coords.RemoveAt(coords.Coords.Count - 1);

                                string grpN = coords.Group;
                                if (string.IsNullOrEmpty(grpN))
                                {
                                    grpN = I18n.TXT("@OBSTACLES");
                                    // The @OBSTACLES text is split at "/": BIN takes the part
                                    // before it and BIP the part after. With "X/Y", BIN gets "X".
                                    // Without a slash, even a non-empty translation is replaced by
                                    // the literal.
                                    if (!string.IsNullOrEmpty(grpN) && grpN.Contains("/"))
                                        grpN = grpN.Split('/')[0];
                                    else
                                        grpN = "Obstáculos";
                                }
                                // Obstacles are internal and not passable. BIP builds the same
                                // internal ring but passable.
                                var bnd = new Boundary
                                {
                                    Points = coords.Coords,
                                    Area = coords.Coords.Area(),
                                    Name = grpN,
                                    Type = Boundary.BoundaryType.Internal,
                                    Passable = false,
                                    Rate = coords.Rate
                                };
                                Boundaries.Add(bnd);
                            }
                            break;
                        case "BIP":
                            foreach (var coords in gObj)
                            {
                                if (coords.Coords.Count <= 2)
                                    continue;

                                Point c1 = coords.Coords.LastOrDefault();
                                Point c2 = coords.Coords[coords.Coords.Count - 2];
                                if (c1.X == c2.X && c1.Y == c2.Y)
                                    coords.Coords.RemoveAt(coords.Coords.Count - 1);

                                string grpN = coords.Group;
                                if (string.IsNullOrEmpty(grpN))
                                {
                                    grpN = I18n.TXT("@OBSTACLES");
                                    if (!string.IsNullOrEmpty(grpN) && grpN.Contains("/"))
                                        grpN = grpN.Split('/')[1];
                                    else
                                        grpN = "Lim. Int.";
                                }
                                var bnd = new Boundary
                                {
                                    Points = coords.Coords,
                                    Area = coords.Coords.Area(),
                                    Name = grpN,
                                    Type = Boundary.BoundaryType.Internal,
                                    Passable = true,
                                    Rate = coords.Rate
                                };
                                Boundaries.Add(bnd);
                            }
                            break;
                        case "HBE":
                            foreach (var coords in gObj)
                            {
                                if (coords.Coords.Count <= 2)
                                    continue;

                                Point c1 = coords.Coords.LastOrDefault();
                                Point c2 = coords.Coords[coords.Coords.Count - 2];
                                if (c1.X == c2.X && c1.Y == c2.Y)
                                    coords.Coords.RemoveAt(coords.Coords.Count - 1);

                                string grpN = coords.Group;
                                if (string.IsNullOrEmpty(grpN))
                                {
                                    grpN = I18n.TXT("@EXTHEADLAND");
                                    if (string.IsNullOrEmpty(grpN))
                                        grpN = "Cabeceiras. Ext.";
                                }
                                // Headlands, unlike boundaries, get no Area.
                                var hd = new Headland
                                {
                                    Points = coords.Coords,
                                    Name = grpN,
                                    Type = Boundary.BoundaryType.External,
                                    Rate = coords.Rate
                                };
                                Headlands.Add(hd);
                            }
                            break;
                        case "HBI":
                            foreach (var coords in gObj)
                            {
                                if (coords.Coords.Count <= 2)
                                    continue;

                                Point c1 = coords.Coords.LastOrDefault();
                                Point c2 = coords.Coords[coords.Coords.Count - 2];
                                if (c1.X == c2.X && c1.Y == c2.Y)
                                    coords.Coords.RemoveAt(coords.Coords.Count - 1);

                                string grpN = coords.Group;
                                if (string.IsNullOrEmpty(grpN))
                                {
                                    grpN = I18n.TXT("@INTHEADLANDS");
                                    if (string.IsNullOrEmpty(grpN))
                                        grpN = "Cabeceiras. Int.";
                                }
                                var hd = new Headland
                                {
                                    Points = coords.Coords,
                                    Name = grpN,
                                    Type = Boundary.BoundaryType.Internal,
                                    Rate = coords.Rate
                                };
                                Headlands.Add(hd);
                            }
                            break;
                        case "LAB":
                            foreach (var coords in gObj)
                            {
                                string grpN = coords.Group;
                                if (string.IsNullOrEmpty(grpN))
                                {
                                    grpN = I18n.TXT("@ABLINES");
                                    if (string.IsNullOrEmpty(grpN))
                                        grpN = "Linhas AB";
                                }
                                // Only the first two points define A and B, so Coords needs at
                                // least two entries. Length still spans every point.
                                Point A = coords.Coords[0];
                                Point B = coords.Coords[1];
                                var lab = new ABLine
                                {
                                    A = A,
                                    B = B,
                                    Length = coords.Coords.Length(),
                                    Name = grpN,
                                    Heading = PointExtension.Heading(A, B)
                                };
                                ABLines.Add(lab);
                            }
                            break;
                        case "CAB":
                            foreach (var coords in gObj)
                            {
                                string grpN = coords.Group;
                                if (string.IsNullOrEmpty(grpN))
                                {
                                    grpN = I18n.TXT("@ABCURVES");
                                    if (string.IsNullOrEmpty(grpN))
                                        grpN = "Curvas AB";
                                }
                                var cab = new ABCurve
                                {
                                    Points = coords.Coords,
                                    Length = coords.Coords.Length(),
                                    Name = grpN,
                                    Heading = PointExtension.Heading(coords.Coords.FirstOrDefault(), coords.Coords.LastOrDefault())
                                };
                                ABCurves.Add(cab);
                            }
                            break;
                        case "ADA":
                            // Starts at -1 so the first group gets "0".
                            int nx = -1;
                            // The original GroupNr values are replaced by consecutive indices in
                            // sorted order: GroupNr "5","5","9" gives Group "0","0","1". The sort
                            // is on strings, so "10" precedes "2", and a null GroupNr sorts first.
                            var grps = gObj.GroupBy(x => x.GroupNr).OrderBy(x => x.Key).ToList();
                            foreach (var grp in grps)
                            {
                                nx++;
                                foreach (var coords in grp)
                                {
                                    string grpN = coords.Group;
                                    if (string.IsNullOrEmpty(grpN))
                                    {
                                        // Fixed literal, not translated.
                                        grpN = "CURVA";
                                    }
                                    string grpNr = nx.ToString();
                                    var ada = new AdaptiveCurve
                                    {
                                        Points = coords.Coords,
                                        Length = coords.Coords.Length(),
                                        Name = grpN,
                                        Group = grpNr
                                    };
                                    ADCurves.Add(ada);
                                }
                            }
                            break;
                        // Since FLG is not in the ordering, flags are built after every ordered
                        // type. Only the first point is used, so Coords must not be empty.
                        case "FLG":
                            foreach (var coords in gObj)
                            {
                                string grpN = coords.Group;
                                if (string.IsNullOrEmpty(grpN))
                                {
                                    grpN = I18n.TXT("@FLAGS");
                                    if (string.IsNullOrEmpty(grpN))
                                        grpN = "Flags";
                                }
                                Flag fl = new Flag
                                {
                                    Point = coords.Coords[0],
                                    Name = grpN,
                                };
                                Flags.Add(fl);
                            }
                            break;
                    }
                }
                // A Field is added even when every shape in it was skipped, leaving its lists
                // empty.
                Fields.Add(new Field
                {
                    ClientName = fieldm.Key.Client,
                    FarmName = fieldm.Key.Farm,
                    FieldName = fieldm.Key.Field,
                    ABCurves = ABCurves,
                    ABLines = ABLines,
                    Adaptives = ADCurves,
                    Boundaries = Boundaries,
                    Headlands = Headlands,
                    Flags = Flags
                });
            }

            return Fields;
        }
        /// <summary>
        /// One shape record. Type selects its handling, Group supplies its display name, GroupNr is
        /// read only for ADA, and Rate is copied only to boundaries and headlands.
        /// </summary>
        public class APObject
        {
            public string Code;
            public string Client;
            public string Farm;
            public string Field;
            public string Type;
            public string Group;
            public string GroupNr;
            /// <summary>
            /// Nullable, so a missing rate stays null and is not read as zero.
            /// </summary>
            public double? Rate;
            /// <summary>
            /// This list is handed on by reference as Points, after any trailing-point trim.
            /// </summary>
            public List<Point> Coords;
        }
    }
}
