/*
 * Builds a tree node from an IDeviceClass: its name becomes the text, its description the tooltip,
 * it uses the "device" image, and Tag keeps the object.
 */
using RDTShared;
using System.Windows.Forms;

namespace RadiationDoseTracker.Forms
{
    public class TreeNodeTypeDeviceClass : TreeNode
    {
        public readonly TreeNodeType NodeType = TreeNodeType.DEVICECLASS;

        public TreeNodeTypeDeviceClass(IDeviceClass deviceClass)
        {
            ImageKey = "device";
            SelectedImageKey = "device";
            Text = deviceClass.DeviceClassName;
            ToolTipText = deviceClass.Description;
            Tag = deviceClass;
        }
    }
}
