using System;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AGK_Translation_Loader;
using Autodesk.AutoCAD.Internal;
using Teltano.Licensing;

public class InitializationTest : IExtensionApplication
{
    public void Initialize() // This is the entry point of our program
    {
        // Runs first, so that legacy code-page encodings can be resolved by anything loaded after
        // it.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

        LicenseProvider.Initialize(secret, @"c:\Teltano\AgroCAD\DLLs");

        // Set before Load so that the translation files are read as UTF-8.
        I18n.encoding = Encoding.UTF8;
        I18n.Load();
        ed.WriteMessage("Engine License Initialized.");
    }

    public void Terminate()
    {
        Console.WriteLine("Engine License Terminated...");
    }

    internal string secret = "<LICENSE_SECRET>";
}
