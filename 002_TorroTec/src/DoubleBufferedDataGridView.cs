/*
 * A DataGridView drawn through a back buffer, so large grids do not flicker while they scroll or
 * resize, and which tells its resize handlers how wide the cell area really is. A hidden grid gets
 * its handle when it is bound, so that Mono keeps the columns the form sets up after binding, and
 * under Mono hidden columns are kept behind the shown ones, so that the last columns can be
 * scrolled into view. Rows of a bound grid can be hidden while its binding is suspended, and a
 * grid made read-only keeps no cell in edit mode.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace TorroTec
{
    /// <summary>
    /// Double-buffered grid used by the forms; <see cref="GetUsableGridWidth"/> gives the width
    /// that the columns can share.
    /// </summary>
    public class DoubleBufferedDataGridView : DataGridView
    {
        /// <summary>
        /// True when running under Mono, whose grid needs the column order below.
        /// </summary>
        private static readonly bool s_mono = Type.GetType("Mono.Runtime") != null;

        /// <summary>
        /// Creates the grid with double buffering on.
        /// </summary>
        public DoubleBufferedDataGridView()
        {
            DoubleBuffered = true;
        }

        /// <summary>
        /// Creates the handle of a hidden grid when it is bound on a form that has one. Mono's
        /// grid binds again, regenerating its columns, when its handle is created, which for a
        /// hidden grid happens only once it is shown; the column settings a form makes right
        /// after binding would then be lost.
        /// </summary>
        protected override void OnDataSourceChanged(EventArgs e)
        {
            if (!IsHandleCreated && Parent != null && Parent.IsHandleCreated)
            {
                CreateHandle();
            }
            base.OnDataSourceChanged(e);
        }

        /// <summary>
        /// Drops the edit of the current cell when the grid becomes read-only. Mono leaves a cell
        /// that went into edit mode on binding (EditOnEnter) editing, and its editing control would
        /// later write the old value back over whatever the form put in that cell.
        /// </summary>
        protected override void OnReadOnlyChanged(EventArgs e)
        {
            if (ReadOnly && IsCurrentCellInEditMode)
            {
                CancelEdit();
            }
            base.OnReadOnlyChanged(e);
        }

        /// <summary>
        /// The binding context, or none while the currency manager of the bound list is
        /// suspended. A bound grid refuses to hide the row at the currency manager's position
        /// unless binding is suspended, but Mono's grid checks that position even then; without a
        /// context for that time its check is left out, as the framework's is.
        /// </summary>
        public override BindingContext BindingContext
        {
            get
            {
                // Mono also reports an empty list as suspended
                BindingContext context = base.BindingContext;
                BindingManagerBase manager = context != null && DataSource != null ? context[DataSource, DataMember] : null;
                return manager != null && manager.Count > 0 && manager.IsBindingSuspended ? null : context;
            }
            set
            {
                base.BindingContext = value;
            }
        }

        /// <summary>
        /// Under Mono, moves hidden columns behind the shown ones. Mono's grid counts a hidden
        /// column's width when it works out how far it can scroll sideways, so with a hidden column
        /// among the shown ones the last columns stay out of reach. Hiding a column raises no event
        /// there, only a repaint, so the order is checked on each invalidation. Mono sorts the
        /// columns by display index and numbers them afresh after each change, so a display index
        /// past the last one puts the column last without a tie.
        /// </summary>
        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            base.OnInvalidated(e);
            if (s_mono)
            {
                int lastShown = Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.DisplayIndex).DefaultIfEmpty(-1).Max();
                foreach (DataGridViewColumn column in Columns.Cast<DataGridViewColumn>().Where(c => !c.Visible && c.DisplayIndex < lastShown).ToList())
                {
                    column.DisplayIndex = Columns.Count;
                }
            }
        }

        /// <summary>
        /// The width left for the columns: the client width less the border, the row headers
        /// and the vertical scroll bar when they are shown; never below zero.
        /// </summary>
        public int GetUsableGridWidth()
        {
            int width = ClientSize.Width;
            if (BorderStyle == BorderStyle.FixedSingle)
            {
                width -= 2 * SystemInformation.BorderSize.Width;
            }
            else if (BorderStyle == BorderStyle.Fixed3D)
            {
                width -= 2 * SystemInformation.Border3DSize.Width;
            }
            if (RowHeadersVisible)
            {
                width -= RowHeadersWidth;
            }
            if (VerticalScrollBar.Visible)
            {
                width -= VerticalScrollBar.Width;
            }
            return Math.Max(width, 0);
        }
    }
}
