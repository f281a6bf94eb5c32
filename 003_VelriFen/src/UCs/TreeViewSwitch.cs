using System.Collections.Generic;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    /// <summary>
    /// Navigation tree of TreeViewNodeToUC nodes. The top-level nodes hang under a hidden
    /// "RootRoot" node, so every node, shown or hidden, can be found from the tree and can find its
    /// way back into it.
    /// </summary>
    public class TreeViewSwitch : TreeView
    {
        protected TreeViewNodeToUC rootNode = null;
        protected List<TreeViewNodeToUC> selectedNodes = new List<TreeViewNodeToUC>();

        public TreeViewSwitch()
        {
        }

        /// <summary>
        /// The top-level nodes. Setting them builds the hidden "RootRoot" parent, shows the
        /// visible ones as the tree's Nodes and marks every node below as belonging to this tree.
        /// </summary>
        public List<TreeViewNodeToUC> SubNodes
        {
            get { return rootNode == null ? new List<TreeViewNodeToUC>() : rootNode.SubNodes; }
            set
            {
                rootNode = new TreeViewNodeToUC();
                rootNode.Name = "RootRoot";
                rootNode.SubNodes = value;
                // The root is never shown, so its children move from its Nodes to the tree's.
                rootNode.Nodes.Clear();
                Nodes.Clear();
                foreach (TreeViewNodeToUC node in value)
                {
                    if (node.Visible)
                        Nodes.Add(node);
                }
                foreach (TreeViewNodeToUC node in GetAllNodes())
                    node.OriginalTree = this;
            }
        }

        /// <summary>
        /// Nodes named by the configuration for selection; callers select the first one when the
        /// rebuilt tree has no selection and when the alarm indicator is clicked.
        /// </summary>
        public List<TreeViewNodeToUC> SelectedNodes
        {
            get { return selectedNodes; }
            set { selectedNodes = value; }
        }

        public List<TreeViewNodeToUC> GetAllNodes()
        {
            return GetAllNodes("", "");
        }

        /// <summary>
        /// Every node below the hidden root, shown or hidden, parents before children. A non-empty
        /// name or text keeps only the nodes with that Name or Text.
        /// </summary>
        public List<TreeViewNodeToUC> GetAllNodes(string name, string text)
        {
            List<TreeViewNodeToUC> ret = new List<TreeViewNodeToUC>();
            if (rootNode == null)
                return ret;
            foreach (TreeViewNodeToUC node in GetSubNodes(rootNode))
            {
                if ((name == "" || node.Name == name) && (text == "" || node.Text == text))
                    ret.Add(node);
            }
            return ret;
        }

        /// <summary>
        /// All descendants of node, shown or hidden, parents before children.
        /// </summary>
        public List<TreeViewNodeToUC> GetSubNodes(TreeViewNodeToUC node)
        {
            List<TreeViewNodeToUC> ret = new List<TreeViewNodeToUC>();
            foreach (TreeViewNodeToUC sub in node.SubNodes)
            {
                ret.Add(sub);
                ret.AddRange(GetSubNodes(sub));
            }
            return ret;
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            if (e.Node is TreeViewNodeToUC)
                (e.Node as TreeViewNodeToUC).OnClick(System.EventArgs.Empty);
        }
    }
}
