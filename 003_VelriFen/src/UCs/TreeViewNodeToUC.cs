using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    /// <summary>
    /// A navigation tree node tied to the page (RelateUC) shown when it is selected. The node keeps
    /// its place in the tree while it is hidden: hiddenParent and the parent's SubNodes remember
    /// where it goes back when Visible turns true again.
    /// </summary>
    public class TreeViewNodeToUC : TreeNode
    {
        /// <summary>
        /// The logical parent, kept while the node is out of the tree. Top-level nodes have the
        /// tree's hidden "RootRoot" node here.
        /// </summary>
        public TreeViewNodeToUC hiddenParent = null;
        /// <summary>
        /// The tree the node belongs to, kept while the node is out of it.
        /// </summary>
        public TreeView OriginalTree = null;

        protected UserControl relateUC = null;
        protected string panelHeader = "";
        protected bool bVisible = true;
        /// <summary>
        /// All child nodes in their configured order, shown or hidden.
        /// </summary>
        protected List<TreeViewNodeToUC> subNodes = new List<TreeViewNodeToUC>();

        /// <summary>
        /// Raised by the owning TreeViewSwitch when the node is clicked with the mouse.
        /// </summary>
        public event EventHandler Click;

        public TreeViewNodeToUC()
        {
        }

        public UserControl RelateUC
        {
            get { return relateUC; }
            set { relateUC = value; }
        }

        /// <summary>
        /// The resource key of the page title; empty means the node text is used.
        /// </summary>
        public string PanelHeader
        {
            get { return panelHeader; }
            set { panelHeader = value; }
        }

        /// <summary>
        /// Setting the child list puts each child under this node: hiddenParent points here and
        /// the visible ones are added to Nodes in list order.
        /// </summary>
        public List<TreeViewNodeToUC> SubNodes
        {
            get { return subNodes; }
            set
            {
                subNodes = value;
                Nodes.Clear();
                foreach (TreeViewNodeToUC node in subNodes)
                {
                    node.hiddenParent = this;
                    if (node.Visible)
                        Nodes.Add(node);
                }
            }
        }

        /// <summary>
        /// False takes the node (with its children) out of the tree; true puts it back under
        /// hiddenParent after the visible siblings that come before it. A node whose parent is the
        /// hidden root goes back into the tree's own Nodes.
        /// </summary>
        public bool Visible
        {
            get { return bVisible; }
            set
            {
                if (bVisible == value)
                    return;
                bVisible = value;
                if (hiddenParent == null)
                    return;
                if (!value)
                {
                    Remove();
                    return;
                }
                TreeNodeCollection container = hiddenParent.hiddenParent == null && OriginalTree != null
                    ? OriginalTree.Nodes : hiddenParent.Nodes;
                int index = 0;
                foreach (TreeViewNodeToUC sibling in hiddenParent.SubNodes)
                {
                    if (sibling == this)
                        break;
                    if (sibling.Visible)
                        index++;
                }
                container.Insert(Math.Min(index, container.Count), this);
            }
        }

        /// <summary>
        /// True when some ancestor, shown or hidden, has the given Name.
        /// </summary>
        public bool IsPosterityOf(string name)
        {
            for (TreeViewNodeToUC node = hiddenParent; node != null; node = node.hiddenParent)
            {
                if (node.Name == name)
                    return true;
            }
            return false;
        }

        protected internal virtual void OnClick(EventArgs e)
        {
            if (Click != null)
                Click(this, e);
        }
    }
}
