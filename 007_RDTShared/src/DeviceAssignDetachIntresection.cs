/*
 * Exception whose Message is always the DeviceAssignDetachIntresection resource string.
 */
using System;
using RDTShared.Properties;

namespace RDTShared
{
    public class DeviceAssignDetachIntresection : Exception
    {
        public override string Message
        {
            get { return Resources.DeviceAssignDetachIntresection; }
        }
    }
}
