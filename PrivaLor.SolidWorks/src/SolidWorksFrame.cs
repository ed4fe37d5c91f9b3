/*
 * Wraps a SolidWorks frame, forwarding its KeepInvisible and MenuPinned flags and its status bar
 * text to the underlying COM object.
 */
using SolidWorks.Interop.sldworks;
using sldworks = SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    public class SolidWorksFrame : SolidWorksObject<sldworks.Frame>
    {
        /// <summary>
        /// The interface form is cast to the Frame class, so both constructors store the same
        /// wrapped type.
        /// </summary>
        public SolidWorksFrame(sldworks.IFrame frame) : base((Frame)frame) { }
        public SolidWorksFrame(Frame frame) : base(frame) { }

        public bool KeepInvisible
        {
            get => _baseObject.KeepInvisible;
            set => _baseObject.KeepInvisible = value;
        }

        public bool MenuPinned
        {
            get => _baseObject.MenuPinned;
            set => _baseObject.MenuPinned = value;
        }

        public void SetStatusBarText(string text)
        {
            _baseObject.SetStatusBarText(text);
        }
    }
}
