/*
 * Builds one farm-model summary from a list of fields and writes it as a single AgroCAD.tmx under
 * AgData\TMX in the configured folder. Clients and farms are reused across fields through
 * lowercase keys, while every field always gets a new entry. Points go through ToPoint and ToLine,
 * which turn the source X and Y into longitude and latitude. Any failure stops the whole export,
 * returns false and leaves the exception in _exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Teltano.FieldData;
using Trimble.Ag.FarmModel;
using Trimble.Ag.FarmModel.Guidance;
using Trimble.Ag.FarmModel.TMX;
using ABLine = Teltano.FieldData.ABLine;
using Field = Teltano.FieldData.Field;
using Spatial = Trimble.Ag.FarmModel.Spatial;

namespace Teltano.TRIMBLE
{
    /// <summary>
    /// Grava os talhões (em 4326) no cartão Trimble (AgData\TMX\AgroCAD.tmx pelo Trimble.Ag.FarmModel): limites externos no limite do
    /// talhão, linhas AB e curvas num grupo de guias, e os limites internos, as curvas adaptativas e as bandeiras como marcos.
    /// </summary>
    public class TRIMBLE_EXPORT
    {
        public enum TrimbleFormat { Ag, AgGPS }

        public Exception _exception;
        private readonly string _folder;

        public TRIMBLE_EXPORT(string secret, string folder)
        {
            _folder = folder;
        }

        public bool Export_Trimble(List<Field> fields, TrimbleFormat format, bool segment, bool addFarm, bool newFieldPerGroup, bool jobNames)
        {
            try
            {
                var summary = new Summary();
                foreach (Field f in fields)
                {
                    // Null names become empty and keys are lowercased, so "Acme" and "ACME" share
                    // one client. The farm key is the client key followed by the farm name, so a
                    // farm name under two clients stays apart: client "Acme" with farm "Sul" gives
                    // ck "acme" and fk "acmesul".
                    string ck = (f.ClientName ?? "").ToLowerInvariant(), fk = ck + (f.FarmName ?? "").ToLowerInvariant();
                    Client client = summary.Clients.FirstOrDefault(x => x.Key == ck);
                    if (client == null) summary.Clients.Add(client = new Client(ck) { Name = f.ClientName, UpdatedUTC = DateTime.UtcNow });
                    Farm farm = summary.Farms.FirstOrDefault(x => x.Key == fk);
                    if (farm == null) summary.Farms.Add(farm = new Farm(fk) { Name = f.FarmName, Client = client, UpdatedUTC = DateTime.UtcNow });
                    // The field key extends the farm key with the field name. Unlike clients and
                    // farms, fields are added without looking for an existing key.
                    var field = new Trimble.Ag.FarmModel.Field(fk + (f.FieldName ?? "").ToLowerInvariant()) { Name = f.FieldName, Farm = farm, UpdatedUTC = DateTime.UtcNow };
                    summary.Fields.Add(field);

                    var boundary = new Spatial.MultiPolygon();
                    foreach (Boundary b in f.Boundaries ?? new List<Boundary>())
                    {
                        // Each boundary becomes a polygon with one ring. Only External ones join
                        // the field boundary multipolygon; every other type is kept as a feature
                        // landmark.
                        var ring = new Spatial.Polygon { ToLine(b.Points) };
                        if (b.Type == Boundary.BoundaryType.External) boundary.Add(ring);
                        else field.Landmarks.Add(new Landmark { Name = b.Name, Type = LandmarkType.Feature, Geometry = ring, UpdatedUTC = DateTime.UtcNow });
                    }
                    // A field with no external ring keeps its boundary and boundary timestamp
                    // unset.
                    if (boundary.Count > 0) { field.Boundary = boundary; field.BoundaryUpdatedUTC = DateTime.UtcNow; }

                    var group = new GuidanceGroup();
                    foreach (ABLine ab in f.ABLines ?? new List<ABLine>())
                        group.Patterns.Add(new Trimble.Ag.FarmModel.Guidance.ABLine { Name = ab.Name, A = ToPoint(ab.A), B = ToPoint(ab.B), UpdatedUTC = DateTime.UtcNow });
                    foreach (ABCurve c in f.ABCurves ?? new List<ABCurve>())
                        group.Patterns.Add(new Curve { Name = c.Name, Points = ToLine(c.Points), UpdatedUTC = DateTime.UtcNow });
                    // All AB lines and curves of a field share one guidance group, which is added
                    // only when it holds at least one pattern.
                    if (group.Patterns.Count > 0) field.GuidanceGroups.Add(group);

                    // Adaptive curves and flags get no guidance pattern here; they are stored as
                    // feature landmarks, a line and a point.
                    foreach (AdaptiveCurve c in f.Adaptives ?? new List<AdaptiveCurve>())
                        field.Landmarks.Add(new Landmark { Name = c.Name, Type = LandmarkType.Feature, Geometry = ToLine(c.Points), UpdatedUTC = DateTime.UtcNow });
                    foreach (Flag flag in f.Flags ?? new List<Flag>())
                        field.Landmarks.Add(new Landmark { Name = flag.Name, Type = LandmarkType.Feature, Geometry = ToPoint(flag.Point), UpdatedUTC = DateTime.UtcNow });
                }
                TMXReader.WriteFile(summary, Path.Combine(_folder, "AgData", "TMX", "AgroCAD.tmx"));
                return true;
            }
            catch (Exception ex)
            {
                _exception = ex;
                return false;
            }
        }

        /// <summary>
        /// X becomes longitude and Y latitude, the axis order of the 4326 source points; Z becomes
        /// altitude.
        /// </summary>
        private static Spatial.Point ToPoint(Point p) => new Spatial.Point { Latitude = p.Y, Longitude = p.X, Altitude = p.Z };

        private static Spatial.Line ToLine(List<Point> pts)
        {
            var line = new Spatial.Line();
            line.AddRange(pts.Select(ToPoint));
            return line;
        }
    }
}
