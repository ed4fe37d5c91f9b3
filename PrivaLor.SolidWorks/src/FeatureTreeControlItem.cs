/*
 * Wraps a SolidWorks tree control item so callers can read its state and walk the tree through
 * wrapper objects. Each navigation method asks the underlying item for a neighbour and wraps the
 * answer, so a traversal starts from GetRoot or GetFirstChild and is chained through GetNext.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public class FeatureTreeControlItem : SolidWorksObject<TreeControlItem>
	{
		public FeatureTreeControlItem(ITreeControlItem treeControlItem) : base((TreeControlItem)treeControlItem)
		{ }

		public FeatureTreeControlItem(TreeControlItem treeControlItem) : base(treeControlItem)
		{ }


		public bool Expanded
		{
			get => _baseObject.Expanded;
			set => _baseObject.Expanded = value;
		}

		public bool IsRoot => _baseObject.IsRoot;

		public object Object => _baseObject.Object;

		public swTreeControlItemType_e ObjectType => (swTreeControlItemType_e)_baseObject.ObjectType;

		public string Text => _baseObject.Text;


		/// <summary>
		/// A null result, or anything that is not a TreeControlItem, yields null and marks the end
		/// of a branch. Each call builds a fresh wrapper, so two calls for the same node return
		/// different instances.
		/// </summary>
		public FeatureTreeControlItem? GetFirstChild() =>
			_baseObject.GetFirstChild() is TreeControlItem tci ? new FeatureTreeControlItem(tci) : null;

		public FeatureTreeControlItem? GetNext() =>
			_baseObject.GetNext() is TreeControlItem tci ? new FeatureTreeControlItem(tci) : null;

		public FeatureTreeControlItem? GetParent() =>
			_baseObject.GetParent() is TreeControlItem tci ? new FeatureTreeControlItem(tci) : null;

		public FeatureTreeControlItem? GetPrevious() =>
			_baseObject.GetPrevious() is TreeControlItem tci ? new FeatureTreeControlItem(tci) : null;

		public FeatureTreeControlItem? GetRoot() =>
			_baseObject.GetRoot() is TreeControlItem tci ? new FeatureTreeControlItem(tci) : null;

		public override string ToString() => Text;
	}
}
