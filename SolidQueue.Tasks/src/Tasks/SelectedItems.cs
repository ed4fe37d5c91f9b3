/*
 * Holds four flags recording whether a sketch, a reference plane, a component or a mate is part of
 * a selection.
 */
namespace SolidQueue.Tasks
{
    internal struct SelectedItems
    {
        public SelectedItems(bool sketchSelected, bool refPlaneSelected, bool componentSelected, bool mateSelected)
        {
            this.SketchSelected = sketchSelected;
            this.RefPlaneSelected = refPlaneSelected;
            this.ComponentSelected = componentSelected;
            this.MateSelected = mateSelected;
        }

        public bool SketchSelected { get; set; }

        public bool RefPlaneSelected { get; set; }

        public bool ComponentSelected { get; set; }

        public bool MateSelected { get; set; }

        /// <summary>
        /// True when any flag is set; a default instance, with all four false, gives false.
        /// </summary>
        public readonly bool IsAtLeastOneSelected => this.SketchSelected || this.RefPlaneSelected || this.ComponentSelected || this.MateSelected;
    }
}
