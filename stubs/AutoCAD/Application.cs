// Stands in for AutoCAD's application layer (ApplicationServices, Runtime attributes and errors, Colors): documents, system variables, LISP symbols, dialogs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Host;

namespace Autodesk.AutoCAD.Runtime
{
    public enum ErrorStatus
    {
        OK, NotOpenForWrite, KeyNotFound, NullObjectId, NoActiveTransactions, WasErased, InvalidInput, InvalidIndex,
        DuplicateRecordName, NotInDatabase, AlreadyInDb, UnknownHandle, NullExtents, NotApplicable, RegAppIdNotFound,
        BadDxfSequence, NotTopTransaction, FileNotFound, InvalidLayer, BadDwgFile, WrongObjectType,
    }

    public class Exception : System.Exception
    {
        public Exception() : this(ErrorStatus.OK) { }
        public Exception(ErrorStatus errorStatus) : base("e" + errorStatus) { ErrorStatus = errorStatus; }
        public Exception(ErrorStatus errorStatus, string message) : base(message) { ErrorStatus = errorStatus; }
        public ErrorStatus ErrorStatus { get; }
    }

    [Flags] public enum CommandFlags { Modal = 0, Transparent = 1, UsePickSet = 2, Redraw = 4, NoPerspective = 8, NoMultiple = 16, NoTileMode = 32, NoPaperSpace = 64, Session = 0x200000 }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public CommandMethodAttribute(string globalName, CommandFlags flags) { GlobalName = globalName; Flags = flags; }
        public CommandMethodAttribute(string groupName, string globalName, CommandFlags flags) { GroupName = groupName; GlobalName = globalName; Flags = flags; }
        /// <summary>
        /// The localizedNameId is not kept here, whereas AutoCAD reads it as the resource id of the
        /// command's localized name.
        /// </summary>
        public CommandMethodAttribute(string groupName, string globalName, string localizedNameId, CommandFlags flags) { GroupName = groupName; GlobalName = globalName; Flags = flags; }
        public string GlobalName { get; }
        public string GroupName { get; }
        public CommandFlags Flags { get; }
    }

    /// <summary>Names a class that holds commands; with any of these on an assembly only the listed classes are searched.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class CommandClassAttribute : Attribute
    {
        public CommandClassAttribute(Type type) { Type = type; }
        public Type Type { get; }
    }

    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }
}

namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod { ByLayer = 192, ByBlock = 193, ByColor = 194, ByAci = 195, ByPen = 196, Foreground = 197, None = 200 }

    public sealed class Color
    {
        readonly byte r, g, b;
        Color(ColorMethod m, short index, byte r, byte g, byte b) { ColorMethod = m; ColorIndex = index; this.r = r; this.g = g; this.b = b; }
        /// <summary>A new colour is ByLayer.</summary>
        public Color() : this(ColorMethod.ByLayer, 256, 0, 0, 0) { }
        public ColorMethod ColorMethod { get; }
        public short ColorIndex { get; }
        public bool IsByLayer => ColorMethod == ColorMethod.ByLayer;
        public byte Red => ColorValue.R;
        public byte Green => ColorValue.G;
        public byte Blue => ColorValue.B;
        public System.Drawing.Color ColorValue => ColorMethod == ColorMethod.ByColor ? System.Drawing.Color.FromArgb(r, g, b) : Aci.ToRgb(ColorIndex);

        public static Color FromRgb(byte red, byte green, byte blue) => new Color(ColorMethod.ByColor, Aci.Nearest(red, green, blue), red, green, blue);
        public static Color FromColorIndex(ColorMethod colorMethod, short colorIndex)
        {
            if (colorMethod == ColorMethod.ByLayer) colorIndex = 256;
            if (colorMethod == ColorMethod.ByBlock) colorIndex = 0;
            if (colorIndex == 256) colorMethod = ColorMethod.ByLayer;
            else if (colorIndex == 0) colorMethod = ColorMethod.ByBlock;
            return new Color(colorMethod, colorIndex, 0, 0, 0);
        }
        public override bool Equals(object o) => o is Color c && c.ColorMethod == ColorMethod && c.ColorIndex == ColorIndex && c.r == r && c.g == g && c.b == b;
        public override int GetHashCode() => ColorIndex ^ (r << 16) ^ (g << 8) ^ b;
        public override string ToString() => IsByLayer ? "BYLAYER" : ColorMethod == ColorMethod.ByBlock ? "BYBLOCK" : ColorMethod == ColorMethod.ByColor ? r + "," + g + "," + b : ColorIndex.ToString();
    }

    public struct EntityColor
    {
        readonly Color c;
        internal EntityColor(Color color) { c = color; }
        /// <summary>The RGB value (0x00RRGGBB) of an ACI colour index.</summary>
        public static int LookUpRgb(byte colorIndex) => Color.FromColorIndex(ColorMethod.ByAci, colorIndex).ColorValue.ToArgb() & 0xFFFFFF;
        public byte Red => c.Red;
        public byte Green => c.Green;
        public byte Blue => c.Blue;
        public short ColorIndex => c.ColorIndex;
        public ColorMethod ColorMethod => c.ColorMethod;
    }

    /// <summary>The AutoCAD Color Index palette.</summary>
    static class Aci
    {
        internal static System.Drawing.Color ToRgb(int i)
        {
            int[] basic = { 0x000000, 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF, 0x808080, 0xC0C0C0 };
            if (i >= 0 && i < 10) return System.Drawing.Color.FromArgb(basic[i] >> 16, (basic[i] >> 8) & 255, basic[i] & 255);
            if (i >= 250 && i <= 255) { int v = new[] { 51, 91, 132, 173, 214, 255 }[i - 250]; return System.Drawing.Color.FromArgb(v, v, v); }
            if (i < 10 || i > 255) return System.Drawing.Color.FromArgb(255, 255, 255);
            int hue = i / 10 - 1, shade = i % 10;
            int up = new[] { 0, 63, 127, 191 }[hue % 4], down = new[] { 255, 191, 127, 63 }[hue % 4];
            int[] rgb;
            switch (hue / 4)
            {
                case 0: rgb = new[] { 255, up, 0 }; break;
                case 1: rgb = new[] { down, 255, 0 }; break;
                case 2: rgb = new[] { 0, 255, up }; break;
                case 3: rgb = new[] { 0, down, 255 }; break;
                case 4: rgb = new[] { up, 0, 255 }; break;
                default: rgb = new[] { 255, 0, down }; break;
            }
            int level = new[] { 255, 165, 127, 76, 38 }[shade / 2];
            int[] c = rgb.Select(x => x * level / 255).ToArray();
            if (shade % 2 == 1) c = c.Select(x => x + (level - x) / 2).ToArray();
            return System.Drawing.Color.FromArgb(c[0], c[1], c[2]);
        }
        internal static short Nearest(byte r, byte g, byte b)
        {
            short best = 7; int bd = int.MaxValue;
            for (short i = 1; i < 256; i++)
            {
                var c = ToRgb(i); int d = (c.R - r) * (c.R - r) + (c.G - g) * (c.G - g) + (c.B - b) * (c.B - b);
                if (d < bd) { bd = d; best = i; }
            }
            return best;
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager => Session.Current.Documents;
        public static object GetSystemVariable(string name) => Session.Current.GetVar(name);
        public static void SetSystemVariable(string name, object value) => Session.Current.SetVar(name, value);
        /// <summary>
        /// Does nothing here, whereas AutoCAD's UpdateScreen redraws the application window so that
        /// changes made during a command show at once.
        /// </summary>
        public static void UpdateScreen() { }
        public static void ShowAlertDialog(string message) => Session.Current.Alert(message);
        public static event BeginQuitEventHandler BeginQuit;
        /// <summary>The session ends: BeginQuit is raised once, and its handlers go with the session.</summary>
        internal static void Quit() { var q = BeginQuit; BeginQuit = null; q?.Invoke(null, EventArgs.Empty); }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public delegate void BeginQuitEventHandler(object sender, EventArgs e);

    /// <summary>The COM application object reached through dynamic: zooms the active drawing.</summary>
    public class AcadApplicationObject
    {
        public void ZoomExtents()
        {
            var doc = Application.DocumentManager.MdiActiveDocument; if (doc == null) return;
            doc.Database.UpdateExt(true);
            Autodesk.AutoCAD.Geometry.Point3d a = doc.Database.Extmin, b = doc.Database.Extmax;
            if (a.X > b.X) return;
            var v = doc.Editor.GetCurrentView();
            v.CenterPoint = new Autodesk.AutoCAD.Geometry.Point2d((a.X + b.X) / 2, (a.Y + b.Y) / 2); v.Width = Math.Max(b.X - a.X, 1e-6); v.Height = Math.Max(b.Y - a.Y, 1e-6);
            doc.Editor.SetCurrentView(v);
        }
        /// <summary>
        /// Leaves the view as it is, whereas AutoCAD's ZoomPrevious goes back to the view shown
        /// before the last zoom or pan.
        /// </summary>
        public void ZoomPrevious() { }
    }

    public static class Application
    {
        public static DocumentCollection DocumentManager => Session.Current.Documents;
        public static object GetSystemVariable(string name) => Session.Current.GetVar(name);
        public static void SetSystemVariable(string name, object value) => Session.Current.SetVar(name, value);
        /// <summary>
        /// As in the Core class, no redraw happens here, unlike in AutoCAD.
        /// </summary>
        public static void UpdateScreen() { }
        public static void ShowAlertDialog(string message) => Session.Current.Alert(message);
        public static DialogResult ShowModalDialog(Form formToShow) => ShowModalDialog(null, formToShow, true);
        public static DialogResult ShowModalDialog(IWin32Window owner, Form formToShow) => ShowModalDialog(owner, formToShow, true);
        /// <summary>
        /// Neither the owner nor persistSizeAndPosition is read here. In AutoCAD the owner is the
        /// dialog's parent window, and the flag makes the dialog's size and place carry over from
        /// one showing to the next.
        /// </summary>
        public static DialogResult ShowModalDialog(IWin32Window owner, Form formToShow, bool persistSizeAndPosition) => Session.Current.Dialogs.ShowModal(formToShow);
        public static void ShowModelessDialog(Form formToShow) => Session.Current.Dialogs.ShowModeless(formToShow);
        /// <summary>
        /// The owner window is not read here, unlike in AutoCAD, which makes it the parent of the
        /// dialog.
        /// </summary>
        public static void ShowModelessDialog(IWin32Window owner, Form formToShow) => Session.Current.Dialogs.ShowModeless(formToShow);
        public static event BeginQuitEventHandler BeginQuit { add => Core.Application.BeginQuit += value; remove => Core.Application.BeginQuit -= value; }
        public static object AcadApplication { get; } = new AcadApplicationObject();
        public static Autodesk.AutoCAD.Windows.Data.UIBindings UIBindings => Session.Current.UIBindings;
    }

    public class DocumentCollection : IEnumerable
    {
        internal readonly List<Document> docs = new List<Document>();
        internal Document active;
        public Document MdiActiveDocument { get => active; set => active = value; }
        public int Count => docs.Count;
        public IEnumerator GetEnumerator() => docs.GetEnumerator();
    }

    /// <summary>
    /// Dispose releases nothing, and LockDocument takes no lock. So nothing here keeps other code
    /// out of a document, as an AutoCAD document lock does.
    /// </summary>
    public sealed class DocumentLock : IDisposable { public void Dispose() { } }

    public sealed class Document
    {
        internal readonly Dictionary<string, object> lisp = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        /// <summary>One instance of each command class per drawing, as AutoCAD keeps them.</summary>
        internal readonly Dictionary<Type, object> commandObjects = new Dictionary<Type, object>();
        internal Document(Database db, string name) { Database = db; Name = name; Editor = new Editor(this); }
        public Database Database { get; internal set; }
        public Editor Editor { get; }
        public string Name { get; internal set; }
        public bool IsNamedDrawing => !string.IsNullOrEmpty(Database.Filename);
        public Autodesk.AutoCAD.DatabaseServices.TransactionManager TransactionManager => Database.TransactionManager;
        public DocumentLock LockDocument() => new DocumentLock();

        /// <summary>The value of a LISP symbol, or null (nil) when it is not set.</summary>
        public object GetLispSymbol(string name) => lisp.TryGetValue(name, out object v) ? v : null;
        public void SetLispSymbol(string name, object value)
        {
            // nil unsets the symbol
            if (value == null || (value is TypedValue tv && tv.TypeCode == 5019)) { lisp.Remove(name); return; }
            if (value is TypedValue t) value = t.Value;
            lisp[name] = value;
        }

        /// <summary>
        /// Only the command string is used. AutoCAD reads activate, wrapUpInactiveDoc and
        /// echoCommand: to switch to the document first, to finish a command in an inactive
        /// document, and to echo the string at the prompt.
        /// </summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand) => Session.Current.Queue(command);
    }
}
