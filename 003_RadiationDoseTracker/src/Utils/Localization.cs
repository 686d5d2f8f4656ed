using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;

namespace RadiationDoseTracker.Utils
{
	/// <summary>
	/// Languages the program can be shown in.
	/// </summary>
	public static class Localization
	{
		/// <summary>
		/// The language built into the program, then every culture that has a satellite
		/// resource assembly of the program in a sub-folder of the program folder (for example
		/// ru\RadiationDoseTracker.resources.dll).
		/// </summary>
		public static IEnumerable<CultureInfo> INSTALLED_LANGUAGES
		{
			get
			{
				Assembly program = Assembly.GetExecutingAssembly();
				object[] neutral = program.GetCustomAttributes( typeof( NeutralResourcesLanguageAttribute ), false );
				// Without the attribute the built-in texts are English, the default of the
				// Language setting.
				CultureInfo builtIn = CultureInfo.GetCultureInfo( neutral.Length > 0 ? ( (NeutralResourcesLanguageAttribute)neutral[0] ).CultureName : "en" );
				yield return builtIn;

				string satellite = program.GetName().Name + ".resources.dll";
				foreach( string folder in Directory.GetDirectories( Program.APPLICATION_STARTUP_PATH ) )
				{
					if( !File.Exists( Path.Combine( folder, satellite ) ) )
						continue;

					CultureInfo culture = null;
					try
					{
						culture = CultureInfo.GetCultureInfo( Path.GetFileName( folder ) );
					}
					catch( CultureNotFoundException )
					{
					}

					if( culture != null && culture.Name != builtIn.Name )
						yield return culture;
				}
			}
		}
	}
}
