using System;
using System.Linq;

namespace PM1703MO1_wrap
{
    /// <summary>
    /// Parameter class implementation
    /// </summary>
    public class DeviceParameter
    {
        /// <summary>
        /// Using to identify parameter type for UI tabs
        /// </summary>
        public DParamType Type;
        /// <summary>
        /// Address of param data
        /// </summary>
        public ushort Param;
        /// <summary>
        /// Parameter name
        /// </summary>
        public string Name;
        /// <summary>
        /// ManageFlag DMEM_Addres0-3
        /// </summary>
        public byte FlagType;
        /// <summary>
        /// Parameter value
        /// </summary>
        public object Value;
        /// <summary>
        /// Inner delegate to Get parameter value from device memory
        /// </summary>
        public Func<object> Get;
        /// <summary>
        /// Inner delegate to Set parameter value to device memory
        /// </summary>
        public Action<object> Set;
    }
}
