using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using GarraTix;
using AGK_Translation_Loader;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Gis.Map;
using Autodesk.Gis.Map.Constants;
using Autodesk.Gis.Map.ObjectData;
using Table = Autodesk.Gis.Map.ObjectData.Table;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Project;
using Autodesk.Gis.Map.Utilities;
using OSGeo.MapGuide;
using Teltano.GeoAPI;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using Attribute = Teltano.GeoAPI.Attribute;
using Teltano.FieldData;
using Autodesk.AutoCAD.Colors;
using Teltano.Utils;
using Database = Autodesk.AutoCAD.DatabaseServices.Database;

namespace AGE
{
    public partial class AUTOCAD
    {
        /// <summary>
        /// Passed to the import dialog's constructor.
        /// </summary>

        /// <summary>
        /// Converts every object data field attached to the entity into an Attribute, across all
        /// its records. It returns an empty list when there are no records or when any call throws.
        /// </summary>
        public static List<Attribute> LeTabelaOD(Tables tables, ObjectId id)
        {
            Autodesk.AutoCAD.EditorInput.Editor editor =
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            try
            {
                List<Attribute> attValues = new List<Attribute>();
                using (Records records = tables.GetObjectRecords(0U, id, Autodesk.Gis.Map.Constants.OpenMode.OpenForRead, false))
                {
                    if (records.Count == 0)
                    {
                        return new List<Attribute>();
                    }

                    foreach (Record record in records)
                    {
                        Table table = tables[record.TableName];
                        int intValue = 0;
                        double num = 0.0;
                        string strValue = null;
                        // The record's field index is also used to look up the table's field
                        // definition for the attribute name.
                        for (int index1 = 0; index1 < record.Count; ++index1)
                        {
                            FieldDefinitions fieldDefinitions = table.FieldDefinitions;
                            FieldDefinition fieldDefinition = null;
                            fieldDefinition = fieldDefinitions[index1];
                            string name = fieldDefinition.Name;
                            MapValue mapValue = record[index1];
                            switch (mapValue.Type)
                            {
                                case DataType.Integer:
                                    intValue = mapValue.Int32Value;
                                    attValues.Add(new Attribute(name, intValue));
                                    continue;
                                case DataType.Real:
                                    num = mapValue.DoubleValue;
                                    attValues.Add(new Attribute(name, num));
                                    continue;
                                case DataType.Character:
                                    strValue = mapValue.StrValue;
                                    attValues.Add(new Attribute(name, strValue));
                                    continue;
                                case DataType.Point:
                                    Point3d point3d = mapValue.Point;
                                    double valeurX = point3d.X;
                                    double valeurY = point3d.Y;
                                    double valeurZ = point3d.Z;
                                    // A point field becomes a three-element list in X, Y, Z order.
                                    List<double> dadosPoligono = new List<double> { valeurX, valeurY, valeurZ };
                                    attValues.Add(new Attribute(name, dadosPoligono));
                                    continue;
                                default:
                                    attValues = new List<Attribute>();
                                    continue;
                            }
                        }
                    }
                }

                return attValues;
            }
            catch
            {
                return new List<Attribute>();
            }
        }

        /// <summary>
        /// Maps an EPSG code to a projection name through a semicolon-separated table file and
        /// applies it to the active project.
        /// </summary>
        public void COORDS_G2A(int EPSG)
        {
            Document mdiActiveDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager
                .MdiActiveDocument;
            Editor editor = mdiActiveDocument.Editor;
            Database database = mdiActiveDocument.Database;
            // Reading an unset LISP symbol throws, so a missing one is set to AGKEZ. The check
            // below then skips the projection switch.
            try
            {
                mdiActiveDocument.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString();
            }
            catch
            {
                mdiActiveDocument.SetLispSymbol("AGK_PRODUCT_DESCRIPTION", "AGKEZ");
            }

            if (mdiActiveDocument.GetLispSymbol("AGK_PRODUCT_DESCRIPTION").ToString() != "AGKEZ")
            {
                string projection = "";
                if (GerarAGM())
                {
                    MgCoordinateSystemFactory coordinateSystemFactory = null;
                    MgCoordinateSystemCatalog coordinateSystemCatalog = null;
                    MgCoordinateSystemDictionary csDict = null;
                    MgCoordinateSystem coordinateSystem = null;
                    coordinateSystemFactory = new MgCoordinateSystemFactory();
                    coordinateSystemCatalog = coordinateSystemFactory.GetCatalog();
                    csDict = coordinateSystemCatalog.GetCoordinateSystemDictionary();
                    string graftedMapSRS = AcMapMap.GetCurrentMap().GetMapSRS();
                    MgCoordinateSystemFactory csFactory = new MgCoordinateSystemFactory();
                    MgCoordinateSystem csTarget = csFactory.Create(graftedMapSRS);
                    MgCoordinate csDefaultSourceCoordinate = null;
                    // The table is read in full on every call, from the same file COORDS_A2G reads.
                    string[] lines = File.ReadAllLines("c:\\teltano\\synorel\\config\\COORDS_TABLE.txt");
                    foreach (string line in lines)
                    {
                        string[] fields = line.Split(new char[] { ';' });
                        // Each line is "name;code". The second field must exist, or the split
                        // result is indexed past its end. If several lines match, the last one
                        // wins.
                        if (EPSG.ToString() == fields[1].Trim())
                        {
                            projection = fields[0].ToUpper().Trim();
                        }
                    }

                    MapApplication application = HostMapApplicationServices.Application;
                    ProjectModel activeProject = application.ActiveProject;
                    // The project projection changes only when the EPSG code was found in the
                    // table. Otherwise it is left as it was.
                    if (projection != "")
                    {
                        activeProject.Projection = projection;
                    }
                }
            }
        }

