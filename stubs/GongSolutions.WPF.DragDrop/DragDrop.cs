// Stand-in for GongSolutions.WPF.DragDrop (not served by NuGet here): the drop-target surface
// SolidQueue implements and calls. It compiles the callers; it does not run drag and drop.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

[assembly: System.Windows.Markup.XmlnsDefinition("urn:gong-wpf-dragdrop", "GongSolutions.Wpf.DragDrop")]

namespace GongSolutions.Wpf.DragDrop
{
  public interface IDragInfo
  {
    IEnumerable SourceCollection { get; }
    object SourceItem { get; }
  }

  public interface IDropInfo
  {
    object Data { get; }
    IDragInfo DragInfo { get; }
    bool IsSameDragDropContextAsSource { get; }
    Type DropTargetAdorner { get; set; }
    DragDropEffects Effects { get; set; }
    int InsertIndex { get; }
    int UnfilteredInsertIndex { get; }
    IEnumerable TargetCollection { get; }
    UIElement VisualTarget { get; }
  }

  public interface IDropTarget
  {
    void DragOver(IDropInfo dropInfo);
    void Drop(IDropInfo dropInfo);
  }

  public class DropTargetAdorner : Adorner
  {
    public DropTargetAdorner(UIElement adornedElement) : base(adornedElement)
    {
    }
  }

  public class DropTargetHighlightAdorner : DropTargetAdorner
  {
    public DropTargetHighlightAdorner(UIElement adornedElement) : base(adornedElement)
    {
    }
  }

  public class DropTargetInsertionAdorner : DropTargetAdorner
  {
    public DropTargetInsertionAdorner(UIElement adornedElement) : base(adornedElement)
    {
    }
  }

  public static class DropTargetAdorners
  {
    public static Type Highlight => typeof(DropTargetHighlightAdorner);
    public static Type Insert => typeof(DropTargetInsertionAdorner);
  }

  public class DefaultDropHandler : IDropTarget
  {
    public virtual void DragOver(IDropInfo dropInfo)
    {
      // Always Move in this stub; the library's handler first checks the data can be accepted.
      dropInfo.Effects = DragDropEffects.Move;
    }

    /// <summary>
    /// Empty in this stub; the library's handler inserts the dragged items into the target
    /// collection.
    /// </summary>
    public virtual void Drop(IDropInfo dropInfo)
    {
    }
  }

  public static class DragDrop
  {
    public static IDropTarget DefaultDropHandler { get; } = new DefaultDropHandler();

    // The attached properties the views set in XAML (stored only; no drag and drop runs).
    public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDrop), new PropertyMetadata(false));
    public static bool GetIsDragSource(UIElement target) => (bool)target.GetValue(IsDragSourceProperty);
    public static void SetIsDragSource(UIElement target, bool value) => target.SetValue(IsDragSourceProperty, value);

    public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDrop), new PropertyMetadata(false));
    public static bool GetIsDropTarget(UIElement target) => (bool)target.GetValue(IsDropTargetProperty);
    public static void SetIsDropTarget(UIElement target, bool value) => target.SetValue(IsDropTargetProperty, value);

    public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached("DropHandler", typeof(IDropTarget), typeof(DragDrop));
    public static IDropTarget GetDropHandler(UIElement target) => (IDropTarget)target.GetValue(DropHandlerProperty);
    public static void SetDropHandler(UIElement target, IDropTarget value) => target.SetValue(DropHandlerProperty, value);
  }
}

namespace GongSolutions.Wpf.DragDrop.Utilities
{
  public static class TypeUtilities
  {
    public static IList TryGetList(IEnumerable enumerable) => enumerable as IList;
  }

  public static class ItemsControlExtensions
  {
    public static void SetSelectedItem(this ItemsControl itemsControl, object item)
    {
      if (itemsControl is System.Windows.Controls.Primitives.Selector selector)
      {
        selector.SelectedItem = item;
      }
    }
  }
}
