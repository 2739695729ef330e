using System;
using System.Text;
using System.Resources;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using AGE;             
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Teltano;
using Teltano.Licensing;

/// <summary>
/// AutoCAD calls Initialize when this assembly is loaded and Terminate when the application shuts
/// down.
/// </summary>
public class InitializationTest : IExtensionApplication
{ 
    internal string secret = "<secret>";
    public void Initialize()
    {
        //.NET Core apps need to call this registration method before 
        //trying to use any specific code page except US - ASCII, ibm437, and ISO - 8859 - 1. 
        //Otherwise, the app's code points might be interpreted improperly,
        //which might cause crashes unexpectedly or generate corrupted data.

       System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

        // Progress messages go to the command line of whichever drawing is active at load time.
        Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
      
        //Start the licensing system
        Teltano.LicenseSystem.StartLicenseSystem("AgroCAD");

        ed.WriteMessage("\nEngine License Initialized.");

        //Load Options! 
        AGE.SYNOREL.AGE_READ_OPTIONS();
        ed.WriteMessage("\nOptions Loaded.");

        // Set before Load so the translation files are read as UTF-8.
        AGK_Translation_Loader.I18n.encoding = Encoding.UTF8;

        AGK_Translation_Loader.I18n.Load();




    }

    public void Terminate()
    {
        System.Console.WriteLine("\nEngine License Terminated...");
    }
}
