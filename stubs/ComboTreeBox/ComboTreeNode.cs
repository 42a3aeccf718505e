// Stand-in for the ComboTreeBox library (namespace DropDownControls), which no package source
// serves. Written here from its callers in the add-in; it holds only the members they use.
using System.Drawing;

namespace DropDownControls
{
    /// <summary>
    /// A node of a ComboTreeBox: a key (name), a caption (text) and its child nodes.
    /// </summary>
    public class ComboTreeNode
    {
        public ComboTreeNode(string name, string text)
        {
            this.Name = name;
            this.Text = text;
            this.Nodes = new ComboTreeNodeCollection(this);
        }

        internal string Name { get; }

        internal string Text { get; }

        internal ComboTreeNode Parent { get; set; }

        internal bool Expanded { get; set; }

        public ComboTreeNodeCollection Nodes { get; }

        /// <summary>
        /// Style of the node's caption in the drop-down tree.
        /// </summary>
        public FontStyle FontStyle { get; set; }

        /// <summary>
        /// The names (or texts) of the root node down to this one, joined by the separator.
        /// </summary>
        public string GetFullPath(string separator, bool useNodeNamesForPath)
        {
            string part = useNodeNamesForPath ? this.Name : this.Text;
            if (this.Parent == null)
            {
                return part;
            }
            return this.Parent.GetFullPath(separator, useNodeNamesForPath) + separator + part;
        }
    }
}
