/*
 * A plain tree node subclass that adds only a read-only NodeType field.
 */
using System.Windows.Forms;

namespace RadiationDoseTracker.Forms
{
    public class TreeNodeTypeGroupRoot : TreeNode
    {
        public readonly TreeNodeType NodeType;
    }
}
