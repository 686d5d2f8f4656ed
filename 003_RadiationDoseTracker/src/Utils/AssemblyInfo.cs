using System.Reflection;
using System;
using System.IO;




namespace RadiationDoseTracker.Utils
{
	static class AssemblyInfo
	{
		public static String ASSEMBLY_COPYRIGHT
		{
			get
			{
				object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes( typeof( AssemblyCopyrightAttribute ), false );

				return attributes.Length == 0 ? "" : ( (AssemblyCopyrightAttribute)attributes[0] ).Copyright;
			}
		}

		public static Version ASSEMBLY_VERSION
		{
			get { return Assembly.GetExecutingAssembly().GetName().Version; }
		}

		public static String ASSEMBLY_TITLE
		{
			get
			{
				object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes( typeof( AssemblyTitleAttribute ), false );

				if( attributes.Length > 0 )
				{
					AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];

					if( titleAttribute.Title != "" )
						return titleAttribute.Title;
				}
				return Path.GetFileNameWithoutExtension( Assembly.GetExecutingAssembly().CodeBase );
			}
		}
	}
}
