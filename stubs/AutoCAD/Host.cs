// Stands in for the AutoCAD program itself: loads plug-ins like NETLOAD, runs their commands from a script, answers prompts and dialogs (acad.exe).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Application = System.Windows.Forms.Application;

namespace Autodesk.AutoCAD.Host
{
    /// <summary>
    /// The host as tests use it in-process: Start opens one drawing, Load loads a plug-in, Run feeds script lines
    /// and returns what was printed while they ran.
    /// </summary>
    public sealed class Host : IDisposable
    {
        readonly Session session;
        Host(TextWriter echo) { session = new Session(echo); }

        /// <summary>Starts the host with one new drawing; echo (e.g. Console.Out) also receives everything printed.</summary>
        public static Host Start(TextWriter echo = null) => new Host(echo);

        public void Load(string assemblyPath) => session.Load(Assembly.LoadFrom(Path.GetFullPath(assemblyPath)), Path.GetDirectoryName(Path.GetFullPath(assemblyPath)));
        public void Load(Assembly assembly) => session.Load(assembly, Path.GetDirectoryName(assembly.Location));

        /// <summary>Runs script lines (commands, answers, @ dialog lines, host input) and returns the text printed meanwhile.</summary>
        public string Run(params string[] lines) => Run((IEnumerable<string>)lines);
        public string Run(IEnumerable<string> lines)
        {
            int start = session.Output.Length;
            session.RunScript(lines);
            return session.Output.ToString(start, session.Output.Length - start);
        }

        public Document Document => session.Documents.MdiActiveDocument;
        public Database Database => Document.Database;
        /// <summary>Everything printed since the start.</summary>
        public string Output => session.Output.ToString();
        public IEnumerable<string> Commands => session.Commands.Keys;

