/*
 * Pairs a parameter's type and address with getter and setter delegates. The reader worker stores
 * what the getter returns in Value, while the writer worker only calls the setter.
 */
using System;

namespace PM1703MO1_wrap
{
	public class DeviceParameter
	{
		public DeviceParameter(DParamType type, ushort param, Func<object> getter, Action setter)
		{
			Type = type;
			Param = param;
			Get = getter;
			Set = setter;
		}

		public Func<object> Get {
			get;
			private set;
		}

		public Action Set {
			get;
			private set;
		}

		public DParamType Type {
			get;
			private set;
		}

		public ushort Param {
			get;
			private set;
		}

		public object Value {
			get;
			set;
		}

	}
}
