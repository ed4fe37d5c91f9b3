// Stand-in for Syncfusion's SfTreeGrid (not served here: Syncfusion needs a paid licence key): the
// members SolidQueue's report view calls. It is a plain WPF control that compiles the callers and
// keeps its nodes in memory; it draws no grid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Syncfusion.UI.Xaml.ScrollAxis
{
  public struct RowColumnIndex
  {
    public RowColumnIndex(int rowIndex, int columnIndex)
    {
      RowIndex = rowIndex;
      ColumnIndex = columnIndex;
    }

    public int RowIndex { get; }
    public int ColumnIndex { get; }
  }
}

namespace Syncfusion.UI.Xaml.Grid
{
  public class ResizingColumnsEventArgs : EventArgs
  {
    public int ColumnIndex { get; set; }
    public double Width { get; set; }
  }
}

namespace Syncfusion.UI.Xaml.TreeGrid
{
  using Syncfusion.UI.Xaml.Grid;
  using Syncfusion.UI.Xaml.ScrollAxis;

  public class TreeNode
  {
    public TreeNode(object item, TreeNode parentNode)
    {
      Item = item;
      ParentNode = parentNode;
    }

    public object Item { get; }
    public TreeNode ParentNode { get; }
    public List<TreeNode> ChildNodes { get; } = new List<TreeNode>();

    public void PopulateChildNodes(IEnumerable childItems)
    {
      ChildNodes.Clear();
      foreach (var item in childItems)
      {
        ChildNodes.Add(new TreeNode(item, this));
      }
    }
  }

  public class TreeGridView
  {
    public List<TreeNode> Nodes { get; } = new List<TreeNode>();
    public Predicate<object> Filter { get; set; }

    /// <summary>
    /// Empty in this stub, so the Filter predicate is stored but never applied. Syncfusion's view
    /// re-evaluates the filter and hides the rows that fail it.
    /// </summary>
    public void RefreshFilter()
    {
    }
  }

  public class TreeGridColumn
  {
    public string MappingName { get; set; }
    public string HeaderText { get; set; }
  }

  public class TreeGridTextColumn : TreeGridColumn
  {
  }

  public class TreeGridColumns : System.Collections.ObjectModel.ObservableCollection<TreeGridColumn>
  {
  }

  public class SfTreeGrid : Control
  {
    public static readonly System.Windows.DependencyProperty ItemsSourceProperty = System.Windows.DependencyProperty.Register(nameof(ItemsSource), typeof(object), typeof(SfTreeGrid));
    public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

    public static readonly System.Windows.DependencyProperty LoadOnDemandCommandProperty = System.Windows.DependencyProperty.Register(nameof(LoadOnDemandCommand), typeof(System.Windows.Input.ICommand), typeof(SfTreeGrid));
    public System.Windows.Input.ICommand LoadOnDemandCommand { get => (System.Windows.Input.ICommand)GetValue(LoadOnDemandCommandProperty); set => SetValue(LoadOnDemandCommandProperty, value); }

    public bool AutoGenerateColumns { get; set; } = true;
    public TreeGridColumns Columns { get; } = new TreeGridColumns();
    public double RowHeight { get; set; } = 24;
    public TreeGridView View { get; } = new TreeGridView();

    /// <summary>
    /// The handler is dropped on add, so no handler ever runs in this stub. The real grid raises
    /// this event while a column is being resized.
    /// </summary>
    public event EventHandler<ResizingColumnsEventArgs> ResizingColumns { add { } remove { } }

    public void ScrollInView(RowColumnIndex rowColumnIndex)
    {
    }
  }
}

namespace Syncfusion.Windows.Tools.Controls
{
  /// <summary>
  /// Syncfusion's tool controls: imported by the views, nothing of it is called from code.
  /// </summary>
  internal static class NamespaceDoc
  {
  }
}
