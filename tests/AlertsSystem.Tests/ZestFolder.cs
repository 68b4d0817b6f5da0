/*
 * Builds one temporary Zest folder per test run, holding the alert file and a project settings
 * file with login user code 7. It then points ZEST_FOLDER at that folder, records the current
 * thread as the main thread, and seeds the asset master and client profile tables.
 * ModuleInitializer runs Create when the assembly loads, before any test code, so every path that
 * clsFilePath builds lands in this folder. Update builds a market update that carries only an
 * asset descriptor and a price.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using RENBEMEX.Zeus.AssetFactory;
using RENBEMEX.Zeus.ExtraClasses;
using RENBEMEX.Zeus.MarketFactory;

namespace AlertsSystem.Tests
{
    /// <summary>
    /// The Zest folder of the whole test run, laid out and named in ZEST_FOLDER before
    /// clsAlert is first touched, with the terminal's tables that the alerts look up.
    /// </summary>
    static class ZestFolder
    {
        /// <summary>
        /// The path is kept so that a test can load, change and save the same alert file.
        /// </summary>
        public static string AlertXmlPath;

        [ModuleInitializer]
        internal static void Create()
        {
            // A new Guid per run keeps concurrent runs from sharing alert files.
            string folder = Path.Combine(Path.GetTempPath(), "zest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "XML"));
            AlertXmlPath = Path.Combine(folder, "XML", "Alert.Xml");
            File.WriteAllText(AlertXmlPath, AlertXml);
            // User code 7 decides which client profile rows count as the current user's.
            File.WriteAllText(Path.Combine(folder, "XML", "ProjectSettings.xml"), "<ProjectSettings><Login UserCode=\"7\" /></ProjectSettings>");
            Environment.SetEnvironmentVariable("ZEST_FOLDER", folder);
            // With MainThread set, Dispatcher.FromThread returns a dispatcher instead of null.
            clsGlobalVariable.MainThread = Thread.CurrentThread;

            // The asset master maps (11, 1) to TCS and (12, 1) to INFY.
            new vw_assetmaster_DBS_zeus { AssetNo = 11, Exchange = 1, AssetDescriptor = "TCS" }.Save();
            new vw_assetmaster_DBS_zeus { AssetNo = 12, Exchange = 1, AssetDescriptor = "INFY" }.Save();
            // Only this row is both profile P1 and user 7. The row below is P1 for user 8, and the
            // one after it is P2 for user 7, both on asset 12.
            new tbl_clientprofiledetail_DBS_zeus { sz_Profile = "P1", UserId = 7, n_AssetNo = 11, Exchange = 1 }.Save();
            new tbl_clientprofiledetail_DBS_zeus { sz_Profile = "P1", UserId = 8, n_AssetNo = 12, Exchange = 1 }.Save();
            new tbl_clientprofiledetail_DBS_zeus { sz_Profile = "P2", UserId = 7, n_AssetNo = 12, Exchange = 1 }.Save();
        }

        public static MarketData Update(string asset, double ltp)
        {
            // AssetNo and Exchange stay 0, so only AssetDescriptor identifies the asset.
            return new MarketData { vw_assetmaster_DBS_zeus = new vw_assetmaster_DBS_zeus { AssetDescriptor = asset }, LTP = ltp };
        }

        /// <summary>
        /// In the attributes, &gt; and &lt; are escaped as &amp;gt; and &amp;lt;. Broken lacks most
        /// attributes, specification 3 leaves Asset and Profile empty, and action 5 is the GridType
        /// action that assignment 2 names.
        /// </summary>
        const string AlertXml = @"<MarketAlerts>
  <Conditions>
    <Condition ID=""1"" Expression=""#LTP#~&gt;~100"" />
    <Condition ID=""2"" Expression=""#LTP#{GOLD}~&gt;~#LTP#{SILVER}"" />
    <Condition ID=""3"" Expression=""#LTP#~&lt;~10"" />
  </Conditions>
  <Alerts>
    <Alert Name=""Broken"" ConditionId=""1"" AlertSpecificationIds=""1"" />
    <Alert Name=""Above100"" ConditionId=""1"" AlertSpecificationIds=""1"" ReOccurenceFrequencyTime=""5"" NotificationTime=""10"" Priority=""High"" AlertMessage=""over 100"" AlertAssignmentId=""1"" IsGridType=""false"" IsActive=""true"" />
    <Alert Name=""ProfileAlert"" ConditionId=""3"" AlertSpecificationIds=""2"" ReOccurenceFrequencyTime=""5"" NotificationTime=""10"" Priority=""Low"" AlertMessage=""under 10"" AlertAssignmentId=""2"" IsGridType=""true"" IsActive=""true"" />
    <Alert Name=""Spread"" ConditionId=""2"" AlertSpecificationIds=""3"" ReOccurenceFrequencyTime=""5"" NotificationTime=""10"" Priority=""High"" AlertMessage=""gold over silver"" AlertAssignmentId=""1"" IsGridType=""false"" IsActive=""true"" />
  </Alerts>
  <AlertSpecifications>
    <AlertSpecification ID=""1"" Asset=""NIFTY|SBIN"" Profile="""" />
    <AlertSpecification ID=""2"" Asset=""ALL"" Profile=""P1"" />
    <AlertSpecification ID=""3"" Asset="""" Profile="""" />
  </AlertSpecifications>
  <AlertAssignments>
    <AlertAssignment ID=""1"">
      <Assignment ActionID=""1|2"" Title=""Price"" Message=""Crossed"" />
      <Assignment ActionID=""3|4"" Title=""Price"" Message=""Crossed"" SourceFileURL=""ding.wav"" />
    </AlertAssignment>
    <AlertAssignment ID=""2"">
      <Assignment ActionID=""5"" SettingName=""RedRow"" />
    </AlertAssignment>
  </AlertAssignments>
  <Actions>
    <Action Id=""1"" Type=""Window popUp"" />
    <Action Id=""2"" Type=""Desktop Message"" />
    <Action Id=""3"" Type=""Ballon Message"" />
    <Action Id=""4"" Type=""Audio"" />
    <Action Id=""5"" Type=""GridType"" />
  </Actions>
</MarketAlerts>";
    }
}