        /// <summary>
        /// Requires a valid login. It reads the drawing's EPSG code from the SYNOREL entry, shows
        /// the import dialog and draws the returned featuresets.
        /// </summary>
        [CommandMethod("k60IMP")]
        public void aeImport()
        {
            bool login = Teltano.LicenseSystem.CheckLogin();
            if (login == false) return;
            Document mdiActiveDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager
                .MdiActiveDocument;
            Editor editor = mdiActiveDocument.Editor;
            Database database = mdiActiveDocument.Database;
            try
            {
                using (Transaction transaction = database.TransactionManager.StartTransaction())
                {
                    DBDictionary dbdictionary =
                        (DBDictionary)transaction.GetObject(database.NamedObjectsDictionaryId,
                            Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                    COORDINATES.AE_EPSG_DESCRIPTION = "NOT FOUND";
                    ObjectId xrecordId = dbdictionary.GetAt("SYNOREL");
                    Xrecord xrecord = (Xrecord)transaction.GetObject(xrecordId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                    // Reset before the loop so that an xrecord with no values still falls back to
                    // the stored keys.
                    COORDINATES.AE_EPSG_DESCRIPTION = "NOT FOUND";
                    ResultBufferEnumerator enumerator = xrecord.Data.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        TypedValue typedValue = enumerator.Current;
                        // Each value overwrites the previous one, so the last typed value in the
                        // xrecord is the code used.
                        COORDINATES.AE_EPSG_CODE = typedValue.Value.ToString();
                        COORDINATES.AE_EPSG_DESCRIPTION = "FOUND";
                    }

                    transaction.Commit();
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                Debug.Print(ex.ToString());
            }

            // The fallback applies whenever the description is not FOUND. The defaults are 31982
            // and "SIRGAS 2000 / UTM zone 22S".
            if (COORDINATES.AE_EPSG_DESCRIPTION != "FOUND")
            {
                COORDINATES.AE_EPSG_CODE = SYNOREL.AGE_GETKEY("COO_01", "31982");
                COORDINATES.AE_EPSG_DESCRIPTION = SYNOREL.AGE_GETKEY("COO_02", "SIRGAS 2000 / UTM zone 22S");
            }

            try
            {
                COORDS_A2G();
                // The stored code must parse as an integer for the dialog to be created.
                IMPORT import = new IMPORT(secret, Convert.ToInt32(COORDINATES.AE_EPSG_CODE));
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(import);
                IMPORT_RET pk = import._importRet;
                int RETURN = pk.RETURN;
                // Only a return value of 1 goes on to draw. Any other value ends the command
                // without changes.
                if (RETURN == 1)
                {
                    string grupo = "YES";
                    try
                    {
                        // A missing symbol throws, so the product is treated as a map/civil
                        // product by default.
                        grupo = mdiActiveDocument.GetLispSymbol("AGK_ISMAPORCIVIL").ToString();
                    }
                    catch
                    {
                        grupo = "YES";
                    }

                    // The drawing's projection is switched to match the code only when
                    // CSSYS_UPDATE is set.
                    if (SYNOREL.CSSYS_UPDATE) COORDS_G2A(Convert.ToInt32(COORDINATES.AE_EPSG_CODE));
                    bool withData = false;
                    if (grupo == "YES")
                    {
                        // The user is asked only when the first featureset has features and its
                        // first feature has attributes.
                        bool hasFeatures = pk.Featuresets?.Count > 0 && pk.Featuresets[0].Features.Count > 0;
                        if (hasFeatures && pk.Featuresets[0].Features[0].Attributes?.Count > 0)
                        {
                            if (MessageBox.Show(I18n.TXT("@GOIMP_string1"), I18n.TXT("@GOIMP_string2"),
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                withData = true; // entities with data
                            }
                        }
                    }

                    // Answering No, declining or not being a map/civil product all draw every
                    // featureset without attributes. The view is zoomed after each one is drawn.
                    if (withData)
                    {
                        foreach (Featureset featureset in pk.Featuresets)
                        {
                            drawFeatureset(featureset, withData);
                            editor.ZoomExtents();
                        }
                    }
                    else
                    {
                        foreach (Featureset featureset in pk.Featuresets)
                        {
                            drawFeatureset_noatts(featureset);
                            editor.ZoomExtents();
                        }
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
    }
}
