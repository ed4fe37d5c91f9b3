/*
 * Wraps a component file as a checkable node in a tree of components to add, with its child nodes
 * held as a fixed list.
 */
namespace SolidQueue
{
    using PrivaLor.WpfHelper;
    using System.Collections.Generic;
    using System.Linq;

    public class ComponentFileToAddViewModel : ViewModelBase
    {
        /// <summary>
        /// Virtual components always read as not to add, whatever the stored flag holds.
        /// </summary>
        bool _toAdd = true; public bool ToAdd { get => this._toAdd && !this.ComponentFile.IsVirtual; set => this.SetProperty(ref this._toAdd, value); }

        public ComponentFileToAddViewModel(ComponentFileViewModel componentFile, IEnumerable<ComponentFileToAddViewModel> children)
        {
            this.ComponentFile = componentFile;
            this._toAdd = this.ComponentFile.Exists; // Only start as checked if the file exists.
            // Materialised so the children sequence is enumerated only once.
            this.Children = children.ToList();
        }
        public ComponentFileViewModel ComponentFile { get; }

        public IEnumerable<ComponentFileToAddViewModel> Children { get; }
    }
}
