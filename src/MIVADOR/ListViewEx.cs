using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MIVADOR
{
    /// <summary>
    /// A list view that holds controls in its cells. The controls follow their cells, and entering
    /// one selects its row.
    /// </summary>
    public class ListViewEx : ListView
    {
        private class EmbeddedControl
        {
            public Control Control;
            public int Column;
            public int Row;
        }

        private readonly List<EmbeddedControl> _embeddedControls = new List<EmbeddedControl>();
        private bool _showVerticalScrollBar = true;
        private bool _showHorizontalScrollBar = true;

        public void AddEmbeddedControl(Control control, int column, int row)
        {
            _embeddedControls.Add(new EmbeddedControl { Control = control, Column = column, Row = row });
            control.Enter += EmbeddedControlEnter;
            Controls.Add(control);
            PlaceEmbeddedControls();
        }

        public Control GetEmbeddedControl(int column, int row)
        {
            EmbeddedControl embedded = _embeddedControls.Find(e => e.Column == column && e.Row == row);
            return embedded == null ? null : embedded.Control;
        }

        /// <summary>
        /// Removes the row and its controls; the rows below move up with theirs.
        /// </summary>
        public void RemoveRow(int row)
        {
            foreach (EmbeddedControl embedded in _embeddedControls.FindAll(e => e.Row == row))
            {
                _embeddedControls.Remove(embedded);
                Controls.Remove(embedded.Control);
                embedded.Control.Dispose();
            }
            foreach (EmbeddedControl embedded in _embeddedControls)
            {
                if (embedded.Row > row)
                    embedded.Row--;
            }
            Items.RemoveAt(row);
            PlaceEmbeddedControls();
        }

        public void RemoveAll()
        {
            // Removing a focused control moves the focus, which may call back into this list.
            List<EmbeddedControl> removed = new List<EmbeddedControl>(_embeddedControls);
            _embeddedControls.Clear();
            Items.Clear();
            foreach (EmbeddedControl embedded in removed)
            {
                Controls.Remove(embedded.Control);
                embedded.Control.Dispose();
            }
        }

        public void ShowVerticalScrollBar(bool show)
        {
            _showVerticalScrollBar = show;
            UpdateScrollable();
        }

        public void ShowHorizontalScrollBar(bool show)
        {
            _showHorizontalScrollBar = show;
            UpdateScrollable();
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// Drawing an item places the controls again, so they follow their cells when the list
        /// scrolls.
        /// </summary>
        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            e.DrawDefault = true;
            PlaceEmbeddedControls();
        }

        protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
        {
            base.OnColumnWidthChanged(e);
            PlaceEmbeddedControls();
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            PlaceEmbeddedControls();
        }

        private void UpdateScrollable()
        {
            bool scrollable = _showVerticalScrollBar || _showHorizontalScrollBar;
            if (Scrollable != scrollable)
                Scrollable = scrollable;
        }

        private void PlaceEmbeddedControls()
        {
            foreach (EmbeddedControl embedded in _embeddedControls)
            {
                if (embedded.Row >= Items.Count || embedded.Column >= Items[embedded.Row].SubItems.Count)
                    continue;

                Rectangle bounds = Items[embedded.Row].SubItems[embedded.Column].Bounds;
                // The first sub item spans the whole row; the cell is as wide as the first column.
                if (embedded.Column == 0)
                    bounds.Width = Columns[0].Width;
                embedded.Control.Bounds = bounds;
            }
        }

        private void EmbeddedControlEnter(object sender, System.EventArgs e)
        {
            EmbeddedControl embedded = _embeddedControls.Find(c => c.Control == sender);
            if (embedded != null && embedded.Row < Items.Count)
                Items[embedded.Row].Selected = true;
        }
    }
}
