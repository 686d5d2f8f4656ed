// Stand-in for the maker's unit library (Galraro.DimUnits / Polimaster.DimUnits): the measuring
// channels of a history record. Modules write 2 for gamma dose and rate, 0 for events.
using System.Collections.Generic;
using System.Linq;

#if POLIMASTER
namespace Polimaster.DimUnits
#else
namespace Galraro.DimUnits
#endif
{
    public enum ChannelCode : byte
    {
        None = 0,
        IMPULSE = 1,
        GAMMA = 2,
        Gamma = GAMMA
    }

    public class Channel
    {
        public ChannelCode Code { get; private set; }
        public string Label { get; private set; }

        public byte CodeValue
        {
            get { return (byte)Code; }
        }

        internal Channel(ChannelCode code, string label)
        {
            Code = code;
            Label = label;
        }
    }

    public static class Channels
    {
        public static readonly Dictionary<ChannelCode, string> DICTIONARY = new Dictionary<ChannelCode, string>
            {
                {ChannelCode.None, Properties.Resources.ResourceManager.GetString("CHANNEL_NONE")},
                {ChannelCode.IMPULSE, Properties.Resources.ResourceManager.GetString("CHANNEL_IMPULSE")},
                {ChannelCode.GAMMA, Properties.Resources.ResourceManager.GetString("CHANNEL_GAMMA")}
            };

        public static readonly List<Channel> LIST = DICTIONARY.Select(c => new Channel(c.Key, c.Value)).ToList();
    }
}
