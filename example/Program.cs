/*
 * Reads "ASSET PRICE" lines from standard input until it ends, turning each into a MarketData
 * update for clsAlert.CheckAlert. The event handlers are attached first, so raised alerts print as
 * they happen. An asset name not yet known is added and saved before it is used. Once input
 * closes, every alert-history row is printed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using AlertsSystem;
using RENBEMEX.Zeus.AssetFactory;
using RENBEMEX.Zeus.ExtraClasses;
using RENBEMEX.Zeus.MarketFactory;

namespace Example
{
    /// <summary>
    /// does the terminal's part: hands each market update "ASSET PRICE" read from standard input
    /// to clsAlert, prints what the alerts raise, and at the end the alert-history rows saved
    /// </summary>
    class Program
    {
        static void Main()
        {
            // Set before any alert is checked; the Dispatcher stub's FromThread returns null for a
            // null thread.
            clsGlobalVariable.MainThread = Thread.CurrentThread;
            clsAlert.FireAlertsEvent += (strArray, objData, objalert) => Console.WriteLine(objalert.Name + ": " + string.Join(" | ", strArray));
            clsAlert.GridLevelAlertEvent += (objData, objCustomisationKey, objalert, counter) => Console.WriteLine(objalert.Name + ": grid " + objCustomisationKey);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // Blank or all-space lines are skipped.
                if (parts.Length == 0)
                    continue;
                var assets = vw_assetmaster_DBS_zeus.getEntireFactory();
                var asset = assets.FirstOrDefault(a => a.AssetDescriptor == parts[0]);
                if (asset == null)
                {
                    // New numbers follow the current count, so with 3 assets the new one gets
                    // AssetNo 4.
                    asset = new vw_assetmaster_DBS_zeus { AssetNo = assets.Count + 1, Exchange = 1, AssetDescriptor = parts[0] };
                    asset.Save();
                }
                // Invariant culture makes "1.5" parse as 1.5 on any locale. A line without a
                // second token throws here.
                var update = new MarketData { vw_assetmaster_DBS_zeus = asset, LTP = double.Parse(parts[1], CultureInfo.InvariantCulture) };
                clsAlert.CheckAlert(new object[] { update, "vw_assetmaster_DBS_zeus", "AssetDescriptor" });
            }

            foreach (var row in tbl_alerthistory_DBS_zeus.getEntireFactory())
                Console.WriteLine("history: " + row.dt_AlertTime.ToString("yyyy-MM-dd HH:mm:ss") + " " + row.sz_AlertName + " " + row.sz_AssetDescriptor + " " + row.sz_Message + " " + row.sz_Priority);
        }
    }
}
