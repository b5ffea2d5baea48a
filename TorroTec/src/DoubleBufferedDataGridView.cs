/*
 * A DataGridView drawn through a back buffer, so large grids do not flicker while they scroll or
 * resize, and which tells its resize handlers how wide the cell area really is. A hidden grid gets
 * its handle when it is bound, so that Mono keeps the columns the form sets up after binding, and
 * under Mono hidden columns are kept behind the shown ones, so that the last columns can be
 * scrolled into view. Header texts given to bound columns before the grid has a handle are kept
 * when Mono binds again. Rows of a bound grid can be hidden while its binding is suspended, a grid
 * made read-only keeps no cell in edit mode, and under Mono the new row of a grid bound to a table
 * gets one row of the table, which is dropped again if left empty.
 */
using System;
using System.Data;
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
        /// True when running under Mono, whose grid needs the column order and the new rows below.
        /// </summary>
        private static readonly bool s_mono = Type.GetType("Mono.Runtime") != null;

        /// <summary>
        /// Creates the grid with double buffering on.
        /// </summary>
        public DoubleBufferedDataGridView()
        {
            DoubleBuffered = true;
            RowTemplate = new HideableRow();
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
        /// The row added to the bound table for the new row the user entered, while it is empty.
        /// </summary>
        private DataRow _enteredRow;

        /// <summary>
        /// Under Mono, gives the new row the user enters in a grid bound to a table an empty row of
        /// the table, at once and only one, and keeps the cell the user chose. Mono's grid adds
        /// a row to the table, moves to its first column, enters the new row again and adds a
        /// second one, and later new rows get no row of the table, so their cells cannot be
        /// written. The added row is removed again if the user leaves it empty.
        /// </summary>
        protected override void OnUserAddedRow(DataGridViewRowEventArgs e)
        {
            DataView view = s_mono && DataSource != null && BindingContext != null ? ((CurrencyManager)BindingContext[DataSource, DataMember]).List as DataView : null;
            if (view == null)
            {
                base.OnUserAddedRow(e);
                return;
            }
            int column = CurrentCell?.ColumnIndex ?? 0;
            DataRow row = view.Table.NewRow();
            view.Table.Rows.Add(row);
            for (int i = 0; i < view.Count; i++)
            {
                if (view[i].Row == row)
                {
                    CurrentCell = Rows[i].Cells[column];
                }
            }
            _enteredRow = row;
        }

        /// <summary>
        /// Once the current cell has moved on, removes the row added for the new row (see
        /// <see cref="OnUserAddedRow"/>) if the user left it empty.
        /// </summary>
        protected override void OnRowLeave(DataGridViewCellEventArgs e)
        {
            base.OnRowLeave(e);
            if (_enteredRow != null && IsHandleCreated)
            {
                BeginInvoke((Action)RemoveEnteredRowIfLeftEmpty);
            }
        }

        /// <summary>
        /// Removes the row added for the new row when it is no longer current and all its values
        /// are empty; stops watching it once it has a value.
        /// </summary>
        private void RemoveEnteredRowIfLeftEmpty()
        {
            DataRow row = _enteredRow;
            if (row == null || IsDisposed || (CurrentRow?.DataBoundItem as DataRowView)?.Row == row)
            {
                return;
            }
            _enteredRow = null;
            if (row.RowState == DataRowState.Added && row.ItemArray.All(v => Convert.ToString(v) == string.Empty))
            {
                row.Delete();
            }
        }

        /// <summary>
        /// Keeps the header texts a form gave the bound columns before the grid had a handle:
        /// Mono's grid binds again when its handle is created and generates the columns anew,
        /// headed by their names.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            var headers = Columns.Cast<DataGridViewColumn>().Where(c => !string.IsNullOrEmpty(c.DataPropertyName) && c.HeaderText != c.DataPropertyName)
                .GroupBy(c => c.DataPropertyName).ToDictionary(g => g.Key, g => g.First().HeaderText);
            base.OnHandleCreated(e);
            foreach (DataGridViewColumn column in Columns)
            {
                if (column.HeaderText == column.DataPropertyName && headers.TryGetValue(column.DataPropertyName, out string header))
                {
                    column.HeaderText = header;
                }
            }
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
        /// True while a row hides itself with the grid's binding suspended (see
        /// <see cref="HideableRow"/>).
        /// </summary>
        private bool _hidingRow;

        /// <summary>
        /// The binding context; none for the moment a row hides itself while the grid's binding
        /// is suspended.
        /// </summary>
        public override BindingContext BindingContext
        {
            get
            {
                return _hidingRow ? null : base.BindingContext;
            }
            set
            {
                base.BindingContext = value;
            }
        }

        /// <summary>
        /// The row of these grids. A bound grid refuses to hide the row at its currency manager's
        /// position unless binding is suspended, but Mono's grid checks that position even then;
        /// the row therefore hides itself while its grid has no binding context, so that the
        /// check is left out, as the framework's is.
        /// </summary>
        private class HideableRow : DataGridViewRow
        {
            /// <inheritdoc/>
            public override bool Visible
            {
                get
                {
                    return base.Visible;
                }
                set
                {
                    var grid = DataGridView as DoubleBufferedDataGridView;
                    // Mono also reports an empty list as suspended
                    BindingManagerBase manager = !value && grid?.DataSource != null && grid.BindingContext != null ? grid.BindingContext[grid.DataSource, grid.DataMember] : null;
                    grid = manager != null && manager.Count > 0 && manager.IsBindingSuspended ? grid : null;
                    if (grid != null)
                    {
                        grid._hidingRow = true;
                    }
                    try
                    {
                        base.Visible = value;
                    }
                    finally
                    {
                        if (grid != null)
                        {
                            grid._hidingRow = false;
                        }
                    }
                }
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
