/*
 * A plain tree node subclass whose read-only NodeType field is always DEVICESROOT.
 */
using System.Windows.Forms;

namespace RadiationDoseTracker.Forms
{
    public class TreeNodeTypeDevicesRoot : TreeNode
    {
        public readonly TreeNodeType NodeType = TreeNodeType.DEVICESROOT;
    }
}
