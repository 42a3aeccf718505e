// Stand-in for the ComboTreeBox library (namespace DropDownControls), which no package source
// serves. Written here from its callers in the add-in; it holds only the members they use.
using System.Collections.Generic;

namespace DropDownControls
{
    /// <summary>
    /// The child nodes of a ComboTreeNode (or the top level of a ComboTreeBox), keyed by name.
    /// </summary>
    public class ComboTreeNodeCollection
    {
        private readonly ComboTreeNode owner;

        internal readonly List<ComboTreeNode> Items = new List<ComboTreeNode>();

        internal ComboTreeNodeCollection(ComboTreeNode owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// The first node with this name, or null.
        /// </summary>
        public ComboTreeNode this[string key]
        {
            get { return this.Items.Find(n => n.Name == key); }
        }

        public bool ContainsKey(string key)
        {
            return this[key] != null;
        }

        public void Add(ComboTreeNode node)
        {
            node.Parent = this.owner;
            this.Items.Add(node);
        }
    }
}
