using System;
using Exception = System.Exception;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

using Autodesk.AutoCAD.GraphicsInterface;





using Teltano;


using AGE;


namespace SYNOREL
{
    class IMPORT
    {
        /// <summary>
        /// Shared by all callers; created once with no message of its own.
        /// </summary>
        public static Exception ERROR = new Exception(); string secret = "<secret>";


    }
}
