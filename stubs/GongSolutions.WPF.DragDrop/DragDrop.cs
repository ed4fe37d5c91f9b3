// Stand-in for GongSolutions.WPF.DragDrop (not served by NuGet here): the drop-target surface
// SolidQueue implements and calls. It compiles the callers; it does not run drag and drop.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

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

  public static class DropTargetAdorners
  {
    public static Type Highlight => typeof(DropTargetHighlightAdorner);
  }

  public class DefaultDropHandler : IDropTarget
  {
    public virtual void DragOver(IDropInfo dropInfo)
    {
      dropInfo.Effects = DragDropEffects.Move;
    }

    public virtual void Drop(IDropInfo dropInfo)
    {
    }
  }

  public static class DragDrop
  {
    public static IDropTarget DefaultDropHandler { get; } = new DefaultDropHandler();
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
