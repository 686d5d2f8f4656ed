// Stand-in for the maker's unit library (Galraro.DimUnits / Polimaster.DimUnits): the unit and
// channel texts that the modules read from its resources.
using System.Resources;

#if POLIMASTER
namespace Polimaster.DimUnits.Properties
#else
namespace Galraro.DimUnits.Properties
#endif
{
    public class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager(typeof(Resources).Namespace + ".Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static string MREM_PER_HOUR
        {
            get { return ResourceManager.GetString("MREM_PER_HOUR"); }
        }
    }
}
