// Stand-in for the terminal's framework RENBEMEX.Zeus.MarketFactory: the market
// update that the terminal hands to AlertsSystem, with the asset it belongs to
// and the price that alert conditions name.
using RENBEMEX.Zeus.AssetFactory;

namespace RENBEMEX.Zeus.MarketFactory
{
    public class MarketData
    {
        public vw_assetmaster_DBS_zeus vw_assetmaster_DBS_zeus { get; set; }
        public double LTP { get; set; }
    }
}
