using AGK_Translation_Loader;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Teltano.FieldData;
using Teltano.GeoAPI;
using System.Xml.Serialization; 
using NetTopologySuite.Geometries;
using Teltano.Utils;
using System.IO;
using NetTopologySuite.Operation.Union;

namespace AGE
{
    public partial class SYNOREL
    {
        /// <summary>
        /// A fixed en-US culture makes every formatted coordinate use '.' as the decimal separator,
        /// whatever the machine's regional settings are. KML coordinate tuples and the generated
        /// JavaScript both need that separator. Under a culture such as pt-BR, a comma would split
        /// one number into two.
        /// </summary>
        public static System.Globalization.CultureInfo INVARIANT = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

        //GERENCIAR ARQUIVOS KML/KMZ
        public static bool AE_WRITE_KMZ(string FILE,
            int EPSGPROJETO,
           List<List<Coordinate>> LFIELDS,
           List<List<Coordinate>> LTERRACES,
           List<List<Coordinate>> LGUIDELINES,
           List<List<Coordinate>> LCROPLINES,
           List<List<Coordinate>> LOPTIMIZED,
           List<List<object>> LTEXTS,
           List<List<Coordinate>> LOTHER,
           List<string> CFIELDS,
           List<string> CTERRACES,
           List<string> CGUIDELINES,
           List<string> CCROPLINES,
           List<string> COPTIMIZED,
           List<string> COTHER, bool SIMPLIFICAR)
        {
            try
            {


                // The second argument is false, so an existing file at FILE is overwritten rather
                // than appended to.
                using (System.IO.StreamWriter kmlfile = new System.IO.StreamWriter(FILE, false))
                {

                    kmlfile.WriteLine("<?xml version = \"1.0\" encoding = \"UTF-8\"?>");
                    kmlfile.WriteLine("<kml xmlns:xsd =\"http://www.w3.org/2001/XMLSchema\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\" xmlns=\"http://www.opengis.net/kml/2.2\">");
                    kmlfile.WriteLine("<Document>");
                    kmlfile.WriteLine("<name>PROJECT</name>");
                    kmlfile.WriteLine("<visibility> 1 </visibility>");


                    kmlfile.WriteLine("<Folder id =\"kml_ft_info\">");
                    kmlfile.WriteLine("<name>GEOMETRY</name>");

                    // Placemark ids come from the group prefix plus the list index, so the first
                    // field is "FIELD_0".
                    if (LFIELDS.Count > 0)
                    {
                        kmlfile.WriteLine("<Folder>");
                        kmlfile.WriteLine("<name>FIELDS</name>");

                        for (int i = 0; i < LFIELDS.Count; i++)
                        {
                            // When SIMPLIFICAR is set, each geometry goes through
                            // AGE_MINIMIZE_VERTICES before it is written. Fields use a line width
                            // of 3 and a fill value of "0". In KML a fill of 0 leaves the polygon
                            // interior unfilled, so only the outline shows.
                            if(SIMPLIFICAR)AE_KML_POLYGON(kmlfile,  AGE_MINIMIZE_VERTICES(LFIELDS[i]), "FIELD_" + i.ToString("0"), CFIELDS[i], "0", 3, EPSGPROJETO);
                            else AE_KML_POLYGON(kmlfile, LFIELDS[i], "FIELD_" + i.ToString("0"), CFIELDS[i], "0", 3, EPSGPROJETO);
                        }

                        kmlfile.WriteLine("</Folder>");
                    }

                    if (LTERRACES.Count > 0)
                    {
                        kmlfile.WriteLine("<Folder>");
                        kmlfile.WriteLine("<name>TERRACES</name>");

                        for (int i = 0; i < LTERRACES.Count; i++)
                        {

                            if(SIMPLIFICAR) AE_KML_LINE(kmlfile,  AGE_MINIMIZE_VERTICES(LTERRACES[i]), "TERRACE_" + i.ToString("0"), CTERRACES[i], 3, EPSGPROJETO);
                            else AE_KML_LINE(kmlfile, LTERRACES[i], "TERRACE_" + i.ToString("0"), CTERRACES[i], 3, EPSGPROJETO);

                        }

                        kmlfile.WriteLine("</Folder>");
                    }



                    if (LGUIDELINES.Count > 0)
                    {
                        kmlfile.WriteLine("<Folder>");
                        kmlfile.WriteLine("<name>GUIDELINES</name>");


                        for (int i = 0; i < LGUIDELINES.Count; i++)
                        {

                            if (SIMPLIFICAR) AE_KML_LINE(kmlfile,  AGE_MINIMIZE_VERTICES(LGUIDELINES[i]), "GUIDELINE_" + i.ToString("0"), CGUIDELINES[i], 2, EPSGPROJETO);
                            else AE_KML_LINE(kmlfile, LGUIDELINES[i], "GUIDELINE_" + i.ToString("0"), CGUIDELINES[i], 2, EPSGPROJETO);
                        }

                        kmlfile.WriteLine("</Folder>");
                    }


                    if (LCROPLINES.Count > 0)
                    {
                        kmlfile.WriteLine("<Folder>");
                        kmlfile.WriteLine("<name>CROPLINES</name>");
                        for (int i = 0; i < LCROPLINES.Count; i++)
                        {
                            if (SIMPLIFICAR) AE_KML_LINE(kmlfile,  AGE_MINIMIZE_VERTICES(LCROPLINES[i]), "CROPLINE_" + i.ToString("0"), CCROPLINES[i], 2, EPSGPROJETO);
                            else AE_KML_LINE(kmlfile, LCROPLINES[i], "CROPLINE_" + i.ToString("0"), CCROPLINES[i], 2, EPSGPROJETO);
                        }

                        kmlfile.WriteLine("</Folder>");
                    }

                    if (LOPTIMIZED.Count > 0)
                    {
                        kmlfile.WriteLine("<Folder>");
                        kmlfile.WriteLine("<name>OPTIMIZED_LINES</name>");
                        for (int i = 0; i < LOPTIMIZED.Count; i++)
                        {
                            if (SIMPLIFICAR)AE_KML_LINE(kmlfile,  AGE_MINIMIZE_VERTICES(LOPTIMIZED[i]), "OPTIMIZED_" + i.ToString("0"), COPTIMIZED[i], 2, EPSGPROJETO);
                            else AE_KML_LINE(kmlfile, LOPTIMIZED[i], "OPTIMIZED_" + i.ToString("0"), COPTIMIZED[i], 2, EPSGPROJETO);
                        }

                        kmlfile.WriteLine("</Folder>");
                    }

                    if (LTEXTS.Count > 0)
                    {
                        kmlfile.WriteLine("<Folder>");
                        kmlfile.WriteLine("<name>LABELS</name>");

                        for (int i = 0; i < LTEXTS.Count; i++)
                        {
                            // Each LTEXTS entry must hold a Coordinate at index 0 and a string at
                            // index 1. Any other type throws an InvalidCastException, which ends
                            // the whole export through the outer catch.
                            AE_KML_TEXT(kmlfile, new List<Coordinate>() { (Coordinate)LTEXTS[i][0] } , "LABEL_" + i.ToString("0"), (string)LTEXTS[i][1], EPSGPROJETO);
                        }
                       

                        kmlfile.WriteLine("</Folder>");
                    }

                    if (LOTHER.Count > 0)
                    {
                        kmlfile.WriteLine("<Folder>");
                        kmlfile.WriteLine("<name>GENERIC</name>");
                        for (int i = 0; i < LOTHER.Count; i++)
                        {

                            if (SIMPLIFICAR) AE_KML_LINE(kmlfile,  AGE_MINIMIZE_VERTICES(LOTHER[i]), "GENERIC_" + i.ToString("0"), COTHER[i], 2, EPSGPROJETO);
                            else AE_KML_LINE(kmlfile, LOTHER[i], "GENERIC_" + i.ToString("0"), COTHER[i], 2, EPSGPROJETO);
                        }

                        kmlfile.WriteLine("</Folder>");
                    }

                    kmlfile.WriteLine("</Folder>");


                    kmlfile.WriteLine("</Document></kml>");

                    kmlfile.Close();

                    TeltanoIO.OpenFileOrFolder( FILE,"");

                    // After the file is written, the user is asked whether to keep a copy
                    // elsewhere.
                    DialogResult answer = MessageBox.Show(I18n.TXT("@SYNOREL_032"),
                                                                  "KML File",
                                                                  MessageBoxButtons.YesNo,
                                                                  MessageBoxIcon.Question);
                    if (answer == DialogResult.Yes)
                    {
                        SaveFileDialog dlg = new SaveFileDialog();
                        dlg.Filter = "KML Files|*.kml";
                        dlg.Title = "KML File";
                        dlg.ShowDialog();
                        // FileName stays empty when the dialog is cancelled, and then no copy is
                        // made.
                        if (dlg.FileName != "")
                        {
                            // File.Copy without an overwrite flag throws if the chosen file
                            // already exists. The outer catch then returns false, and no copy is
                            // made.
                            System.IO.File.Copy(FILE, dlg.FileName);
                        }

                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes one Point placemark whose visible name is LABEL padded with spaces. LABEL goes
        /// into the XML unescaped, so it must not contain '&lt;' or '&amp;'. The coordinates are
        /// reprojected from EPSGPROJETO to EPSG:4326 (WGS 84 longitude/latitude), which is the
        /// system KML expects.
        /// </summary>
        public static void AE_KML_TEXT(System.IO.StreamWriter kmlfile, List<Coordinate> LCOORDS, string NAME, string LABEL, int EPSGPROJETO)
        {
            kmlfile.WriteLine("<Placemark id =\"" + NAME + "\">");
            kmlfile.WriteLine("<name> " + LABEL + " </name>");
            kmlfile.WriteLine("<Style>");
            kmlfile.WriteLine("<IconStyle>");
            kmlfile.WriteLine("<Icon>");
            kmlfile.WriteLine("</Icon>");
            kmlfile.WriteLine("</IconStyle>");
            kmlfile.WriteLine("</Style>");
            kmlfile.WriteLine("<Point>");

            var COORDS = CS_Convertion.Reproject(LCOORDS, EPSGPROJETO, 4326);

            string COORD = "<coordinates> ";

            foreach (Coordinate C in COORDS)
            {
                // KML tuples are longitude,latitude,altitude, so X comes first and altitude is
                // fixed at 0. With 13 decimals, -47.5 becomes "-47.5000000000000,".
                COORD += C[0].ToString("0.0000000000000", SYNOREL.INVARIANT) + "," + C[1].ToString("0.0000000000000", SYNOREL.INVARIANT) + ",0 ";
            }

            COORD += " </coordinates>";

            kmlfile.WriteLine(COORD);

            kmlfile.WriteLine("</Point>");
            kmlfile.WriteLine("</Placemark>");


        }
        /// <summary>
        /// COLORLINE is written verbatim, so it must already be a KML colour string (aabbggrr hex).
        /// NAME serves as both the id and the visible name, and it is not escaped.
        /// </summary>
        public static void AE_KML_LINE(System.IO.StreamWriter kmlfile, List<Coordinate> LCOORDS, string NAME, string COLORLINE, int WIDTH, int EPSGPROJETO)
        {
            kmlfile.WriteLine("<Placemark id =\"" + NAME + "\">");
            kmlfile.WriteLine("<name> " + NAME + " </name>");
            kmlfile.WriteLine("<Style>");
            kmlfile.WriteLine("<LineStyle>");
            kmlfile.WriteLine("<color> " + COLORLINE + " </color>");
            kmlfile.WriteLine("<width> " + WIDTH.ToString("0") + " </width>");
            kmlfile.WriteLine("</LineStyle>");
            kmlfile.WriteLine("</Style>");
            kmlfile.WriteLine("<LineString>");

            var COORDS = CS_Convertion.Reproject(LCOORDS, EPSGPROJETO, 4326);

            string COORD = "<coordinates> ";

            foreach (Coordinate C in COORDS)
            {
                COORD += C[0].ToString("0.0000000000000", SYNOREL.INVARIANT) + "," + C[1].ToString("0.0000000000000", SYNOREL.INVARIANT) + ",0 ";
            }

            COORD += " </coordinates>";

            kmlfile.WriteLine(COORD);

            kmlfile.WriteLine("</LineString>");
            kmlfile.WriteLine("</Placemark>");
        }
        /// <summary>
        /// Vertices are written exactly as given. KML requires a LinearRing's last vertex to equal
        /// its first, so the caller must pass a closed ring.
        /// </summary>
        public static void AE_KML_POLYGON(System.IO.StreamWriter kmlfile, List<Coordinate> LCOORDS, string NAME, string COLORLINE, string COLORFILL, int WIDTH, int EPSGPROJETO)
        {
            kmlfile.WriteLine("<Placemark id =\"" + NAME + "\">");
            kmlfile.WriteLine("<name> " + NAME + " </name>");
            kmlfile.WriteLine("<Style>");
            kmlfile.WriteLine("<LineStyle>");
            kmlfile.WriteLine("<color> " + COLORLINE + " </color>");
            kmlfile.WriteLine("<width> " + WIDTH.ToString("0") + " </width>");
            kmlfile.WriteLine("</LineStyle>");
            kmlfile.WriteLine("<PolyStyle>");
            kmlfile.WriteLine("<color> " + COLORLINE + " </color>");
            kmlfile.WriteLine("<width> " + WIDTH.ToString("0") + " </width>");
            kmlfile.WriteLine("<fill> " + COLORFILL + " </fill>");
            kmlfile.WriteLine("</PolyStyle>");
            kmlfile.WriteLine("</Style>");
            kmlfile.WriteLine("<Polygon>");
            kmlfile.WriteLine("<outerBoundaryIs>");
            kmlfile.WriteLine("<LinearRing>");

            var COORDS = CS_Convertion.Reproject(LCOORDS, EPSGPROJETO, 4326);

            string COORD = "<coordinates> ";

            foreach (Coordinate C in COORDS)
            {
                COORD += C[0].ToString("0.0000000000000", SYNOREL.INVARIANT) + "," + C[1].ToString("0.0000000000000", SYNOREL.INVARIANT) + ",0 ";
            }

            COORD += " </coordinates>";

            kmlfile.WriteLine(COORD);

            kmlfile.WriteLine("</LinearRing>");
            kmlfile.WriteLine("</outerBoundaryIs>");
            kmlfile.WriteLine("</Polygon>");
            kmlfile.WriteLine("</Placemark>");
        }

        //PUBLICAÇÃO GOOGLE
        public static bool AE_MAPS_PUBLISH(List<List<Coordinate>> LCOORDS_POL,
            List<List<Coordinate>> LCOORDS_LIN, List<Coordinate> LCOORDS_PTO,
            List<string> LNOMES_POL, List<string> LNOMES_LIN, List<string> LNOMES_PTO,
            List<string> LCORES_POL, List<string> LCORES_LIN, List<string> LCORES_PTO
           
,
            int EPSGPROJETO, bool SIMPLIFICAR
            )

        {

            //DADOS POL
            List<List<Coordinate>> LCOORDS_POLTEMP = new List<List<Coordinate>>();
            List<string> LNOMES_POLTEMP = new List<string>();

            int I = 0;

            // Rebuilds the polygon list, passing each polygon either unchanged or through
            // AGE_MINIMIZE_VERTICES, depending on SIMPLIFICAR. Names are copied in the same order
            // so index i still pairs a polygon with its name.
            foreach (var pol in LCOORDS_POL)
            {
                if(!SIMPLIFICAR) LCOORDS_POLTEMP.Add(pol);
                else  LCOORDS_POLTEMP.Add(AGE_MINIMIZE_VERTICES(pol));

                LNOMES_POLTEMP.Add(LNOMES_POL[I]);
                I++;
            }

            LCOORDS_POL = LCOORDS_POLTEMP;
            LNOMES_POL = LNOMES_POLTEMP;


            //DADOS LIN
            LCOORDS_POLTEMP = new List<List<Coordinate>>();
            LNOMES_POLTEMP = new List<string>();

            I = 0;


            foreach (var lin in LCOORDS_LIN)
            {
                if (!SIMPLIFICAR) LCOORDS_POLTEMP.Add(lin);
                else LCOORDS_POLTEMP.Add(AGE_MINIMIZE_VERTICES(lin));

                LNOMES_POLTEMP.Add(LNOMES_LIN[I]);
                I++;
            }

            LCOORDS_LIN = LCOORDS_POLTEMP;
            LNOMES_LIN = LNOMES_POLTEMP;


            //DADOS PTO
            List<Coordinate> LCOORDS_PTOTEMP = new List<Coordinate>();

            LNOMES_POLTEMP = new List<string>();

            I = 0;

            // Points are copied one to one. LNOMES_PTO must have an entry for every point.
            foreach (Coordinate pto in LCOORDS_PTO)
            {
                LCOORDS_PTOTEMP.Add(pto);

                LNOMES_POLTEMP.Add(LNOMES_PTO[I]);

                I++;
            }

            LCOORDS_PTO = LCOORDS_PTOTEMP;
            LNOMES_PTO = LNOMES_POLTEMP;

            //FIM

            if (LCOORDS_POL.Count > 0 || LCOORDS_LIN.Count > 0 || LCOORDS_PTO.Count > 0)
            {


                // A new GUID names the temporary page, so repeated publishes never reuse a file
                // name.
                string GUID = System.Guid.NewGuid().ToString();

                FileStream fs = new FileStream(System.IO.Path.GetTempPath() + GUID + ".htm", FileMode.Create);

                List<Coordinate> C = new List<Coordinate>();

                // The map centre is the first vertex of the first polygon, else of the first line,
                // else the first point. That first geometry must have at least one vertex, or C[0]
                // below throws. The same X and Y are reused later by the "Mapeamento" button.
                if (LCOORDS_POL.Count > 0)
                {
                    C = CS_Convertion.Reproject(LCOORDS_POL[0], EPSGPROJETO, 4326);
                }
                else
                {

                    if (LCOORDS_LIN.Count > 0)
                    {
                        C = CS_Convertion.Reproject(LCOORDS_LIN[0], EPSGPROJETO, 4326);
                    }
                    else
                    {
                        if (LCOORDS_PTO.Count > 0)
                        {
                            C = CS_Convertion.Reproject(LCOORDS_PTO, EPSGPROJETO, 4326);

                        }
                    }
                }


                string X = C[0].X.ToString("0.000000000000", SYNOREL.INVARIANT);
                string Y = C[0].Y.ToString("0.000000000000", SYNOREL.INVARIANT);

                using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
                {

                    sw.WriteLine("<!DOCTYPE html>");
                    sw.WriteLine("<html>");
                    sw.WriteLine("  <head>");
                    sw.WriteLine("    <meta name=\"viewport\" content=\"initial-scale=1.0, user-scalable=no\">");
                    sw.WriteLine("    <meta charset=\"utf-8\">");
                    sw.WriteLine("    <title>AgroCAD Publish to Google Maps</title>");
                    sw.WriteLine("    <style>");
                    sw.WriteLine("      html, body {");
                    sw.WriteLine("        height: 100%;");
                    sw.WriteLine("        padding: 0;");
                    sw.WriteLine("        margin: 0;");
                    sw.WriteLine("        }");


                    sw.WriteLine("      #map {");
                    sw.WriteLine("       height: 100%;");
                    sw.WriteLine("       width: 100%;");
                    sw.WriteLine("       overflow: hidden;");
                    sw.WriteLine("       float: left;");
                    sw.WriteLine("       border: thin solid #333;");
                    sw.WriteLine("       }");

                    sw.WriteLine("    </style>");
                    sw.WriteLine("  </head>");
                    sw.WriteLine("  <body>");
                    sw.WriteLine("    <div id=\"map\"></div>");
                    sw.WriteLine("    <script>");
                    sw.WriteLine("      function initMap() {");
                    sw.WriteLine("        const map = new google.maps.Map(document.getElementById(\"map\"), {");
                    sw.WriteLine("          zoom: 15,");
                    sw.WriteLine("          mapTypeId: 'satellite',");
                    sw.WriteLine("          center: { lat: " + Y + ", lng: " + X + " },");
                    sw.WriteLine("        });");
                    // The geolocation options give each lookup up to 20000 ms (20 s) and accept a
                    // cached fix up to 600000 ms (10 minutes) old.
                    sw.WriteLine("        const options = {");
                    sw.WriteLine("          enableHighAccuracy: true,");
                    sw.WriteLine("          timeout: 20000,");
                    sw.WriteLine("          maximumAge: 600000");
                    sw.WriteLine("        };");





                    // Set the fill color of polygons based on the derived
                    // 'color' property.
                    sw.WriteLine("map.data.setStyle(function(feature) {");
                    sw.WriteLine("var color = feature.getProperty('color');");
                    sw.WriteLine("return ({");
                    sw.WriteLine("fillColor: color,");
                    sw.WriteLine("strokeColor: color,");
                    sw.WriteLine("strokeWeight: 1");
                    sw.WriteLine("});");

                    sw.WriteLine("});");

                    //POLIGONOS

                    List<string> LCORES = new List<string>();

                    List<List<List<Coordinate>>> LLPOLS_ORD = new List<List<List<Coordinate>>>();

                    List<List<string>> LNOMES__POLS_ORD = new List<List<string>>();



                    // Groups polygons by colour in order of first appearance, so that each colour
                    // yields one map.data feature. For example, colours [red, blue, red] give
                    // groups red:[0,2] and blue:[1]. LCORES[P], LLPOLS_ORD[P] and
                    // LNOMES__POLS_ORD[P] always refer to the same group.
                    for (int i = 0; i < LCORES_POL.Count; i++)
                    {
                        if (!LCORES.Contains(LCORES_POL[i]))
                        {
                            LCORES.Add(LCORES_POL[i]);

                            LLPOLS_ORD.Add(new List<List<Coordinate>>() { LCOORDS_POL[i] });

                            LNOMES__POLS_ORD.Add(new List<string>() { LNOMES_POL[i] });
                        }
                        else
                        {
                            int N = LCORES.IndexOf(LCORES_POL[i]);

                            LLPOLS_ORD[N].Add(LCOORDS_POL[i]);

                            LNOMES__POLS_ORD[N].Add(LNOMES_POL[i]);
                        }
                    }



                    for (int P = 0; P < LLPOLS_ORD.Count; P++)
                    {


                        for (int IPOLS = 0; IPOLS < LLPOLS_ORD[P].Count; IPOLS++)
                        {
                            C = CS_Convertion.Reproject(LLPOLS_ORD[P][IPOLS], EPSGPROJETO, 4326);

                            // Each ring is declared as a JavaScript const array of {lat, lng},
                            // with latitude taken from Y and longitude from X. The const is then
                            // referenced by name in the feature below.
                            sw.WriteLine("        const " + LNOMES__POLS_ORD[P][IPOLS] + " = [");

                            foreach (Coordinate POL in C)
                            {
                                sw.WriteLine("          { lat: " + POL.Y.ToString("0.000000000000", SYNOREL.INVARIANT) + ", lng: " + POL.X.ToString("0.000000000000", SYNOREL.INVARIANT) + " },");
                            }

                            sw.WriteLine("        ];");

                        }



                        // All rings of one colour group are passed together as the ring list of a
                        // single Data.Polygon.
                        sw.WriteLine("        map.data.add({geometry: new google.maps.Data.Polygon([");

                        foreach (string NS in LNOMES__POLS_ORD[P]) sw.WriteLine("                        " + NS + ",");

                        sw.WriteLine("        ]),");
                        sw.WriteLine("properties: {color: '" + LCORES[P] + "' }");
                        sw.WriteLine("                            });");

                    }

                    //LINHAS  
                    LCORES = new List<string>();

                    List<List<List<Coordinate>>> LLLIN_ORD = new List<List<List<Coordinate>>>();

                    LNOMES__POLS_ORD = new List<List<string>>();




                    // Lines are grouped by colour the same way as polygons, and each group becomes
                    // one MultiLineString feature. LNOMES__POLS_ORD is reused here to hold the
                    // line names.
                    for (int i = 0; i < LCORES_LIN.Count; i++)
                    {
                        if (!LCORES.Contains(LCORES_LIN[i]))
                        {
                            LCORES.Add(LCORES_LIN[i]);

                            LLLIN_ORD.Add(new List<List<Coordinate>>() { LCOORDS_LIN[i] });

                            LNOMES__POLS_ORD.Add(new List<string>() { LNOMES_LIN[i] });
                        }
                        else
                        {
                            int N = LCORES.IndexOf(LCORES_LIN[i]);

                            LLLIN_ORD[N].Add(LCOORDS_LIN[i]);

                            LNOMES__POLS_ORD[N].Add(LNOMES_LIN[i]);
                        }
                    }



                    for (int L = 0; L < LLLIN_ORD.Count; L++)
                    {


                        for (int ILIN = 0; ILIN < LLLIN_ORD[L].Count; ILIN++)
                        {
                            C = CS_Convertion.Reproject(LLLIN_ORD[L][ILIN], EPSGPROJETO, 4326);

                            sw.WriteLine("        const " + LNOMES__POLS_ORD[L][ILIN] + " = [");

                            foreach (Coordinate POL in C)
                            {
                                sw.WriteLine("          { lat: " + POL.Y.ToString("0.000000000000", SYNOREL.INVARIANT) + ", lng: " + POL.X.ToString("0.000000000000", SYNOREL.INVARIANT) + " },");
                            }

                            sw.WriteLine("        ];");

                        }



                        sw.WriteLine("        map.data.add({geometry: new google.maps.Data.MultiLineString([");

                        foreach (string NS in LNOMES__POLS_ORD[L]) sw.WriteLine("                        " + NS + ",");

                        sw.WriteLine("        ]),");
                        sw.WriteLine("properties: {color: '" + LCORES[L] + "' }");
                        sw.WriteLine("                            });");

                    }

                    // Each point becomes a marker whose JavaScript variable name comes from
                    // LNOMES_PTO. The click listener below refers to the marker by that variable
                    // name.
                    if (LCOORDS_PTO.Count > 0)
                    {
                        var  PTOS = CS_Convertion.Reproject(LCOORDS_PTO, EPSGPROJETO, 4326);

                        for (int W = 0; W < PTOS.Count; W++)

                        {
                            Coordinate PTO = PTOS[W];

                            string VARNAME = LNOMES_PTO[W];

                            sw.WriteLine("var " + VARNAME + " = new google.maps.Marker({");
                            sw.WriteLine("  position: { lat: " + PTO.Y.ToString("0.000000000000", SYNOREL.INVARIANT) + ", lng: " + PTO.X.ToString("0.000000000000", SYNOREL.INVARIANT) + " } ,");
                            sw.WriteLine("  map: map,");
                            // 'url' is stored on the marker object and read back by the click
                            // listener, which navigates the page to it.
                            sw.WriteLine("  url: 'https://synorel.example',");
                            sw.WriteLine("  icon: {");
                            sw.WriteLine("    url: \"https://synorel.example/wp-content/uploads/2022/09/LOGOINDICADOR.png\",");
                            sw.WriteLine("    labelOrigin: new google.maps.Point(16, -10),");
                            sw.WriteLine("    color: \"" + LCORES_PTO[W] + "\",");
                            sw.WriteLine("  //  size: new google.maps.Size(64,64),");
                            sw.WriteLine("  //  anchor: new google.maps.Point(16,32)");
                            sw.WriteLine("  //fillColor: '#00FF00',");

                            sw.WriteLine("  //fillOpacity: 1.0,");
                            sw.WriteLine("  //strokeColor: '#000000',");
                            sw.WriteLine("  //strokeWeight: 1,");
                            sw.WriteLine("  //scale: 0.1,");
                            sw.WriteLine("  anchor: new google.maps.Point(16, 16),");
                            sw.WriteLine("  },");
                            sw.WriteLine("  label: {");
                            sw.WriteLine("    color: \"#FFFF00\",");
                            sw.WriteLine("    fontWeight: \"bold\"");
                            sw.WriteLine("  }");
                            sw.WriteLine("});");

                            sw.WriteLine("google.maps.event.addListener(" + VARNAME + ", 'click', function()");
                            sw.WriteLine("{");
                            sw.WriteLine("window.location.href = " + VARNAME + ".url;");
                            sw.WriteLine("});");

                        }
                    }

                    





                    // The location marker starts at the map centre and is moved only when a
                    // geolocation fix arrives.
                    sw.WriteLine("      var POSICAO = new google.maps.Marker({");
                    sw.WriteLine("      position: map.getCenter(),");
                    sw.WriteLine("      map,");
                    sw.WriteLine("      title: \"Sua Localização\",");
                    sw.WriteLine("      });");
                    sw.WriteLine("      infoWindow = new google.maps.InfoWindow();");
                    sw.WriteLine("        const locationButton = document.createElement(\"button\");");
                    sw.WriteLine("        locationButton.textContent = \"Posição Atual\";");
                    sw.WriteLine("        locationButton.classList.add(\"custom-map-control-button\");");
                    sw.WriteLine("        locationButton.style.width = '150px';");
                    sw.WriteLine("        locationButton.style.height = '40px';");
                    sw.WriteLine("        locationButton.style.background = 'green';");
                    sw.WriteLine("        locationButton.style.color = 'yellow';");
                    sw.WriteLine("        locationButton.style.fontSize = '18px';");
                    sw.WriteLine("        map.controls[google.maps.ControlPosition.LEFT_BOTTOM].push(locationButton);");
                    // This button centres the map on the current position. A refused or failed
                    // lookup opens the info window with an error message at the current map
                    // centre.
                    sw.WriteLine("        locationButton.addEventListener(\"click\", () => {");
                    sw.WriteLine("          if (navigator.geolocation) {");
                    sw.WriteLine("            navigator.geolocation.getCurrentPosition(");
                    sw.WriteLine("             (position) => {");
                    sw.WriteLine("                const pos = {");
                    sw.WriteLine("                  lat: position.coords.latitude,");
                    sw.WriteLine("                  lng: position.coords.longitude,");
                    sw.WriteLine("                };");
                    sw.WriteLine("                POSICAO.setPosition(pos);");
                    sw.WriteLine("                map.setCenter(pos);");
                    sw.WriteLine("              },");
                    sw.WriteLine("              () => {");
                    sw.WriteLine("                handleLocationError(true, infoWindow, map.getCenter());");
                    sw.WriteLine("              }, options");
                    sw.WriteLine("            );");
                    sw.WriteLine("          } else {");
                    sw.WriteLine("            handleLocationError(false, infoWindow, map.getCenter());");
                    sw.WriteLine("          }");
                    sw.WriteLine("        });");


                    sw.WriteLine("        const originButton = document.createElement(\"button\");");
                    sw.WriteLine("        originButton.textContent = \"Mapeamento\";");
                    sw.WriteLine("        originButton.classList.add(\"custom-map-control-button\");");
                    sw.WriteLine("        originButton.style.width = '150px';");
                    sw.WriteLine("        originButton.style.height = '40px';");
                    sw.WriteLine("        originButton.style.background = 'green';");
                    sw.WriteLine("        originButton.style.color = 'yellow';");
                    sw.WriteLine("        originButton.style.fontSize = '18px';");
                    sw.WriteLine("        map.controls[google.maps.ControlPosition.LEFT_BOTTOM].push(originButton);");
                    sw.WriteLine("          originButton.addEventListener(\"click\", () => {");
                    
                    // The project origin is written into the page as literal numbers, so this
                    // button always returns the map to the centre chosen at generation time.
                    sw.WriteLine("          origem = { lat: " + Y + ", lng: " + X + " };");
                    sw.WriteLine("          map.setCenter(origem);");
                    sw.WriteLine("        });");






                      // Every 5000 ms (5 s) the location marker is refreshed without recentring
                      // the map, so the user can pan freely while the marker keeps moving.
                      sw.WriteLine("        setInterval(function(){ posicao(map, POSICAO); }, 5000);");

                    sw.WriteLine("      }");
                    sw.WriteLine("      function handleLocationError(browserHasGeolocation, infoWindow, pos) {");
                    sw.WriteLine("        infoWindow.setPosition(pos);");
                    sw.WriteLine("        infoWindow.setContent(");
                    sw.WriteLine("          browserHasGeolocation");
                    sw.WriteLine("            ? \"Erro: Não foi possível obter a sua localização.\"");
                    sw.WriteLine("            : \"Erro: Seu browser não suporta geolocalização.\"");
                    sw.WriteLine("        );");
                    sw.WriteLine("        infoWindow.open(map);");
                    sw.WriteLine("      }");

                    // Runs the same lookup as the location button but only moves the marker. It
                    // reads the infoWindow global, which exists only after initMap has run.
                    sw.WriteLine("      function posicao(map, POSICAO)");
                    sw.WriteLine("       {");
                    sw.WriteLine("        const options = {");
                    sw.WriteLine("          enableHighAccuracy: true,");
                    sw.WriteLine("          timeout: 20000,");
                    sw.WriteLine("          maximumAge: 600000");
                    sw.WriteLine("        };");
                    sw.WriteLine("         if (navigator.geolocation)");
                    sw.WriteLine("           {");
                    sw.WriteLine("             navigator.geolocation.getCurrentPosition(");
                    sw.WriteLine("             (position) => {");
                    sw.WriteLine("               var pos = {");
                    sw.WriteLine("                 lat: position.coords.latitude,");
                    sw.WriteLine("                 lng: position.coords.longitude,");
                    sw.WriteLine("               };");
                    sw.WriteLine("               POSICAO.setPosition(pos);");
                    sw.WriteLine("            },");
                    sw.WriteLine("            () => {");
                    sw.WriteLine("              handleLocationError(true, infoWindow, map.getCenter());");
                    sw.WriteLine("            }, options");
                    sw.WriteLine("          );");
                    sw.WriteLine("        }");
                    sw.WriteLine("        else");
                    sw.WriteLine("        {");
                    sw.WriteLine("          handleLocationError(false, infoWindow, map.getCenter());");
                    sw.WriteLine("        }");
                    sw.WriteLine("      }");
                    

                    // The API script is loaded with callback=initMap, so the initializer must be
                    // reachable on window by that name when the script finishes loading.
                    sw.WriteLine("      window.initMap = initMap;");
                    sw.WriteLine("    </script>");
                    sw.WriteLine("    <script async");
                    sw.WriteLine("    src=\"https://maps.googleapis.com/maps/api/js?key=YOUR_GOOGLE_MAPS_API_KEY&callback=initMap\">");
                    sw.WriteLine("    </script>");
                    sw.WriteLine("  </body>");
                    sw.WriteLine("</html>");

                }

                // The page is uploaded only after the using block has closed and flushed the
                // writer. Clipboard.SetText needs the calling thread to be STA, and it throws if
                // RESULT is null or empty.
                string RESULT = UploadS3(System.IO.Path.GetTempPath() + GUID + ".htm");

                TeltanoIO.OpenURL(RESULT);

                Clipboard.SetText(RESULT);

                return true;
            }
            else return false;
        }


    }
}
