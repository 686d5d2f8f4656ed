/*
 * One device history entry: its time, type code character, gamma count rate, and dose rate and
 * dose as unit values.
 */
using System;
using Galraro.DimUnits;
using RDTShared;

namespace PM1703MO1_wrap
{
	public class HistoryRecord
	{
		public DateTime DateTime { get; set;}
		public Char Type { get; set;}
		public Double CpsGamma { get; set;}
		public UnitValue DER { get; set;}
		public UnitValue DE { get; set;}
	}
}
