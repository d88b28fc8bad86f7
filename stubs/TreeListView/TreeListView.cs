// Stand-in for the third-party TreeListView control that the program was built with (no package
// registry serves it). Written from its callers: a details ListView whose items hold child
// items, shown indented under their parent while it is expanded. Expand and collapse with the
// Right/Left (or +/-) keys or a click left of a row's text; BeforeExpand is raised first and can
// cancel. Only the members the program calls.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace System.Windows.Forms
{
    public delegate void TreeListViewCancelEventHandler(object sender, TreeListViewCancelEventArgs e);

    public class TreeListViewCancelEventArgs : CancelEventArgs
    {
        public TreeListViewCancelEventArgs(TreeListViewItem item)
        {
            Item = item;
        }

        public TreeListViewItem Item { get; private set; }
    }

    public class TreeListView : ListView
    {
        private TreeListViewItemCollection m_items;
        private TreeListViewItemCollection.TreeListViewItemCollectionComparer m_comparer;

        public event TreeListViewCancelEventHandler BeforeExpand;

        public TreeListView()
        {
            View = View.Details;
            FullRowSelect = true;
            m_items = new TreeListViewItemCollection(this, null);
        }

        public new TreeListViewItemCollection Items
        {
            get { return m_items; }
        }

        public new SelectedTreeListViewItemCollection SelectedItems
        {
            get { return new SelectedTreeListViewItemCollection(base.SelectedItems); }
        }

        public TreeListViewItemCollection.TreeListViewItemCollectionComparer Comparer
        {
            get { return m_comparer; }
            set { m_comparer = value; RefreshRows(); }
        }

        public new TreeListViewItem GetItemAt(int x, int y)
        {
            return base.GetItemAt(x, y) as TreeListViewItem;
        }

        /// <summary>
        /// Raises BeforeExpand; returns false when a handler cancels.
        /// </summary>
        internal bool OnBeforeExpand(TreeListViewItem item)
        {
            TreeListViewCancelEventArgs e = new TreeListViewCancelEventArgs(item);
            if (BeforeExpand != null)
                BeforeExpand(this, e);
            return !e.Cancel;
        }

        /// <summary>
        /// Lays the visible rows out again: each item, then its children while it is expanded.
        /// </summary>
        internal void RefreshRows()
        {
            List<TreeListViewItem> selected = new List<TreeListViewItem>();
            foreach (TreeListViewItem item in base.SelectedItems)
                selected.Add(item);
            BeginUpdate();
            base.Items.Clear();
            AddRows(m_items, 0);
            foreach (TreeListViewItem item in selected)
            {
                if (item.ListView == this)
                    item.Selected = true;
            }
            EndUpdate();
        }

        private void AddRows(TreeListViewItemCollection items, int indent)
        {
            foreach (TreeListViewItem item in items.Sorted(m_comparer))
            {
                item.IndentCount = indent;
                base.Items.Add(item);
                if (item.IsExpanded)
                    AddRows(item.Items, indent + 1);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            TreeListViewItem item = (FocusedItem ?? (base.SelectedItems.Count > 0 ? base.SelectedItems[0] : null)) as TreeListViewItem;
            if (item != null)
            {
                if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Add)
                    item.Expand();
                else if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Subtract)
                    item.Collapse();
            }
            base.OnKeyDown(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            TreeListViewItem item = GetItemAt(e.X, e.Y);
            if (item != null && item.Items.Count > 0 && e.X < item.Bounds.X + 16 * (item.IndentCount + 1))
            {
                if (item.IsExpanded)
                    item.Collapse();
                else
                    item.Expand();
            }
            base.OnMouseDown(e);
        }
    }

    public class TreeListViewItem : ListViewItem
    {
        private TreeListViewItemCollection m_items;

        public TreeListViewItem(string text, int imageIndex) : base(text, imageIndex)
        {
            m_items = new TreeListViewItemCollection(null, this);
        }

        public TreeListViewItemCollection Items
        {
            get { return m_items; }
        }

        public TreeListViewItem Parent { get; internal set; }

        public bool IsExpanded { get; private set; }

        internal TreeListViewItemCollection Collection { get; set; }

        internal TreeListView Tree
        {
            get { return Parent != null ? Parent.Tree : (Collection != null ? Collection.Tree : null); }
        }

        public void Expand()
        {
            TreeListView tree = Tree;
            if (IsExpanded || (tree != null && !tree.OnBeforeExpand(this)))
                return;
            IsExpanded = true;
            if (tree != null)
                tree.RefreshRows();
        }

        public void Collapse()
        {
            IsExpanded = false;
            if (Tree != null)
                Tree.RefreshRows();
        }

        public new void Remove()
        {
            if (Collection != null)
                Collection.Remove(this);
        }
    }

    public class TreeListViewItemCollection : IEnumerable
    {
        private List<TreeListViewItem> m_list = new List<TreeListViewItem>();
        private TreeListView m_tree;
        private TreeListViewItem m_owner;

        internal TreeListViewItemCollection(TreeListView tree, TreeListViewItem owner)
        {
            m_tree = tree;
            m_owner = owner;
        }

        internal TreeListView Tree
        {
            get { return m_tree ?? (m_owner != null ? m_owner.Tree : null); }
        }

        public int Count
        {
            get { return m_list.Count; }
        }

        public TreeListViewItem this[int index]
        {
            get { return m_list[index]; }
        }

        public int Add(TreeListViewItem item)
        {
            item.Parent = m_owner;
            item.Collection = this;
            m_list.Add(item);
            Changed();
            return m_list.Count - 1;
        }

        public void Remove(TreeListViewItem item)
        {
            m_list.Remove(item);
            item.Collection = null;
            item.Parent = null;
            Changed();
        }

        public void Clear()
        {
            m_list.Clear();
            Changed();
        }

        public IEnumerator GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        internal IEnumerable<TreeListViewItem> Sorted(TreeListViewItemCollectionComparer comparer)
        {
            if (comparer == null || comparer.SortOrder == SortOrder.None)
                return m_list;
            List<TreeListViewItem> sorted = new List<TreeListViewItem>(m_list);
            sorted.Sort(comparer);
            return sorted;
        }

        private void Changed()
        {
            TreeListView tree = Tree;
            if (tree != null && (m_owner == null || m_owner.IsExpanded))
                tree.RefreshRows();
        }

        /// <summary>
        /// Orders rows by the text of one column.
        /// </summary>
        public class TreeListViewItemCollectionComparer : IComparer<TreeListViewItem>
        {
            public int Column { get; set; }
            public SortOrder SortOrder { get; set; }

            public int Compare(TreeListViewItem x, TreeListViewItem y)
            {
                int result = string.Compare(x.SubItems[Column].Text, y.SubItems[Column].Text, StringComparison.CurrentCulture);
                return SortOrder == SortOrder.Descending ? -result : result;
            }
        }
    }

    public class SelectedTreeListViewItemCollection : IEnumerable
    {
        private List<TreeListViewItem> m_list = new List<TreeListViewItem>();

        internal SelectedTreeListViewItemCollection(ListView.SelectedListViewItemCollection items)
        {
            foreach (TreeListViewItem item in items)
                m_list.Add(item);
        }

        public int Count
        {
            get { return m_list.Count; }
        }

        public TreeListViewItem this[int index]
        {
            get { return m_list[index]; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_list.GetEnumerator();
        }
    }
}
