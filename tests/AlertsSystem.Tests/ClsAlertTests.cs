/*
 * Checks how alerts load from the alert file that ZestFolder writes, and how they fire, record
 * history, switch on and off, and look up assets and profiles. The CheckAlert helper subscribes to
 * both alert events for one update only. Each test raises alerts on its own assets, so their
 * outcomes do not depend on the order the tests run in. The tests share static alert dictionaries
 * and the in-memory history table, so the collection runs them one after another.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using RENBEMEX.Zeus.AssetFactory;
using Xunit;

namespace AlertsSystem.Tests
{
    // clsAlert keeps static state: its tests run one after another.
    [Collection("clsAlert")]
    public class ClsAlertTests
    {
        /// <summary>
        /// Returns each raised alert as its name, followed by either the fire event's strings
        /// joined by "|" or "grid" and the grid event's setting name.
        /// </summary>
        static List<string> CheckAlert(string asset, double ltp)
        {
            var raised = new List<string>();
            delFireAlert fire = (strArray, objData, objalert) => raised.Add(objalert.Name + ": " + string.Join("|", strArray));
            delGridLevelAlert grid = (objData, objCustomisationKey, objalert, couter) => raised.Add(objalert.Name + ": grid " + objCustomisationKey);
            clsAlert.FireAlertsEvent += fire;
            clsAlert.GridLevelAlertEvent += grid;
            try
            {
                // The array holds the update, then the table and column under which the update's
                // asset is looked up. For NIFTY at 105, that is AssetDescriptor NIFTY in
                // vw_assetmaster_DBS_zeus.
                clsAlert.CheckAlert(new object[] { ZestFolder.Update(asset, ltp), "vw_assetmaster_DBS_zeus", "AssetDescriptor" });
            }
            finally
            {
                // The handlers are removed in finally, so a failing call cannot leave them adding
                // to another test's list.
                clsAlert.FireAlertsEvent -= fire;
                clsAlert.GridLevelAlertEvent -= grid;
            }
            return raised;
        }

        [Fact]
        public void LoadsEachKindOfSpecificationUnderItsAssets()
        {
            // the malformed first alert is skipped, the ones after it still load
            Assert.DoesNotContain("Broken", clsAlert.DictAlerts["NIFTY"].Keys);
            // Specification 1 lists NIFTY|SBIN, so the one Above100 alert is entered under both
            // assets.
            Assert.Contains("Above100", clsAlert.DictAlerts["NIFTY"].Keys);
            Assert.Contains("Above100", clsAlert.DictAlerts["SBIN"].Keys);
            // Asset="ALL": only the assets of the current user's profile rows
            Assert.Equal(new List<string> { "P1" }, clsAlert.DictAlerts["TCS"]["ProfileAlert"].Profile);
            // INFY is in P1 only for user 8 and in P2 for user 7, so with login user code 7 no row
            // puts ProfileAlert under INFY.
            Assert.False(clsAlert.DictAlerts.ContainsKey("INFY"));
            // empty Asset and Profile: the assets named in the condition
            Assert.Contains("Spread", clsAlert.DictAlerts["GOLD"].Keys);
            Assert.Contains("Spread", clsAlert.DictAlerts["SILVER"].Keys);
            // The assets that the condition names also become keys of DictAsset.
            Assert.Contains("GOLD", clsAlert.DictAsset.Keys);
        }

        [Fact]
        public void TrueConditionSavesHistoryAndRaisesEachActionOncePerReoccurrence()
        {
            // At 99, condition 1 (LTP > 100) is false, so nothing is raised.
            Assert.Empty(CheckAlert("NIFTY", 99));

            // Assignment 1 fires actions 1, 2, 3 and 4 in the order of its rows and ActionID
            // lists. The message actions carry Title|Message, and the Audio action carries
            // SourceFileURL instead.
            Assert.Equal(new[] { "Above100: Window popUp|Price|Crossed", "Above100: Desktop Message|Price|Crossed",
                "Above100: Ballon Message|Price|Crossed", "Above100: Audio|ding.wav" }, CheckAlert("NIFTY", 105));
            // One history row holds the alert's Name, AlertMessage and Priority.
            var row = Assert.Single(tbl_alerthistory_DBS_zeus.getEntireFactory(), r => r.sz_AssetDescriptor == "NIFTY");
            Assert.Equal(new[] { "Above100", "over 100", "High" }, new[] { row.sz_AlertName, row.sz_Message, row.sz_Priority });

            // A second true update right after the first raises nothing and adds no history row.
            Assert.Empty(CheckAlert("NIFTY", 106));
            Assert.Single(tbl_alerthistory_DBS_zeus.getEntireFactory(), r => r.sz_AssetDescriptor == "NIFTY");
        }

        [Fact]
        public void GridTypeActionRaisesGridLevelAlertWithItsSetting()
        {
            // TCS at 5 meets condition 3 (LTP < 10). IsGridType is true, so only the grid event
            // fires, with assignment 2's SettingName RedRow.
            Assert.Equal(new[] { "ProfileAlert: grid RedRow" }, CheckAlert("TCS", 5));
        }

        [Fact]
        public void AssetPartOfConditionReadsLastUpdateOfThatAsset()
        {
            // SILVER has no update yet, so GOLD at 50 raises nothing.
            Assert.Empty(CheckAlert("GOLD", 50));
            // SILVER at 40 makes 50 > 40 true, using GOLD's stored update.
            Assert.Contains("Spread: Window popUp|Price|Crossed", CheckAlert("SILVER", 40));
        }

        [Fact]
        public void InactiveAlertSwitchesAnAlertOffAndOn()
        {
            // Switching the alert off by name also silences SBIN at 150.
            clsAlert.InactiveAlert("Above100", false);
            Assert.Empty(CheckAlert("SBIN", 150));
            clsAlert.InactiveAlert("Above100", true);
            Assert.NotEmpty(CheckAlert("SBIN", 150));
        }

        [Fact]
        public void AddEntryAlertDictionaryEntersOrReplacesAnAlertInactive()
        {
            // The file is loaded, extended with a copy of Above100 under spec 9 (HDFC|ITC), and
            // saved, so AddEntryAlertDictionary reads the new alert from disk.
            var xml = XElement.Load(ZestFolder.AlertXmlPath);
            var added = new XElement(xml.Element("Alerts").Elements().First(a => (string)a.Attribute("Name") == "Above100"));
            added.SetAttributeValue("Name", "Added");
            added.SetAttributeValue("AlertSpecificationIds", "9");
            xml.Element("Alerts").Add(added);
            xml.Element("AlertSpecifications").Add(XElement.Parse("<AlertSpecification ID=\"9\" Asset=\"HDFC|ITC\" Profile=\"\" />"));
            xml.Save(ZestFolder.AlertXmlPath);

            clsAlert.AddEntryAlertDictionary("Added");
            // The copy keeps IsActive="true" in the XML, yet it enters the dictionaries inactive.
            Assert.False(clsAlert.DictAlerts["HDFC"]["Added"].Isactive);
            Assert.False(clsAlert.DictAlerts["ITC"]["Added"].Isactive);

            clsAlert.InactiveAlert("Added", true);
            // Adding it again replaces the switched-on entry with an inactive one.
            clsAlert.AddEntryAlertDictionary("Added");
            Assert.False(clsAlert.DictAlerts["HDFC"]["Added"].Isactive);
        }

        [Fact]
        public void LookUpsReturnWhatTheTerminalTablesHold()
        {
            // Asset number 11 on exchange 1 is the TCS row of the asset master.
            Assert.Equal("TCS", clsAlert.GetAssetName(11, 1));
            // P1 has rows for users 7 and 8, but only user 7's row, asset 11, comes back.
            Assert.Equal(11, Assert.Single(clsAlert.GetActualProfileDetails("P1")).n_AssetNo);
            // INFY on exchange 1 resolves to asset number 12.
            Assert.Equal(12, FilterClassUtility.GetAssetno("INFY", 1));
        }
    }
}
