/*
 * Wraps a task pane view so callers can show, hide or delete it and host a window in it by handle.
 * Dispose deletes the view before the base class releases the wrapper. Private callbacks forward
 * activate, deactivate, destroy and toolbar-button notifications to private events and return 0.
 */
using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    public class SolidWorksTaskpaneView : SolidWorksObject<TaskpaneView>
    {
        /// <summary>
        /// The explicit cast to TaskpaneView throws if the interface instance is not that concrete
        /// type.
        /// </summary>
        public SolidWorksTaskpaneView(ITaskpaneView taskpaneView)
            : base((TaskpaneView)taskpaneView)
        { }

        public SolidWorksTaskpaneView(TaskpaneView taskpaneView)
            : base(taskpaneView)
        { }

        public bool DeleteView() => _baseObject.DeleteView();

        /// <summary>
        /// Widens the pointer to 64 bits, so the same overload works whatever the process bitness.
        /// </summary>
        public bool DisplayWindowFromHandlex64(System.IntPtr windowHandle) => DisplayWindowFromHandlex64(windowHandle.ToInt64());

        public bool DisplayWindowFromHandlex64(long windowHandle) => _baseObject.DisplayWindowFromHandlex64(windowHandle);

        public bool HideView() => _baseObject.HideView();

        public bool ShowView() => _baseObject.ShowView();

        public override void Dispose()
        {
            // Skips DeleteView when nothing is wrapped, because DeleteView would dereference a
            // null object.
            if (_baseObject != null)
                DeleteView();

            base.Dispose();
        }

        #region EventHandlers

        private event TaskpaneViewNotifyEventHandler _taskPaneActivateNotify;
        private int _baseObject_TaskPaneActivateNotify()
        {
            _taskPaneActivateNotify?.Invoke();
            return 0;
        }

        private event TaskpaneViewNotifyEventHandler _taskPaneDeactivateNotify;
        private int _baseObject_TaskPaneDeactivateNotify()
        {
            _taskPaneDeactivateNotify?.Invoke();
            return 0;
        }

        private event TaskpaneViewNotifyEventHandler _taskPaneDestroyNotify;
        private int _baseObject_TaskPaneDestroyNotify()
        {
            _taskPaneDestroyNotify?.Invoke();
            return 0;
        }

        public delegate void TaskpaneViewToolbarButtonClickedNotifyEventHandler(int buttonIndex);
        private event TaskpaneViewToolbarButtonClickedNotifyEventHandler _taskPaneToolbarButtonClicked;
        /// <summary>
        /// Passes the button index through unchanged.
        /// </summary>
        private int _baseObject_TaskPaneToolbarButtonClickedNotify(int ButtonIndex)
        {
            _taskPaneToolbarButtonClicked?.Invoke(ButtonIndex);
            return 0;
        } 
        #endregion
    }
}
