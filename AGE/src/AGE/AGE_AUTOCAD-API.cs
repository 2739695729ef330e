using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;
using Teltano.GeoAPI;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.Drawing;
using RCAD = Autodesk.AutoCAD.ApplicationServices.Application;

namespace AGE
{
    public partial class AUTOCAD
	{
		
		public class CORES_TEXTOS
		{
			public int LIN;
			public int COL;
			public Color COR;
		}
		
		public class DESCRITIVO_TABELA
		{
			/// <summary>
			/// Lines and all text colors default to cyan.
			/// </summary>
			public Color COR_LINHAS = Color.FromArgb(0, byte.MaxValue, byte.MaxValue);
			public string TIT_STEXTO;
			public double TIT_HTEXTO = 5.0;
			public double TIT_HLINHA = 25.0;
			public Color TIT_CTEXTO = Color.FromArgb(0, byte.MaxValue, byte.MaxValue);
			public List<string> CAB_STEXTOS;
			public Color CAB_CTEXTO = Color.FromArgb(0, byte.MaxValue, byte.MaxValue);
			public double CAB_HTEXTO = 5.0;
			public double CAB_HLINHA = 20.0;
			public List<double> CAB_WCOLUNAS;
			public List<List<string>> BDY_STEXTOS;
			public Color BDY_CTEXTO = Color.FromArgb(0, byte.MaxValue, byte.MaxValue);
			public double BDY_HTEXTO = 2.5;
			public double BDY_HLINHA = 10.0;
			public List<string> ROD_STEXTOS;
			public Color ROD_CTEXTO = Color.FromArgb(0, byte.MaxValue, byte.MaxValue);
			public double ROD_HTEXTO = 5.0;
			public double ROD_HLINHA = 15.0;
		}

		
    }
	
	public static class EditorExtension
    {
      public static void Zoom(this Editor ed, Extents3d ext)
      {
        if (ed == null)
          throw new System.ArgumentNullException(nameof (ed));
        using (ViewTableRecord currentView = ed.GetCurrentView())
        {
          // Maps the extents into the view's own plane, with the target at the origin and the view
          // twist applied, so width, height and center below are measured in view coordinates.
          Matrix3d matrix3d = Matrix3d.WorldToPlane(((AbstractViewTableRecord) currentView).ViewDirection) * Matrix3d.Displacement(Point3d.Origin - ((AbstractViewTableRecord) currentView).Target) * Matrix3d.Rotation(((AbstractViewTableRecord) currentView).ViewTwist, ((AbstractViewTableRecord) currentView).ViewDirection, ((AbstractViewTableRecord) currentView).Target);
          ext.TransformBy(matrix3d);
          ((AbstractViewTableRecord) currentView).Width = ext.MaxPoint.X - ext.MinPoint.X;
          ((AbstractViewTableRecord) currentView).Height = ext.MaxPoint.Y - ext.MinPoint.Y;
          ((AbstractViewTableRecord) currentView).CenterPoint = new Point2d((ext.MaxPoint.X + ext.MinPoint.X) / 2.0, (ext.MaxPoint.Y + ext.MinPoint.Y) / 2.0);
          // Changes to the view record take effect only once it is set back on the editor.
          ed.SetCurrentView(currentView);
        }
      }

      public static void ZoomExtents(this Editor ed)
      {
        Database database = ed.Document.Database;
        // Recomputes the stored drawing extents before they are read.
        database.UpdateExt(false);
        // A cvport of 1 means paper space is active, so the paper space extents are used; any
        // other value uses model space extents.
        Extents3d ext = (short) Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("cvport") != (short) 1 ? new Extents3d(database.Extmin, database.Extmax) : new Extents3d(database.Pextmin, database.Pextmax);
        ed.Zoom(ext);
      }
    }
}
