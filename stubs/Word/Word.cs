// Stands in for Microsoft Word's automation interface (Microsoft.Office.Interop.Word): opens a .docx, replaces its text and saves a copy, by DocumentFormat.OpenXml.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml.Packaging;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>Word: the open documents, the last opened one active, its selection at the start.</summary>
    public class Application
    {
        public Application()
        {
            Documents = new Documents(this);
            Selection = new Selection(this);
        }

        public Documents Documents { get; }
        public Selection Selection { get; }
        internal Document Active;

        /// <summary>Closes every document without saving it, whatever SaveChanges asks.</summary>
        public void Quit(object SaveChanges = null)
        {
            foreach (Document d in Documents) d.Close();
            Documents.open.Clear();
            Active = null;
        }
    }

    public enum WdSaveOptions { wdDoNotSaveChanges = 0 }

    public class Documents : IEnumerable
    {
        readonly Application app;
        internal readonly List<Document> open = new List<Document>();
        internal Documents(Application app) { this.app = app; }

        public Document Open(object FileName)
        {
            var doc = new Document((string)FileName);
            open.Add(doc);
            app.Active = doc;
            return doc;
        }

        public IEnumerator GetEnumerator() => open.GetEnumerator();
    }

    /// <summary>A document worked on in memory; the file opened stays as it was until saved.</summary>
    public class Document
    {
        readonly MemoryStream data = new MemoryStream();
        internal readonly WordprocessingDocument package;

        internal Document(string path)
        {
            byte[] bytes = File.ReadAllBytes(path);
            data.Write(bytes, 0, bytes.Length);
            package = WordprocessingDocument.Open(data, true);
        }

        public void SaveAs(object FileName)
        {
            using (package.Clone((string)FileName)) { }
        }

        internal void Close() => package.Dispose();
    }

    public class Selection
    {
        internal Selection(Application app) { Find = new Find(app); }
        public Find Find { get; }
    }

    /// <summary>Find and replace in the active document's body, text by text (a field split across runs is not found).</summary>
    public class Find
    {
        readonly Application app;
        internal Find(Application app) { this.app = app; }

        const int wdReplaceOne = 1, wdReplaceAll = 2;

        /// <summary>True when the text is found; Replace wdReplaceOne or wdReplaceAll also replaces it. Only the text, case and whole-word options act.</summary>
        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards, ref object MatchSoundsLike,
            ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format, ref object ReplaceWith, ref object Replace,
            ref object MatchKashida, ref object MatchDiacritics, ref object MatchAlefHamza, ref object MatchControl)
        {
            string pattern = Regex.Escape((string)FindText);
            if (MatchWholeWord is bool whole && whole) pattern = @"(?<!\w)" + pattern + @"(?!\w)";
            var regex = new Regex(pattern, MatchCase is bool mc && mc ? RegexOptions.None : RegexOptions.IgnoreCase);
            int mode = Replace is int r ? r : 0;
            string with = ReplaceWith as string ?? "";
            bool found = false;
            foreach (var t in app.Active.package.MainDocumentPart.Document.Body.Descendants<DocumentFormat.OpenXml.Wordprocessing.Text>())
            {
                if (!regex.IsMatch(t.Text)) continue;
                found = true;
                if (mode == wdReplaceOne || mode == wdReplaceAll)
                {
                    t.Text = regex.Replace(t.Text, with.Replace("$", "$$"), mode == wdReplaceOne ? 1 : -1);
                    t.Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve;
                }
                if (mode != wdReplaceAll) break;
            }
            return found;
        }
    }
}
