/*
 * Plain holder of one status reading: time, status name, gamma and neutron count rates each with a
 * lapse text, and a dose rate with its unit text. It has no behaviour.
 */
using System;

namespace PM1703MO1_wrap
{
	public class Status
	{

			public DateTime DateTime { get; set; }
			public String StatusName { get; set; }
			public Double CpsGamma { get; set; }
			public String CpsGammaLapse { get; set; }
			public Double CpsNeutron { get; set; }
			public String CpsNeutronLapse { get; set; }
			public Double DER { get; set; }
			public String DER_Units { get; set; }

	}
}