        public void Dispose() => session.Terminate();
    }

    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            // The arguments differ from acad.exe, which takes a startup script with the /b switch
            // and loads assemblies with NETLOAD. Here each --plugin assembly is loaded before any
            // script line runs. The last other argument is the script, and stdin is read when
            // there is none.
            var plugins = new List<string>(); string script = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--plugin" && i + 1 < args.Length) plugins.Add(args[++i]);
                else if (args[i] == "--help" || args[i] == "-h") { Console.WriteLine("usage: acad.exe [--plugin path.dll ...] [script]"); return 0; }
                else script = args[i];
            }
            var stdout = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true };
            using (var host = Host.Start(stdout))
            {
                foreach (var p in plugins) host.Load(p);
                IEnumerable<string> lines = script != null ? File.ReadLines(script) : ReadStdin();
                host.Run(lines);
            }
            stdout.WriteLine();
            return 0;
        }

        static IEnumerable<string> ReadStdin() { string l; while ((l = Console.In.ReadLine()) != null) yield return l; }
    }

    /// <summary>The running host: documents, system variables, commands, the script being read and the output.</summary>
    internal sealed class Session
    {
        internal static Session Current;
        internal readonly StringBuilder Output = new StringBuilder();
        readonly TextWriter echo;
        internal readonly DocumentCollection Documents = new DocumentCollection();
        internal readonly Dictionary<string, (MethodInfo method, Type type)> Commands = new Dictionary<string, (MethodInfo, Type)>(StringComparer.OrdinalIgnoreCase);
        readonly List<IExtensionApplication> apps = new List<IExtensionApplication>();
        readonly List<string> probeDirs = new List<string>();
        readonly Dictionary<string, object> vars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        readonly Queue<string> sent = new Queue<string>();
        internal readonly Dialogs Dialogs;
        /// <summary>The drawing's live collections for the user interface, one set per running program.</summary>
        internal readonly Autodesk.AutoCAD.Windows.Data.UIBindings UIBindings = new Autodesk.AutoCAD.Windows.Data.UIBindings();
        IEnumerator<string> script;
        string peeked; bool hasPeek, ended;
        int drawings;
        static bool hooked;

        internal Session(TextWriter echo)
        {
            this.echo = echo;
            Current = this;
            if (!hooked)
            {
                hooked = true;
                try { Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException); } catch (InvalidOperationException) { }
                Application.ThreadException += (s, e) => Current?.Report(e.Exception);
                AppDomain.CurrentDomain.AssemblyResolve += (s, e) => Current?.Resolve(e);
            }
            // Only these variables, plus the ones GetVar and SetVar map onto the drawing, are
            // known here. AutoCAD defines hundreds, so any other name throws InvalidInput in this
            // stub although AutoCAD would answer it.
            foreach (var kv in new Dictionary<string, object> {
                ["MODEMACRO"] = "", ["ATTMODE"] = (short)1, ["COLORTHEME"] = (short)0, ["CVPORT"] = (short)2, ["PICKBOX"] = (short)3,
                ["PICKADD"] = (short)2, ["PICKDRAG"] = (short)0, ["PICKFIRST"] = (short)1, ["OSMODE"] = (short)0, ["CMDECHO"] = (short)1,
                ["FILEDIA"] = (short)1, ["TILEMODE"] = (short)1, ["LUNITS"] = (short)2, ["LUPREC"] = (short)4, ["INSUNITS"] = (short)6 })
                vars[kv.Key] = kv.Value;
            Dialogs = new Dialogs(this);
            NewDrawing(new Database(true, false), null);
        }

        internal Document NewDrawing(Database db, string path)
        {
            var doc = new Document(db, path ?? "Drawing" + (++drawings) + ".dwg");
            Documents.docs.Add(doc);
            Documents.active = doc;
            Database.Working = db;
            return doc;
        }

        Document Doc => Documents.active;

        // ---------- output ----------

        internal void Write(string text)
        {
            Output.Append(text);
            if (echo != null) { echo.Write(text); echo.Flush(); }
        }

        /// <summary>
        /// An unhandled exception is printed as one "[exception]" block, with the innermost cause
        /// under TargetInvocationException and at most three stack lines. AutoCAD instead shows its
        /// unhandled-exception dialog to the user.
        /// </summary>
        internal void Report(System.Exception ex)
        {
            while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
            var where = (ex.StackTrace ?? "").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).Take(3);
            Write("\n[exception] " + ex.GetType().FullName + ": " + ex.Message + string.Concat(where.Select(l => "\n  " + l)));
        }

        internal void Alert(string message) => Write("\n[alert] " + message);

        // ---------- system variables ----------

        internal object GetVar(string name)
        {
            Database db = Doc.Database;
            switch (name.ToUpperInvariant())
            {
                case "CLAYER": return db.Clayer.IsNull ? "0" : ((LayerTableRecord)db.Clayer.Obj).Name;
                case "PDMODE": return (short)db.Pdmode;
                case "PDSIZE": return db.Pdsize;
                case "DWGNAME": return Path.GetFileName(Doc.Name);
                case "DWGPREFIX": { string d = Path.GetDirectoryName(Path.GetFullPath(Doc.Name)); return d.EndsWith(Path.DirectorySeparatorChar.ToString()) ? d : d + Path.DirectorySeparatorChar; }
                case "DWGTITLED": return (short)(Doc.IsNamedDrawing ? 1 : 0);
            }
            if (vars.TryGetValue(name, out object v)) return v;
            throw new Runtime.Exception(ErrorStatus.InvalidInput);
        }

        internal void SetVar(string name, object value)
        {
            Database db = Doc.Database;
            switch (name.ToUpperInvariant())
            {
                case "CLAYER":
                    ObjectId id = db.LayerId(Convert.ToString(value));
                    if (id.IsNull) throw new Runtime.Exception(ErrorStatus.InvalidInput);
                    db.Clayer = id; return;
                case "PDMODE": db.Pdmode = Convert.ToInt32(value); return;
                case "PDSIZE": db.Pdsize = Convert.ToDouble(value); return;
            }
            if (!vars.TryGetValue(name, out object old)) throw new Runtime.Exception(ErrorStatus.InvalidInput);
            vars[name] = Convert.ChangeType(value, old.GetType(), CultureInfo.InvariantCulture);
        }

        // ---------- plug-ins ----------

        System.Reflection.Assembly Resolve(ResolveEventArgs args)
        {
            string name = new AssemblyName(args.Name).Name;
            if (name == typeof(Session).Assembly.GetName().Name) return typeof(Session).Assembly;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) if (a.GetName().Name == name) return a;
            foreach (string d in probeDirs)
            {
                string p = Path.Combine(d, name + ".dll");
                if (File.Exists(p)) return System.Reflection.Assembly.LoadFrom(p);
            }
            return null;
        }

        /// <summary>NETLOAD: registers the commands (only the CommandClass types when the assembly names any) and starts the extension application.</summary>
        internal void Load(System.Reflection.Assembly asm, string dir)
        {
            if (dir != null && !probeDirs.Contains(dir)) probeDirs.Add(dir);
            Type[] types;
            try { types = asm.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
            var listed = asm.GetCustomAttributes(typeof(CommandClassAttribute), false).Cast<CommandClassAttribute>().Select(a => a.Type).ToList();
            int count = 0;
            foreach (Type t in listed.Count > 0 ? listed.ToArray() : types)
            {
                MethodInfo[] methods;
                try { methods = t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly); }
                catch (System.Exception) { continue; }
                foreach (var m in methods)
                    foreach (CommandMethodAttribute cm in SafeAttributes(m))
                    {
                        if (Commands.ContainsKey(cm.GlobalName)) { Write("\n[netload] command " + cm.GlobalName + " already defined; " + t.FullName + "." + m.Name + " not registered"); continue; }
                        Commands[cm.GlobalName] = (m, t);
                        count++;
                    }
            }
            Write("\n[netload] " + asm.GetName().Name + ": " + count + " commands");
            // The ExtensionApplication attribute is not read: every concrete IExtensionApplication
            // type in the assembly is created and initialized. AutoCAD uses the type that
            // attribute names when the assembly has one.
            var ext = types.Where(t => typeof(IExtensionApplication).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface).ToList();
            foreach (Type t in ext)
            {
                try
                {
                    var app = (IExtensionApplication)Activator.CreateInstance(t);
                    apps.Add(app);
                    app.Initialize();
                }
                catch (System.Exception ex) { Report(ex); }
            }
        }

        static IEnumerable<CommandMethodAttribute> SafeAttributes(MethodInfo m)
        {
            try { return m.GetCustomAttributes(typeof(CommandMethodAttribute), false).Cast<CommandMethodAttribute>().ToList(); }
            catch (System.Exception) { return Enumerable.Empty<CommandMethodAttribute>(); }
        }

        internal void Terminate()
        {
            try { Autodesk.AutoCAD.ApplicationServices.Core.Application.Quit(); } catch (System.Exception ex) { Report(ex); }
            foreach (var a in apps) { try { a.Terminate(); } catch (System.Exception ex) { Report(ex); } }
            apps.Clear();
            Dialogs.Stop();
        }

        // ---------- the script ----------

        /// <summary>The next script line, comments (;) skipped; null at the end.</summary>
        internal string PeekLine()
        {
            while (!hasPeek && !ended)
            {
                if (script != null && script.MoveNext())
                {
                    string l = script.Current ?? "";
                    if (l.TrimStart().StartsWith(";")) continue;
                    peeked = l.TrimEnd('\r'); hasPeek = true;
                }
                else ended = true;
            }
            return hasPeek ? peeked : null;
        }

        internal string TakeLine() { string l = PeekLine(); hasPeek = false; return l; }

        /// <summary>The answer to a prompt: the next line, after acting on any @ lines meant for an open dialog.</summary>
        internal string ReadAnswer(string prompt)
        {
            while (true)
            {
                string l = PeekLine();
                if (l == null) return null;
                if (l.StartsWith("@") && Dialogs.TopForm() != null) { TakeLine(); Dialogs.Apply(Dialogs.TopForm(), l); continue; }
                // The whole line, spaces included, is the answer, whereas in an AutoCAD script a
                // space ends any answer other than text.
                return TakeLine();
            }
        }

        internal void RunScript(IEnumerable<string> lines)
        {
            var saved = script; bool savedEnded = ended;
            script = lines.GetEnumerator(); ended = false; hasPeek = false;
            try
            {
                string line;
                while ((line = TakeLine()) != null)
                {
                    try { Execute(line); }
                    catch (System.Exception ex) { Report(ex); }
                    RunSent();
                    Application.DoEvents();
                }
            }
            finally { script = saved; ended = savedEnded; hasPeek = false; }
        }

        void Execute(string line)
        {
            string t = line.Trim();
            if (t.Length == 0) return;
            if (t.StartsWith("@"))
            {
                Form f = Dialogs.TopForm();
                if (f == null) Write("\n[dialog] no dialog open for " + t);
                else Dialogs.Apply(f, t);
                return;
            }
            if (t.StartsWith("(")) { Lisp(t); return; }
            string word = t.Split(' ')[0];
            string rest = t.Substring(word.Length).Trim();
            if (HostInput.Run(this, Doc, word.ToUpperInvariant(), rest)) return;
            // Only the command name is used and the rest of the line is dropped. An AutoCAD script
            // would feed the words after the name, split at spaces, to the command's prompts, so
            // in this stub the answers must stand on the following lines.
            RunCommand(word.TrimStart('_', '.'));
        }

        internal void RunCommand(string name)
        {
            if (!Commands.TryGetValue(name, out var cmd)) { Write("\nUnknown command \"" + name.ToUpperInvariant() + "\"."); return; }
            Write("\nCommand: " + name);
            Document doc = Doc;
            try
            {
                object target = null;
                if (!cmd.method.IsStatic)
                {
                    if (!doc.commandObjects.TryGetValue(cmd.type, out target))
                        doc.commandObjects[cmd.type] = target = Activator.CreateInstance(cmd.type);
                }
                // CommandMethod flags are not read, so every command, Session and Transparent ones
                // included, is invoked the same way on the active drawing. No document lock is
                // taken for it, unlike AutoCAD, which locks the document for a command that runs
                // in document context.
                cmd.method.Invoke(target, null);
            }
            catch (System.Exception ex) { Report(ex); }
            finally
            {
                // a command that left transactions open has them ended, as AutoCAD does when the command ends
                var tm = doc.Database.TransactionManager;
                while (tm.TopTransaction != null) tm.TopTransaction.Abort();
            }
        }

        /// <summary>SendStringToExecute: runs after the current command.</summary>
        internal void Queue(string s) => sent.Enqueue(s);

        void RunSent()
        {
            while (sent.Count > 0)
            {
                string s = sent.Dequeue().Trim().TrimEnd('\n', '\r', ' ');
                if (s.StartsWith("(")) { Lisp(s); continue; }
                // Words that are not plug-in commands are only printed. Built-in commands and
                // prompt answers sent through SendStringToExecute therefore do nothing here,
                // unlike AutoCAD, which feeds the whole string to its command line as typed input.
                foreach (string w in s.Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string name = w.TrimStart('_', '.');
                    if (Commands.ContainsKey(name)) RunCommand(name);
                    else Write("\n[lisp] " + w);
                }
            }
        }

        /// <summary>(setq NAME value) sets a LISP symbol; any other expression is only printed.</summary>
        void Lisp(string expr)
        {
            var m = System.Text.RegularExpressions.Regex.Match(expr, @"^\(\s*setq\s+(\S+)\s+(.*)\)\s*$", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            if (!m.Success) { Write("\n[lisp] " + expr); return; }
            string name = m.Groups[1].Value, v = m.Groups[2].Value.Trim();
            object value;
            // Only a literal value is read. A nested expression such as (setq a (+ 1 2)) stores
            // the text "(+ 1 2)" instead of 3, and any expression other than setq is printed
            // without being evaluated, unlike AutoCAD's LISP.
            if (v.StartsWith("\"") && v.EndsWith("\"") && v.Length >= 2) value = v.Substring(1, v.Length - 2).Replace("\\\"", "\"").Replace("\\\\", "\\");
            else if (v.Equals("nil", StringComparison.OrdinalIgnoreCase)) value = null;
            else if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) value = i;
            else if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) value = d;
            else value = v;
            Doc.SetLispSymbol(name, value);
            Write("\n" + expr);
        }
    }

    /// <summary>Drives the WinForms dialogs the plug-ins open: @ lines set controls and press buttons; message boxes left alone are answered.</summary>
    internal sealed class Dialogs
    {
        readonly Session s;
        readonly Timer timer;
        readonly Dictionary<Form, int> ticks = new Dictionary<Form, int>();
        bool pending;

        internal Dialogs(Session session)
        {
            s = session;
            timer = new Timer { Interval = 20 };
            timer.Tick += (o, e) => Poll();
            timer.Start();
        }

        internal void Stop() { timer.Stop(); }

        internal DialogResult ShowModal(Form f)
        {
            DialogResult r = f.ShowDialog();
            s.Write("\n[dialog] " + Name(f) + " closed: " + r);
            return r;
        }

        internal void ShowModeless(Form f) { f.Show(); Application.DoEvents(); }

        static bool IsMessageBox(Form f) => f.GetType().Name.Contains("MessageBox");
        /// <summary>A modal dialog other than a message box is up and covers the drawing.</summary>
        internal bool ModalShown => TopForm() is Form f && f.Modal && !IsMessageBox(f);
        static string Name(Form f) => IsMessageBox(f) ? "MessageBox" : f.GetType().Name;

        internal Form TopForm()
        {
            Form top = null;
            foreach (Form f in Application.OpenForms) if (f.Visible && !f.IsDisposed) top = f;
            return top;
        }

        /// <summary>On the UI thread while a modal loop runs: acts on the dialog that waits for the user.</summary>
        void Poll()
        {
            Form f = TopForm();
            if (pending || f == null || !(f.Modal || IsMessageBox(f))) return;
            ticks.TryGetValue(f, out int n);
            ticks[f] = ++n;
            if (n < 3) return;   // let the form finish showing
            ticks.Remove(f);
            string line = s.PeekLine();
            // acted on after this tick returns, so a dialog the action opens is polled in its turn (a timer does not re-enter its tick)
            if (line != null && line.StartsWith("@")) { s.TakeLine(); pending = true; f.BeginInvoke((Action)(() => { pending = false; Apply(f, line.Trim()); })); return; }
            if (IsMessageBox(f)) { Answer(f, null); return; }
            // A modal dialog with no @ line waiting is cancelled about three timer ticks after it
            // appears, and a message box is answered with OK or its first button. AutoCAD would
            // wait for the user in both cases.
            s.Write("\n[dialog] " + Name(f) + ": no @ line waiting, cancelled");
            f.DialogResult = DialogResult.Cancel;
        }

        static string MessageText(Form f)
        {
            foreach (var fi in f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                if (fi.FieldType == typeof(string) && fi.Name.ToLowerInvariant().Contains("text") && fi.GetValue(f) is string t && t.Length > 0) return t;
            return "";
        }

        static IEnumerable<Control> All(Control c)
        {
            foreach (Control k in c.Controls) { yield return k; foreach (var g in All(k)) yield return g; }
        }

        /// <summary>Answers a message box: presses the named button, else OK or the first button.</summary>
        void Answer(Form f, string button)
        {
            var buttons = All(f).OfType<Button>().ToList();
            Button b = button == null ? buttons.FirstOrDefault(x => Clean(x.Text) == "OK") ?? buttons.FirstOrDefault()
                                      : buttons.FirstOrDefault(x => string.Equals(Clean(x.Text), button, StringComparison.OrdinalIgnoreCase));
            s.Write("\n[MessageBox] " + f.Text + ": " + MessageText(f).Replace("\r", "").Replace("\n", " ") + " -> " + (b != null ? Clean(b.Text) : button ?? "OK"));
            if (b != null) { f.DialogResult = b.DialogResult != DialogResult.None ? b.DialogResult : DialogResult.OK; b.PerformClick(); }
            else if (button != null && Enum.TryParse(button, true, out DialogResult r)) f.DialogResult = r;
            else f.DialogResult = DialogResult.OK;
        }

        static string Clean(string t) => (t ?? "").Replace("&", "").Trim();

        /// <summary>@name=value sets a control, @name presses it; on a message box @Yes/@No/@OK... press that button.</summary>
        internal void Apply(Form f, string line)
        {
            string body = line.Substring(1);
            if (IsMessageBox(f)) { Answer(f, body.Trim()); return; }
            if (FileDialogs.Owner(f) != null) { FileDialogs.Choose(s, f, body.Trim()); return; }
            int eq = body.IndexOf('=');
            string name = (eq >= 0 ? body.Substring(0, eq) : body).Trim();
            string value = eq >= 0 ? body.Substring(eq + 1) : null;
            object target = Find(f, name);
            if (target == null) { s.Write("\n[dialog] " + Name(f) + " has no control " + name); return; }
            s.Write("\n[dialog] " + Name(f) + " " + line);
            try
            {
                if (value == null) Press(target);
                else Set(target, value);
            }
            catch (System.Exception ex) { s.Report(ex); }
            Application.DoEvents();
        }

        static object Find(Form f, string name)
        {
            for (Type t = f.GetType(); t != null && t != typeof(Form); t = t.BaseType)
            {
                var fi = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly);
                if (fi != null && (typeof(Control).IsAssignableFrom(fi.FieldType) || typeof(ToolStripItem).IsAssignableFrom(fi.FieldType))) { var v = fi.GetValue(f); if (v != null) return v; }
            }
            return All(f).FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        static void Press(object target)
        {
            switch (target)
            {
                case Button b: b.PerformClick(); break;
                case RadioButton r: r.Checked = true; break;
                case CheckBox c: c.Checked = !c.Checked; break;
                case ToolStripItem i: i.PerformClick(); break;
                case Control k: k.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(k, new object[] { EventArgs.Empty }); break;
            }
        }

        static bool Bool(string v) => v.Trim().ToLowerInvariant() is string b && (b == "true" || b == "1" || b == "yes" || b == "on" || b == "checked");

        static void Set(object target, string v)
        {
            switch (target)
            {
                case NumericUpDown n: n.Value = decimal.Parse(v.Trim(), CultureInfo.InvariantCulture); break;
                case CheckBox c: c.Checked = Bool(v); break;
                case RadioButton r: r.Checked = Bool(v); break;
                case ComboBox cb:
                    {
                        int i = Enumerable.Range(0, cb.Items.Count).FirstOrDefault(k => string.Equals(cb.GetItemText(cb.Items[k]), v, StringComparison.OrdinalIgnoreCase)) ;
                        if (cb.Items.Count > 0 && string.Equals(cb.GetItemText(cb.Items[i]), v, StringComparison.OrdinalIgnoreCase)) cb.SelectedIndex = i;
                        else if (cb.DropDownStyle != ComboBoxStyle.DropDownList) cb.Text = v;
                        else throw new ArgumentException("no item \"" + v + "\" in " + cb.Name);
                        break;
                    }
                case ListBox lb:
                    {
                        int i = lb.FindStringExact(v);
                        if (i < 0) throw new ArgumentException("no item \"" + v + "\" in " + lb.Name);
                        lb.SelectedIndex = i; break;
                    }
                case ListView lv:
                    {
                        bool on = !v.StartsWith("~"); string text = on ? v : v.Substring(1);
                        var item = lv.Items.Cast<ListViewItem>().FirstOrDefault(x => string.Equals(x.Text, text, StringComparison.OrdinalIgnoreCase));
                        if (item == null) throw new ArgumentException("no item \"" + text + "\" in " + lv.Name);
                        if (lv.CheckBoxes) item.Checked = on; else item.Selected = on;
                        break;
                    }
                case TreeView tv:
                    {
                        if (v.StartsWith("+"))
                        {
                            // "+text" opens the node as a click on its expander does (BeforeExpand runs; Mono marks a node
                            // opened while childless as open, so it is closed first)
                            TreeNode open = Nodes(tv.Nodes).FirstOrDefault(x => string.Equals(x.Text, v.Substring(1), StringComparison.OrdinalIgnoreCase));
                            if (open == null) throw new ArgumentException("no node \"" + v.Substring(1) + "\" in " + tv.Name);
                            open.Collapse(); open.Expand();
                            break;
                        }
                        bool on = !v.StartsWith("~"); string text = on ? v : v.Substring(1);
                        TreeNode node = Nodes(tv.Nodes).FirstOrDefault(x => string.Equals(x.Text, text, StringComparison.OrdinalIgnoreCase));
                        if (node == null) throw new ArgumentException("no node \"" + text + "\" in " + tv.Name);
                        if (tv.CheckBoxes) node.Checked = on;
                        else
                        {
                            // picked with a click on its text, as a user picks it (AfterSelect says ByMouse)
                            node.EnsureVisible();
                            var r = node.Bounds;
                            var click = new MouseEventArgs(MouseButtons.Left, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0);
                            if (!r.IsEmpty)
                                foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
                                    typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tv, new object[] { click });
                            if (tv.SelectedNode != node) tv.SelectedNode = node;
                        }
                        break;
                    }
                case DateTimePicker d: d.Value = DateTime.Parse(v, CultureInfo.InvariantCulture); break;
                case TrackBar tb: tb.Value = int.Parse(v.Trim(), CultureInfo.InvariantCulture); break;
                case Control k: k.Text = v; break;
                case ToolStripItem i: i.Text = v; break;
            }
        }

        static IEnumerable<TreeNode> Nodes(TreeNodeCollection c)
        {
            foreach (TreeNode n in c) { yield return n; foreach (var k in Nodes(n.Nodes)) yield return k; }
        }
    }

    /// <summary>What a user would draw by hand, and the host's own listing and file commands.</summary>
    internal static class HostInput
    {
        internal static bool Run(Session s, Document doc, string word, string rest)
        {
            switch (word)
            {
                // These underscored drawing words take all their points and the LAYER=, WIDTH=,
                // ELEV=, THICKNESS= and CLOSE options on one line, and they are handled here
                // before any plug-in command is looked up. AutoCAD's LINE, PLINE, CIRCLE, POINT
                // and TEXT instead ask for each value at its own prompt.
                case "_PLINE": case "_LINE": case "_POINT": case "_TEXT": case "_CIRCLE": Draw(s, doc, word, rest); return true;
                case "_LAYER": Layer(s, doc, rest); return true;
                case "_SURFACE": Surface(s, doc, rest); return true;
                case "_BLOCK": case "_INSERT": case "_ODTABLE": case "_OD": case "_XDATA": case "_LAYERDESC": HandInput.Run(s, doc, word, rest); return true;
                case "_HOVER": s.Write("\n[tooltip] " + doc.Editor.Hover(P(rest))); return true;
                case "_LIST": s.Write(DrawingFile.List(doc.Database)); return true;
                case "_SAVE":
                    DrawingFile.Save(doc.Database, rest);
                    doc.Name = rest; s.Write("\n[save] " + rest); return true;
                case "_OPEN":
                    {
                        var db = new Database(false, true);
                        db.ReadDwgFile(rest, FileShare.Read, true, "");
                        s.NewDrawing(db, rest);
                        s.Write("\n[open] " + rest); return true;
                    }
            }
            return false;
        }

        static Point3d P(string t)
        {
            var v = t.Split(',').Select(x => double.Parse(x, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
            if (v.Length < 2 || v.Length > 3) throw new FormatException("not a point: " + t);
            return new Point3d(v[0], v[1], v.Length > 2 ? v[2] : 0);
        }

        internal static ObjectId Layer(Session s, Document doc, string name, bool print = true)
        {
            Database db = doc.Database;
            ObjectId id = db.LayerId(name);
            if (id.IsNull)
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
                    id = lt.Add(new LayerTableRecord { Name = name });
                    tr.Commit();
                }
            }
            if (print) s.Write("\n" + id.Handle);
            return id;
        }

        static void Draw(Session s, Document doc, string word, string rest)
        {
            Database db = doc.Database;
            // a quoted value may hold spaces: LAYER="AGROCAD PLL"
            var tokens = System.Text.RegularExpressions.Regex.Matches(rest, "(?:\"[^\"]*\"|[^\\s\"])+").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Value).ToList();
            string layer = null; double? elev = null, thick = null, width = null; bool close = false;
            if (word != "_TEXT")
            {
                foreach (var t in tokens.ToList())
                {
                    if (t.StartsWith("LAYER=", StringComparison.OrdinalIgnoreCase)) { layer = t.Substring(6).Replace("\"", ""); tokens.Remove(t); }
                    else if (t.StartsWith("WIDTH=", StringComparison.OrdinalIgnoreCase)) { width = double.Parse(t.Substring(6), CultureInfo.InvariantCulture); tokens.Remove(t); }
                    else if (t.StartsWith("ELEV=", StringComparison.OrdinalIgnoreCase)) { elev = double.Parse(t.Substring(5), CultureInfo.InvariantCulture); tokens.Remove(t); }
                    else if (t.StartsWith("THICKNESS=", StringComparison.OrdinalIgnoreCase)) { thick = double.Parse(t.Substring(10), CultureInfo.InvariantCulture); tokens.Remove(t); }
                    else if (t.Equals("CLOSE", StringComparison.OrdinalIgnoreCase)) { close = true; tokens.Remove(t); }
                }
            }
            if (layer != null) Layer(s, doc, layer, false);
            Entity e;
            switch (word)
            {
                case "_PLINE":
                    {
                        var pl = new Polyline();
                        for (int i = 0; i < tokens.Count; i++) { var p = P(tokens[i]); pl.AddVertexAt(i, new Point2d(p.X, p.Y), 0, 0, 0); }
                        pl.Closed = close; pl.Elevation = elev ?? 0; pl.Thickness = thick ?? 0; e = pl;
                        if (width != null) pl.ConstantWidth = width.Value;
                        break;
                    }
                case "_LINE": e = new Line(P(tokens[0]), P(tokens[1])); break;
                case "_POINT": e = new DBPoint(P(tokens[0])); break;
                case "_CIRCLE": e = new Circle(P(tokens[0]), Vector3d.ZAxis, double.Parse(tokens[1], CultureInfo.InvariantCulture)); break;
                default:
                    {
                        var parts = rest.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                        e = new DBText { Position = P(parts[0]), Height = double.Parse(parts[1], CultureInfo.InvariantCulture), TextString = parts.Length > 2 ? parts[2] : "" };
                        break;
                    }
            }
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                if (layer != null) e.Layer = layer;
                ms.AppendEntity(e);
                tr.AddNewlyCreatedDBObject(e, true);
                tr.Commit();
            }
            s.Write("\n" + e.Handle);
        }

        /// <summary>_SURFACE name x,y,z ...: a Civil TIN surface in model space made from the points.</summary>
        static void Surface(Session s, Document doc, string rest)
        {
            var tokens = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (tokens.Count == 0) { s.Write("\n*Invalid* _SURFACE name x,y,z ..."); return; }
            var db = doc.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var id = Autodesk.Civil.DatabaseServices.TinSurface.Create(db, tokens[0]);
                var surf = (Autodesk.Civil.DatabaseServices.TinSurface)tr.GetObject(id, OpenMode.ForWrite);
                var pts = new Point3dCollection();
                foreach (var t in tokens.Skip(1)) pts.Add(P(t));
                surf.AddVertices(pts);
                tr.Commit();
                s.Write("\n" + surf.Handle);
            }
        }
    }

    /// <summary>
    /// More of what a user makes by hand: _BLOCK name TAG ... (a block whose attribute definitions have those tags),
    /// _INSERT name x,y [TAG=value ...] [LAYER=name] (its insertion with attributes), _ODTABLE name FIELD:INTEGER|REAL|CHARACTER ...
    /// (a Map 3D object-data table), _OD handle table value ... (a record on an entity, values in field order),
    /// _XDATA handle app code,value ... (xdata, the application registered when new), _LAYERDESC description name
    /// (a layer, made when new, given that description).
    /// </summary>
    internal static class HandInput
    {
        internal static void Run(Session s, Document doc, string word, string rest)
        {
            Database db = doc.Database;
            var t = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            using (var tr = db.TransactionManager.StartTransaction())
            {
                string printed = null;
                switch (word)
                {
                    case "_BLOCK":
                        {
                            var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                            var btr = new BlockTableRecord { Name = t[0] };
                            bt.Add(btr); tr.AddNewlyCreatedDBObject(btr, true);
                            for (int i = 1; i < t.Length; i++)
                            {
                                var ad = new AttributeDefinition(new Point3d(0, -i, 0), "", t[i], t[i], ObjectId.Null) { Height = 1 };
                                btr.AppendEntity(ad); tr.AddNewlyCreatedDBObject(ad, true);
                            }
                            printed = btr.Handle.ToString(); break;
                        }
                    case "_INSERT":
                        {
                            var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                            var btr = (BlockTableRecord)tr.GetObject(bt[t[0]], OpenMode.ForRead);
                            var ms = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                            var br = new BlockReference(Parse(t[1]), btr.ObjectId);
                            ms.AppendEntity(br); tr.AddNewlyCreatedDBObject(br, true);
                            var values = t.Skip(2).Select(v => v.Split(new[] { '=' }, 2)).ToDictionary(v => v[0], v => v.Length > 1 ? v[1] : "", StringComparer.OrdinalIgnoreCase);
                            if (values.TryGetValue("LAYER", out string layer)) br.Layer = layer;
                            foreach (ObjectId id in btr)
                                if (tr.GetObject(id, OpenMode.ForRead) is AttributeDefinition ad)
                                {
                                    var ar = new AttributeReference();
                                    ar.SetAttributeFromBlock(ad, br.BlockTransform);
                                    if (values.TryGetValue(ad.Tag, out string v)) ar.TextString = v;
                                    br.AttributeCollection.AppendAttribute(ar); tr.AddNewlyCreatedDBObject(ar, true);
                                }
                            printed = br.Handle.ToString(); break;
                        }
                    case "_LAYERDESC":
                        {
                            var d = rest.Split(new[] { ' ' }, 2);
                            HostInput.Layer(s, doc, d[1], false);
                            ((LayerTableRecord)tr.GetObject(db.LayerId(d[1]), OpenMode.ForWrite)).Description = d[0];
                            break;
                        }
                    case "_ODTABLE":
                        {
                            var defs = new Gis.Map.ObjectData.FieldDefinitions();
                            for (int i = 1; i < t.Length; i++)
                            {
                                var f = t[i].Split(':');
                                defs.Add(f[0], f[0], (Gis.Map.Constants.DataType)Enum.Parse(typeof(Gis.Map.Constants.DataType), f.Length > 1 ? f[1] : "Character", true), i - 1);
                            }
                            new Gis.Map.ObjectData.Tables(db.ObjectData).Add(t[0], defs, t[0], true);
                            break;
                        }
                    case "_OD":
                        {
                            var table = new Gis.Map.ObjectData.Tables(db.ObjectData)[t[1]];
                            var rec = Gis.Map.ObjectData.Record.Create();
                            table.InitRecord(rec);
                            for (int i = 2; i < t.Length && i - 2 < rec.Count; i++) rec[i - 2].Assign(t[i]);
                            table.AddRecord(rec, Id(db, t[0]));
                            break;
                        }
                    case "_XDATA":
                        {
                            var rat = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForWrite);
                            if (!rat.Has(t[1])) { var r = new RegAppTableRecord { Name = t[1] }; rat.Add(r); tr.AddNewlyCreatedDBObject(r, true); }
                            var values = new List<TypedValue> { new TypedValue(1001, t[1]) };
                            foreach (var cv in t.Skip(2).Select(x => x.Split(new[] { ',' }, 2)))
                            {
                                int code = int.Parse(cv[0], CultureInfo.InvariantCulture);
                                object v = code >= 1010 && code <= 1059 ? double.Parse(cv[1], CultureInfo.InvariantCulture) : code >= 1060 && code <= 1070 ? (object)short.Parse(cv[1], CultureInfo.InvariantCulture) : code == 1071 ? (object)int.Parse(cv[1], CultureInfo.InvariantCulture) : cv[1];
                                values.Add(new TypedValue(code, v));
                            }
                            tr.GetObject(Id(db, t[0]), OpenMode.ForWrite).XData = new ResultBuffer(values.ToArray());
                            break;
                        }
                }
                tr.Commit();
                if (printed != null) s.Write("\n" + printed);
            }
        }

        static ObjectId Id(Database db, string handle) => db.GetObjectId(false, new Handle(Convert.ToInt64(handle, 16)), 0);

        static Point3d Parse(string p)
        {
            var v = p.Split(',').Select(x => double.Parse(x, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
            return new Point3d(v[0], v[1], v.Length > 2 ? v[2] : 0);
        }
    }

    /// <summary>
    /// File and folder dialogs (Mono shows them as a DialogForm): @path[;path...] picks the files (or the folder)
    /// and closes with OK, @Cancel cancels.
    /// </summary>
    internal static class FileDialogs
    {
        internal static CommonDialog Owner(Form f) =>
            f.GetType().Name == "DialogForm" ? f.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(f) as CommonDialog : null;

        internal static void Choose(Session s, Form f, string body)
        {
            var cd = Owner(f);
            s.Write("\n[dialog] " + cd.GetType().Name + " @" + body);
            if (body.Equals("Cancel", StringComparison.OrdinalIgnoreCase)) { f.DialogResult = DialogResult.Cancel; return; }
            string[] paths = body.Split(';');
            if (cd is FileDialog fd)
            {
                typeof(FileDialog).GetField("fileNames", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(fd, paths);
                typeof(FileDialog).GetField("disable_form_closed_event", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(fd, true);
            }
            else if (cd is FolderBrowserDialog fb) fb.SelectedPath = paths[0];
            f.DialogResult = DialogResult.OK;
        }
    }
}
