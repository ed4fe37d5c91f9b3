/*
 * Wraps a selectable model entity. It reports the entity's select type and safe state, finds the
 * assembly or drawing component the entity belongs to, and selects it. GetEntity recasts the
 * entity to a more specific interface and builds the matching wrapper, giving null when the cast
 * fails.
 */
namespace PrivaLor.SolidWorks;

public class ModelEntity : SolidWorksObject<Entity>
{
    #region Constructors

    public ModelEntity(IEntity entity) : base(entity as Entity)
    {
    }

    public ModelEntity(Entity entity) : base(entity)
    {
    }

    #endregion

    public bool IsSafe => _baseObject.IsSafe;

    /// <summary>
    /// Calls the entity's own GetType, which yields a select type code cast to the enum, not the
    /// .NET runtime type.
    /// </summary>
    public swSelectType_e Type => (swSelectType_e)_baseObject.GetType();

    public AssemblyComponent GetComponent()
    {
        var component = _baseObject.IGetComponent2();
        if (component is null) return null;
        return new AssemblyComponent(component);
    }

    /// <summary>
    /// Gets the drawing component that this entity belongs to given a particular view
    /// </summary>
    /// <param name="drawingView">The view to get the entity from</param>
    /// <returns>The referenced drawing component from that view</returns>
    public DrawingViewComponent GetDrawingComponent(DrawingView drawingView)
    {
        var drawingComponent = _baseObject.GetDrawingComponent(drawingView.COMObject);
        if (drawingComponent is null) return null;
        return new DrawingViewComponent(drawingComponent);
    }

    public ModelEntity GetSafeEntity()
    {
        var entity = _baseObject.GetSafeEntity();
        if (entity is null) return null;
        return new ModelEntity(entity);
    }

    public bool Select(bool append, ModelSelectData selectData = null)
    {
        return _baseObject.Select4(append, selectData?.COMObject);
    }

    public TResult GetEntity<T, TResult>() where TResult : SolidWorksObject<T>
    {
        var entity = _baseObject as object;
        // Null when the wrapped entity does not implement T; otherwise the helper builds the
        // TResult wrapper around it.
        if (entity is not T typedEntity)
        {
            return null;
        }

        return Helpers.CreateInstance<T, TResult>(typedEntity);
    }
}
