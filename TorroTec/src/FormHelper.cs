/*
 * Opens a form as a modal child of another: the child is placed as asked, owned by the parent
 * (so it stays above it and is centred on it), and its dialog result is handed back.
 */
using System.Windows.Forms;

namespace TorroTec
{
    /// <summary>
    /// Helpers for showing one form from another.
    /// </summary>
    public static class FormHelper
    {
        /// <summary>
        /// Shows <paramref name="child"/> modally, owned by <paramref name="parent"/>, and returns
        /// its dialog result.
        /// </summary>
        /// <param name="parent">The form that opens the child; may be null.</param>
        /// <param name="child">The form to show.</param>
        /// <param name="modalSizeable">True lets the user resize the child even when its own
        /// border is fixed; false keeps the child's own border.</param>
        /// <param name="startPosition">Where the child first appears.</param>
        public static DialogResult ShowModalChild(Form parent, Form child, bool modalSizeable = false, FormStartPosition startPosition = FormStartPosition.CenterParent)
        {
            if (modalSizeable)
            {
                child.FormBorderStyle = FormBorderStyle.Sizable;
            }
            child.StartPosition = startPosition;
            if (parent != null && !parent.IsDisposed && parent.Visible)
            {
                return child.ShowDialog(parent);
            }
            return child.ShowDialog();
        }
    }
}
