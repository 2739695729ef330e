// Stands in for AutoCAD's user-interface services the plug-ins call: Internal.Utils, the UI data bindings (Windows.Data), layer filters (LayerManager), the point monitor and the user interaction of modal dialogs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.Internal
{
    public static class Utils
    {
        /// <summary>Gives the keyboard focus back to the drawing; the stand-in's drawing has no window, so there is nothing to focus.</summary>
        public static void SetFocusToDwgView() { }
    }
}

namespace Autodesk.AutoCAD.Windows.Data
{
    public class NotifyCollectionItemsChangedEventArgs : EventArgs { }

    /// <summary>A live collection of the drawing's items (here: its layers), each seen through its properties.</summary>
    public class DataItemCollection : IEnumerable, System.Collections.Specialized.INotifyCollectionChanged, System.ComponentModel.INotifyPropertyChanged
    {
        readonly Func<IEnumerable<object>> items;
        internal DataItemCollection(Func<IEnumerable<object>> source) { items = source; }
        public int Count => items().Count();
        public System.ComponentModel.ICustomTypeDescriptor this[int index] => (System.ComponentModel.ICustomTypeDescriptor)items().ElementAt(index);
        public IEnumerator GetEnumerator() => items().GetEnumerator();
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;
        public event EventHandler<NotifyCollectionItemsChangedEventArgs> ItemsChanged;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        internal void Changed(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => CollectionChanged?.Invoke(this, e);
    }

    public class DataBindings
    {
        public DataItemCollection Layers { get; } = new DataItemCollection(() =>
        {
            var db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Database;
            return db == null ? Enumerable.Empty<object>() : db.LayerTableObj.records.Where(i => !i.IsErased).Select(i => (object)new LayerItem((LayerTableRecord)i.Obj));
        });

        /// <summary>A layer of the active drawing was added (told at no index, as AutoCAD tells it) or erased (at the index it had).</summary>
        internal static void LayerChanged(LayerTableRecord layer, System.Collections.Specialized.NotifyCollectionChangedAction action, int index)
        {
            var s = Autodesk.AutoCAD.Host.Session.Current;
            if (s?.Documents.MdiActiveDocument?.Database != layer.Database) return;
            s.UIBindings.Collections.Layers.Changed(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(action, new LayerItem(layer), index));
        }
    }

    /// <summary>One layer as the bindings show it: its properties by name.</summary>
    public class LayerItem : System.ComponentModel.CustomTypeDescriptor
    {
        readonly LayerTableRecord layer;
        internal LayerItem(LayerTableRecord l) { layer = l; }
        public override System.ComponentModel.PropertyDescriptorCollection GetProperties() => System.ComponentModel.TypeDescriptor.GetProperties(layer);
        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(Attribute[] attributes) => System.ComponentModel.TypeDescriptor.GetProperties(layer, attributes);
        public override object GetPropertyOwner(System.ComponentModel.PropertyDescriptor pd) => layer;
        public override string GetClassName() => "Layer";
        public override string GetComponentName() => layer.Name;
    }

    public class UIBindings
    {
        public DataBindings Collections { get; } = new DataBindings();
    }
}

namespace Autodesk.AutoCAD.LayerManager
{
    /// <summary>A layer filter: a name, a filter expression and nested filters.</summary>
    public class LayerFilter
    {
        public string Name { get; set; } = "";
        public string FilterExpression { get; set; } = "";
        public LayerFilterCollection NestedFilters { get; } = new LayerFilterCollection();
        public bool AllowNested => true;
        public bool AllowDelete => true;
        public LayerFilter Parent { get; internal set; }
    }
    public class LayerFilterCollection : IEnumerable
    {
        internal readonly List<LayerFilter> items = new List<LayerFilter>();
        public int Count => items.Count;
        public LayerFilter this[int index] => items[index];
        public void Add(LayerFilter value) => items.Add(value);
        public void Remove(LayerFilter value) => items.Remove(value);
        public IEnumerator GetEnumerator() => items.ToList().GetEnumerator();
    }
    public class LayerFilterTree
    {
        public LayerFilterTree(LayerFilter root, LayerFilter current) { Root = root; Current = current ?? root; }
        public LayerFilter Root { get; }
        public LayerFilter Current { get; }
    }
}

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public class Viewport
    {
        /// <summary>Pixels per drawing unit at a point; the stand-in's view is drawn at one pixel per unit.</summary>
        public Point2d GetNumPixelsInUnitSquare(Point3d point) => new Point2d(1, 1);
    }
    public class ViewportDraw
    {
        public Viewport Viewport { get; } = new Viewport();
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    public class InputPointContext
    {
        internal InputPointContext(Point3d p) { ComputedPoint = p; }
        public bool PointComputed => true;
        public Point3d ComputedPoint { get; }
        public Autodesk.AutoCAD.GraphicsInterface.ViewportDraw DrawContext { get; } = new Autodesk.AutoCAD.GraphicsInterface.ViewportDraw();
    }
    public class PointMonitorEventArgs : EventArgs
    {
        internal readonly List<string> toolTips = new List<string>();
        internal PointMonitorEventArgs(Point3d p) { Context = new InputPointContext(p); }
        public InputPointContext Context { get; }
        public void AppendToolTipText(string value) => toolTips.Add(value);
    }
    public delegate void PointMonitorEventHandler(object sender, PointMonitorEventArgs e);
}

namespace Autodesk.AutoCAD.EditorInput
{
    public sealed partial class Editor
    {
        internal int interactions;
        /// <summary>Lets a modal dialog's handler prompt in the drawing until the interaction is disposed.</summary>
        public EditorUserInteraction StartUserInteraction(System.Windows.Forms.Control modalForm) => new EditorUserInteraction(this);

        /// <summary>Raised when the cursor rests on a point (the host's _HOVER x,y).</summary>
        public event PointMonitorEventHandler PointMonitor;

        /// <summary>Moves the cursor to the point: the monitors run and the tooltip text they append is returned.</summary>
        internal string Hover(Point3d p)
        {
            var e = new PointMonitorEventArgs(p);
            PointMonitor?.Invoke(this, e);
            return string.Join("", e.toolTips);
        }
    }

    public sealed class EditorUserInteraction : IDisposable
    {
        Editor ed;
        internal EditorUserInteraction(Editor e) { ed = e; ed.interactions++; }
        public void Dispose() { if (ed != null) ed.interactions--; ed = null; }
    }
}
