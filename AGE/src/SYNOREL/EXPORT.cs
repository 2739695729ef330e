using System;
using Exception = System.Exception;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

using Autodesk.AutoCAD.GraphicsInterface;


using AGE;

using System;
using AGE;
using Teltano;


namespace SYNOREL
{
    class EXPORT
    {
        /// <summary>
        /// One shared exception instance with the default message, created once for the whole
        /// class.
        /// </summary>
        public static Exception ERROR = new Exception();
        string secret = "<secret>";


    }
}
