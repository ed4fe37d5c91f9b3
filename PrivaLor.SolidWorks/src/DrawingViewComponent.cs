/*
 * Wraps a drawing component so callers reach its assembly component, its drawing view and its
 * children through this library's wrapper types. The component and view wrappers are built on
 * first access and cached in the two fields. The name, visibility, root test, child count and
 * selection calls go straight to the wrapped object each time.
 */
namespace PrivaLor.SolidWorks;

public class DrawingViewComponent : SolidWorksObject<DrawingComponent>
{
    private AssemblyComponent _component;
    private DrawingView _view;

    #region Constructors

    public DrawingViewComponent(IDrawingComponent drawingComponent)
        : base(drawingComponent as DrawingComponent)
    {
    }

    public DrawingViewComponent(DrawingComponent drawingComponent)
        : base(drawingComponent)
    {
    }

    #endregion

    /// <summary>
    /// Only a non-null result is cached. When the drawing component has no assembly component, null
    /// is returned and the check runs again on the next access.
    /// </summary>
    public AssemblyComponent Component => _component ??= _baseObject.Component is null
        ? null
        : new AssemblyComponent(_baseObject.Component);

    public DrawingView View => _view ??= new DrawingView(_baseObject.View);

    public string Name => _baseObject.Name;

    public bool Visible
    {
        get => _baseObject.Visible;
        set => _baseObject.Visible = value;
    }

    public bool IsRoot()
    {
        return _baseObject.IsRoot();
    }

    public List<DrawingViewComponent> GetChildren()
    {
        // Each returned child is wrapped through the helper as a DrawingViewComponent.
        return Helpers.GetArrayAsList<DrawingComponent, DrawingViewComponent>(_baseObject.GetChildren() as Array);
    }

    public int GetChildrenCount()
    {
        return _baseObject.GetChildrenCount();
    }

    public bool Select(bool append, ModelSelectData selectData = null)
    {
        // A null selectData passes null to the underlying call.
        return _baseObject.Select(append, selectData?.COMObject);
    }

    public bool DeSelect()
    {
        return _baseObject.DeSelect();
    }

    public override string ToString()
    {
        return Name;
    }
}
