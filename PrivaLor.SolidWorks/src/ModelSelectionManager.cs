using System;
using System.Collections.Generic;
using System.Linq;
using Geo.NET.Geometry;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Selection Manager Object
    /// </summary>
    public class ModelSelectionManager: SolidWorksObject<SelectionMgr>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="selectionManager"></param>
        public ModelSelectionManager(ISelectionMgr selectionManager)
            : base((SelectionMgr)selectionManager)
        {
            
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="selectionManager"></param>
        public ModelSelectionManager(SelectionMgr selectionManager)
            : base(selectionManager)
        { 
            
        }


        #region Public Properties

        /// <summary>
        /// Gets or sets whether contours of model faces can be selected. Read/write
        /// </summary>
        public bool EnableContourSelection { get => _baseObject.EnableContourSelection; set => _baseObject.EnableContourSelection = value; }

        /// <summary>
        /// Gets or sets whether selection is enabled. Read/write
        /// </summary>
        public bool EnableSelection { get =>  _baseObject.EnableSelection; set => _baseObject.EnableSelection = value; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Retrieves the selection color of an item. <see cref="SetSelectionColor"/>
        /// </summary>
        /// <param name="mark">Indicates whether a model entity has been selected as one of multiple inputs for a mirrored feature, circular pattern, feature, or macro feature. SelectData::Marks</param>
        /// <returns>Selection color</returns>
        public swUserPreferenceIntegerValue_e GetSelectionColor(int mark) => (swUserPreferenceIntegerValue_e)_baseObject.get_SelectionColor(mark);

        /// <summary>
        /// Sets the selection color of an item. <see cref="GetSelectionColor"/>
        /// </summary>
        /// <param name="mark">Indicates whether a model entity has been selected as one of multiple inputs for a mirrored feature, circular pattern, feature, or macro feature. SelectData::Marks</param>
        /// <param name="color">Selection color: http://help.solidworks.com/2012/English/api/usrpreferenceconstants/SolidWorks.Interop.swconst~SolidWorks.Interop.swconst.swUserPreferenceIntegerValue_e.html</param>
        public void SetSelectionColor(int mark, swUserPreferenceIntegerValue_e color) => _baseObject.set_SelectionColor(mark, (int)color);

        /// <summary>
        /// Creates a standard callout.
        /// </summary>
        /// <param name="rowCount">Initial number of rows in the callout. Default is 1</param>
        /// <param name="handler">Callout handler for the callout</param>
        /// <returns>Callout object</returns>
        public ModelCallout CreateCallout(int rowCount, ISwCalloutHandler handler)
        {
            // A null result from the COM call is returned as null rather than wrapped.
            var callout = _baseObject.CreateCallout2(rowCount, handler);
            return callout != null ? new ModelCallout(callout) : null;
        }

        /// <summary>
        /// Creates a selection object for you if you want to add an object to the selection list but do not have an existing selection
        /// in the SolidWorks window.
        /// </summary>
        /// <param name="mark">Indicates whether a model entity has been selected as one of multiple inputs for a mirrored feature, circular pattern, feature, or macro feature. SelectData.Marks. Default is -1</param>
        /// <param name="callout">The model's callout from which you retrieve or set the selection data. Optional</param>
        /// <param name="view">The drawing view that contains the SelectData object. Otional </param>
        /// <param name="selectionPoint">The X, Y and Z point of the selection in the model coordinates. Optional</param>
        public ModelSelectData CreateSelectData(int mark=-1, Callout callout = null, DrawingView view = null, Point3D selectionPoint = default(Point3D))
        {
            // -1 means leave the mark as the new SelectData gives it, so the default mark is kept.
            var selectData = _baseObject.CreateSelectData();
            if (mark != -1)
                selectData.Mark = mark;
                
            // The raw Callout is set even when null, which clears any callout the new object may
            // have had.
            selectData.Callout = callout;
            selectData.View = view?.COMObject;
            // When no point is passed, the default Point3D sets X, Y and Z to zero.
            selectData.X = selectionPoint.X;
            selectData.Y = selectionPoint.Y;
            selectData.Z = selectionPoint.Z;
            return new ModelSelectData(selectData);
        }

        /// <summary>
        /// Deselects a selected object from the selection list.
        /// </summary>
        /// <param name="index">Index of the selected object to deselect</param>
        /// <param name="mark">Value set in AddSelectionListObjects most recently for PointData</param>
        /// <returns>true if deselect succeeds, otherwise false. True=1. False=-1</returns>
        public bool DeSelect(int index, int mark)
        {
            // The COM call returns 1 on success, so any other value, including -1, gives false.
            return _baseObject.DeSelect2(index, mark) == 1;
        }
        /// <summary>
        /// Gets the selected object from the selection list.
        /// </summary>
        /// <param name="index">Index of the selected object</param>
        /// <param name="mark">Value set in AddSelectionListObjects most recently for PointData</param>
        public System.Object GetSelectedItem(int index, int mark)
        {
            return _baseObject.GetSelectedObject6(index, mark);
        }

        /// <summary>
        /// Creates a Solidworks Object from the selection list object
        /// </summary>
        /// <param name="index">Index of the select object</param>
        /// <param name="mark">Value set in AddSelectionListObjects most recently for PointData</param>
        public T GetSelectedItem<T>(int index, int mark) where T : class
        {
            // The as cast gives null both for an empty slot and for an item of another type, so
            // the two cannot be told apart.
            return GetSelectedItem(index, mark) as T;
        }

        /// <summary>
        /// Creates a Solidworks Object from the selection list object
        /// </summary>
        /// <param name="index">Index of the select object</param>
        /// <param name="mark">Value set in AddSelectionListObjects most recently for PointData</param>
        public TResult GetSelectedItem<T, TResult>(int index, int mark) where T: class where TResult: SolidWorksObject<T>
        {
            var item = GetSelectedItem<T>(index, mark);
            
            // A null item is not passed to CreateInstance; the null is returned instead.
            return item ==null ? null : Helpers.CreateInstance<T, TResult>(item);
        }

        /// <summary>
        /// Creates a list of Solidworks objects from the selection list
        /// </summary>
        public List<T> GetSelectedItems<T>(List<int> indices, int mark) where T: class
        {
            if (indices == null)
                throw new ArgumentNullException(nameof(indices));
            // Items that are missing or of the wrong type are dropped silently, so the list can be
            // shorter than the indices and gives no way to tell which ones failed.
            return indices.Select(i => GetSelectedItem<T>(i, mark)).Where(item => item != null).ToList();
        }

        /// <summary>
        /// Creates a list of Solidworks objects of Type T from the selection list that will be of Type TResult
        /// </summary>
        /// <typeparam name="T">Object Type being requested</typeparam>
        /// <typeparam name="TResult">Object Type being converted to</typeparam>
        /// <param name="indices">Indices of the selection list</param>
        /// <param name="mark">Mark value of the selected objects</param>
        public List<TResult> GetSelectedItems<T, TResult>(List<int> indices, int mark) where T : class where TResult: SolidWorksObject<T>
        {
            var selectedItems = GetSelectedItems<T>(indices, mark);
            var resultsList = new List<TResult>();
            foreach(var item in selectedItems)
            {
                // Items here are never null, because the inner call has already filtered nulls
                // out.
                resultsList.Add(Helpers.CreateInstance<T, TResult>(item));
            }
            return resultsList;
        }

        /// <summary>
        /// Creates a list of Solidworks objects of Type T from the selection list using the mark value
        /// </summary>
        /// <typeparam name="T">Object Type being requested</typeparam>
        /// <param name="mark">Mark value of the selected objects</param>
        /// <param name="errorCount">a count of the selected objects that could not be converted</param>
        /// <returns>List of object type T</returns>
        public List<T> GetSelectedItems<T>(int mark, out int errorCount) where T: class
        {
            errorCount = 0;
            var entityList = new List<T>();
            // Selection-list indices start at 1, so the loop runs from 1 to the count inclusive.
            // The count is read again on every pass.
            for (var index = 1; index <= GetSelectedObjectCount(mark); index++)
            {
                var entity = GetSelectedItem<T>(index, mark);
                if (entity != null)
                    entityList.Add(entity);
                else
                    errorCount++;
            }

            return entityList;
        }

        /// <summary>
        /// Creates a list of Solidworks objects of Type T from the selection list that will be of Type TResult
        /// </summary>
        /// <typeparam name="T">Object Type being requested</typeparam>
        /// <typeparam name="TResult">Object Type being converted to</typeparam>
        /// <param name="mark">Mark value of the selected objects</param>
        /// <param name="errorCount">a count of the selected objects that could not be converted</param>
        /// <returns>List of object type T</returns>
        public List<TResult> GetSelectedItems<T, TResult>(int mark, out int errorCount) where T: class where TResult:SolidWorksObject<T>
        {
            // errorCount comes straight from the inner call; wrapping the items never adds to it.
            var selectedItems = GetSelectedItems<T>(mark, out errorCount);
            var resultsList = new List<TResult>();
            foreach(var item in selectedItems)
            {
                resultsList.Add(Helpers.CreateInstance<T, TResult>(item));
            }
            return resultsList;
        }
        /// <summary>
        /// Gets the assembly component having the selected child component in the selection list
        /// </summary>
        /// <param name="index">Index of the selected object in the selection manager</param>
        /// <param name="mark">Mark value of the selected objects</param>
        public AssemblyComponent GetSelectedObjectsComponent(int index, int mark)
        {
            var component = _baseObject.GetSelectedObjectsComponent4(index, mark);
            // The returned object is cast to IComponent2, so any other type would throw.
            return component != null ? new AssemblyComponent((IComponent2)component) : null;
        }

        /// <summary>
        /// Gets the drawing view for the selected object at the specified index
        /// </summary>
        /// <param name="index">Index of the selected object</param>
        /// <param name="mark">Unique indicator showing assignment of operation to the given entity</param>
        public DrawingView GetSelectedObjectsDrawingView(int index, int mark)
        {
            var view = _baseObject.GetSelectedObjectsDrawingView2(index, mark);

            return view != null ? new DrawingView(view) : null;
        }

        /// <summary>
        /// Gets the count of selected objects that are in the selection list and optionally have the specified mark
        /// </summary>
        /// <param name="mark"> Indicates whether a model entity has been selected as one of multiple inputs for a mirrored feature or pattern feature, or macro feature.SelectData::Marks</param>
        public int GetSelectedObjectCount(int mark)
        {
            // The count is limited to items that carry the given mark.
            return _baseObject.GetSelectedObjectCount2(mark);
        }

        /// <summary>
        /// Gets the type of the Solidworks object in the selection list at the specified index
        /// </summary>
        /// <param name="index">Index of the selected object</param>
        /// <param name="mark">Unique indicator showing assignment of operation to the given entity</param>
        /// <returns>See http://help.solidworks.com/2012/English/api/swconst/SolidWorks.Interop.swconst~SolidWorks.Interop.swconst.swSelectType_e.html</returns>
        public swSelectType_e GetSelectedObjectType(int index, int mark)
        {
            // The int from the COM call is cast without a check against the enum's values.
            return (swSelectType_e)_baseObject.GetSelectedObjectType3(index, mark);
        }
        #endregion
    }
}
