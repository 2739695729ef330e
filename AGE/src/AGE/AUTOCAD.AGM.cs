/*
 * Converts the older classification, stored as AGKEXPORT and AGKGROUP extended data on polylines
 * and points, into entries of the shared SYNOREL classification, and separately checks whether Map
 * 3D coordinate services answer. The conversion runs in a fixed order: gather objects in one
 * read-only transaction, set AGE_CLA_FILENAME, read the existing file, add every object, then
 * write once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Gis.Map.Platform;
using OSGeo.MapGuide;
using APObject = GarraTix.Models.CLASSIFICATION_DATA.APObject;

namespace AGE
{
    public partial class AUTOCAD
    {
        /// <summary>
        /// Os serviços de coordenadas do Map 3D podem ser usados: produto Map/Civil (AGK_ISMAPORCIVIL,
        /// YES quando não definido, como no k60IMP) e o mapa corrente responde
        /// </summary>
        public bool GerarAGM()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            string grupo;
            try
            {
                // Any failure reading or converting the LISP symbol, such as ToString on a null
                // result, counts as YES.
                grupo = doc.GetLispSymbol("AGK_ISMAPORCIVIL").ToString();
            }
            catch
            {
                grupo = "YES";
            }
            // The match is exact and case-sensitive, so both "yes" and "NO" return false.
            if (grupo != "YES") return false;
            // Sem o Map 3D carregado os tipos do MapGuide não carregam: a falha fica neste try
            try
            {
                return MapCoordsDisponivel();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Kept in its own method so the MapGuide types load only when it is called, inside
        /// GerarAGM's try, and not when GerarAGM itself is compiled.
        /// </summary>
        private static bool MapCoordsDisponivel()
        {
            MgCoordinateSystemFactory fact = new MgCoordinateSystemFactory();
            return fact.GetCatalog() != null && AcMapMap.GetCurrentMap() != null;
        }

        /// <summary>
        /// Classificação antiga (xdata AGKEXPORT "CLIENTE#FAZENDA#TALHAO#GRUPO#TIPO", AGKGROUP o número
        /// do grupo) das polilinhas e pontos → SYNOREL._CLA_DATA → o .AGM ao lado do desenho
        /// </summary>
        public void AGK2AGM()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            // Matches any entity type carrying AGKEXPORT xdata across the whole drawing; the loop
            // keeps only polylines and points.
            TypedValue[] tvs = new TypedValue[] { new TypedValue((int)DxfCode.ExtendedDataRegAppName, "AGKEXPORT") };
            PromptSelectionResult sel = ed.SelectAll(new SelectionFilter(tvs));
            if (sel.Status != PromptStatus.OK) return;

            List<APObject> LObjs = new List<APObject>();
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in sel.Value.GetObjectIds())
                {
                    Entity ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
                    List<Teltano.FieldData.Point> coords = new List<Teltano.FieldData.Point>();
                    if (ent is Polyline pl)
                    {
                        for (int i = 0; i < pl.NumberOfVertices; i++)
                            coords.Add(new Teltano.FieldData.Point(pl.GetPoint2dAt(i).X, pl.GetPoint2dAt(i).Y));
                        // A closed polyline with three or more vertices gets its first point
                        // repeated; for example, a square's 4 vertices become 5 coordinates.
                        if (pl.Closed && coords.Count > 2)
                            coords.Add(new Teltano.FieldData.Point(coords[0].X, coords[0].Y));
                    }
                    else if (ent is DBPoint pt)
                        coords.Add(new Teltano.FieldData.Point(pt.Position.X, pt.Position.Y));
                    else
                        continue;

                    string[] cft = XDataString(ent, "AGKEXPORT").Split('#');
                    // Fewer than five '#' parts, including no xdata string at all, skips the
                    // object; parts past the fifth are ignored.
                    if (cft.Length < 5) continue;
                    string tipo = cft[4].ToUpperInvariant();
                    // BIN-S: obstáculo transponível; BIN-N: não transponível
                    if (tipo == "BIN-S") tipo = "BIP";
                    else if (tipo == "BIN-N") tipo = "BIN";
                    // When AGKGROUP is missing or empty, the group text from AGKEXPORT serves as
                    // the group number.
                    string grupoNr = XDataString(ent, "AGKGROUP");
                    LObjs.Add(new APObject
                    {
                        Code = ent.Handle.ToString(),
                        Client = cft[0],
                        Farm = cft[1],
                        Field = cft[2],
                        Group = cft[3],
                        Type = tipo,
                        GroupNr = grupoNr.Length > 0 ? grupoNr : cft[3],
                        Coords = coords
                    });
                }
                tr.Commit();
            }
            // An unnamed drawing keeps the previous file name; ChangeExtension returns null for
            // null, which the next check catches.
            if (doc.IsNamedDrawing) SYNOREL.AGE_CLA_FILENAME = Path.GetFullPath(doc.Name);
            SYNOREL.AGE_CLA_FILENAME = Path.ChangeExtension(SYNOREL.AGE_CLA_FILENAME, ".AGM");
            if (LObjs.Count == 0 || SYNOREL.AGE_CLA_FILENAME == null) return;
            // Reading first keeps the entries already in the file.
            SYNOREL.AGE_READ_CLASSIFICATION();
            if (SYNOREL._CLA_DATA == null) SYNOREL._CLA_DATA = new GarraTix.Models.CLASSIFICATION_DATA();
            foreach (APObject ap in LObjs)
                SYNOREL.AGE_ADD_CLASSIFICATION(ap, true, true, true, ap.Type);
            SYNOREL.AGE_WRITE_CLASSIFICATION();
        }

        private static string XDataString(Entity ent, string app)
        {
            ResultBuffer rb = ent.GetXDataForApplication(app);
            if (rb == null) return "";
            // The first ASCII string wins; the app-name entry has its own type code and is
            // skipped.
            foreach (TypedValue tv in rb)
                if (tv.TypeCode == (int)DxfCode.ExtendedDataAsciiString)
                    return tv.Value.ToString();
            return "";
        }
    }
}
