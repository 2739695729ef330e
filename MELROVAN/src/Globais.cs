using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using DotSpatial.Data;
using DotSpatial.Topology;
using Autodesk.AutoCAD.ApplicationServices;

namespace MELROVAN
{
    /// <summary>
    /// All fields are public and static, so every form and command reads and writes the same state
    /// for as long as the plug-in stays loaded.
    /// </summary>
    public static class Globais
    {
        public static List<double> LD = new List<double>();
        public static List<DateTime> LDATAS = new List<DateTime>();
        public static List<List<List<int>>> LPaletaCores = new List<List<List<int>>>();

        public static string txtNomeMapa = "";
        public static DotSpatial.Data.IFeatureSet fs;
        public static double maxAresta = 40;
        public static string TipoGeom;
        public static string TipoDado;
        public static string ArquivoSHP;

        public static Point3dCollection points = new Point3dCollection();

        //recupera os dados por parte do arquivo pelo passo de leitura
        public static int PassoLeitura = 1;

        public static List<List<int>> EstaPaleta = new List<List<int>>();
        /// <summary>
        /// Each inner list is one polygon's vertices.
        /// </summary>
        public static List<List<Point3d>> VPoligonos = new List<List<Point3d>>();//converte o almacamento do poligono para genrericos
        /// <summary>
        /// Starts null, unlike the other lists, and must be assigned before use.
        /// </summary>
        public static List<List<double>> LTOTCALC;

        public static int METODO = 0;
        public static List<List<int>> CORESFX = new List<List<int>>();
        public static List<List<double>> VALORESFX = new List<List<double>>();
        public static List<string> VDISCRETOS = new List<string>();

        public static int FATAJU = 1;
    }

}
