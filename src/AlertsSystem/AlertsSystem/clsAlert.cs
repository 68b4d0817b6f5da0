using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using RENBEMEX.Zeus.ExtraClasses;
using System.Windows.Threading;
using RENBEMEX.Zeus.MarketFactory;
using RENBEMEX.Zeus.AssetFactory;
using System.Windows;
using System.Reflection;
using Flee.PublicTypes;

namespace AlertsSystem
{
    /// <summary>
    /// Signature for non-grid actions: strArray[0] is the action type; popup, desktop and balloon
    /// actions add title and message, while audio adds only the source file. objData is the
    /// market-data object that triggered the alert.
    /// </summary>
    public delegate void delFireAlert(string[] strArray, object objData, Alerts objalert);
    /// <summary>
    /// Signature for grid-type actions: objCustomisationKey receives the assignment's SettingName,
    /// and FireAction always passes 0 as the counter.
    /// </summary>
    public delegate void delGridLevelAlert(object ObjData, object objCustomisationKey, Alerts obj, int couter);

    /// <summary>
    /// Static-only holder of the alert state and logic; every member is static, so the lookups and
    /// the loaded XML are shared by all callers in the process.
    /// </summary>
    public class clsAlert
    {
        /// <summary>
        /// Loaded once during type initialization and read by every lookup below;
        /// AddEntryAlertDictionary later replaces it with a fresh load, so condition and action
        /// lookups made after that call see the reloaded content.
        /// </summary>
        static XElement marketAlerts = XElement.Load(clsFilePath.GetZestFolderPath("//XML//Alert.Xml"));
        public static Alerts SelectedAlert { get; set; }

        /// <summary>
        /// FireAction invokes this directly with no subscriber check, so a handler should be
        /// attached before any alert can fire.
        /// </summary>
        public static event delFireAlert FireAlertsEvent;
        public static event delGridLevelAlert GridLevelAlertEvent;
        /// <summary>
        /// The static constructor attaches an empty handler so that GridLevelAlertEvent always has
        /// at least one subscriber when FireAction invokes it directly.
        /// </summary>
        static clsAlert()
        {
            GridLevelAlertEvent += new delGridLevelAlert(clsAlert_GridLevelAlertEvent);
        }

        /// <summary>
        /// Intentionally does nothing; it exists only so the event delegate is never null.
        /// </summary>
        static void clsAlert_GridLevelAlertEvent(object ObjData, object objCustomisationKey, Alerts obj, int couter)
        {
          
        }
        public static string CurrentProfileName { get; set; }
        /// <summary>
        /// Keys are asset names taken from "{asset}" placeholders in condition expressions; each
        /// value starts as null and is replaced by the latest market-data object for that asset in
        /// CheckAlert.
        /// </summary>
        private static Dictionary<string, object> _dictAsset;
        /// <summary>
        /// Built on first read, so the first caller pays the cost of scanning every condition
        /// expression.
        /// </summary>
        public static Dictionary<string, object> DictAsset
        {
            get
            {
                if (_dictAsset == null)
                {
                    _dictAsset = new Dictionary<string, object>();
                    fillAssetDictionary(_dictAsset);

                }
                return _dictAsset;
            }
        }

        /// <summary>
        /// Collects every asset named in braces inside the condition expressions. An expression is
        /// a '~'-separated list of parts; for example "#LTP#{GOLD}~&gt;~#LTP#{SILVER}" splits into
        /// "#LTP#{GOLD}", "&gt;", "#LTP#{SILVER}", and the brace parts yield the assets GOLD and
        /// SILVER.
        /// </summary>
        private static void fillAssetDictionary(Dictionary<string, object> _dictAsset)
        {

            // Only the first Conditions element is used, and each of its descendants must carry an
            // Expression attribute, since .Value on a missing attribute throws.
            var conditions = marketAlerts.Descendants("Conditions").ElementAt(0);
            var conditionss = conditions.Descendants();
            // Keeps only conditions that mention at least one asset; conditions built solely from
            // the incoming object's own properties add nothing here.
            var ConditionTemplate = conditionss.Where(c => (c.Attribute("Expression").Value.ToString()).Contains('{'));
            for (int i = 0; i < ConditionTemplate.Count(); i++)
            {

                var template = ConditionTemplate.ElementAt(i);
                string expression = template.Attribute("Expression").Value.ToString();
                string[] fulpart = expression.Split('~');
                for (int j = 0; j < fulpart.Length; j++)
                {
                    if (fulpart[j].Contains('{'))
                    {
                        // Splitting "#LTP#{GOLD}" on both braces gives ["#LTP#", "GOLD", ""], so
                        // index 1 is the asset name.
                        string[] lastpart = fulpart[j].Split('{', '}');
                        if (lastpart.Length > 0)
                        {
                            var asset = lastpart[1].Trim();
                            // Several conditions may reference the same asset; the key is added
                            // once and its value stays null until data arrives.
                            if (!_dictAsset.ContainsKey(asset))
                            {
                                _dictAsset.Add(asset, null);
                            }
                        }

                    }
                }

            }
        }

        /// <summary>
        /// Outer key is an asset name, inner key an alert name; each asset gets its own Alerts
        /// instance, so throttling time and fired state are tracked per asset.
        /// </summary>
        private static Dictionary<string, Dictionary<string, Alerts>> _dictAlert;
        /// <summary>
        /// Filled on first read from the XML loaded at type initialization; later additions go
        /// through AddEntryAlertDictionary.
        /// </summary>
        public static Dictionary<string, Dictionary<string, Alerts>> DictAlerts
        {
            get
            {
                if (_dictAlert == null)
                {
                    _dictAlert = new Dictionary<string, Dictionary<string, Alerts>>();
                    FillAlertsMappedDict(_dictAlert);

                }
                return _dictAlert;
            }
        }

        /// <summary>
        /// Returns the profile rows belonging to the named profile for the logged-in user, whose id
        /// is read from the Login element's UserCode in ProjectSettings.xml on every call. When
        /// nothing matches, an empty collection is returned rather than null, so callers can loop
        /// over it without a check.
        /// </summary>
        public static ObservableCollection<tbl_clientprofiledetail_DBS_zeus> GetActualProfileDetails(string pstrProfileName)
        {

            ObservableCollection<tbl_clientprofiledetail_DBS_zeus> objActualProfileDetails = new ObservableCollection<tbl_clientprofiledetail_DBS_zeus>();

            XElement projectXml = XElement.Load(clsFilePath.GetZestFolderPath("//XML//ProjectSettings.xml"));
            // Convert.ToInt64 throws if UserCode is not numeric, and the exception reaches the
            // caller.
            long UserID = Convert.ToInt64(projectXml.Element("Login").Attribute("UserCode").Value);
            var actualObject = tbl_clientprofiledetail_DBS_zeus.getEntireFactory().Where(c => c.sz_Profile == pstrProfileName && c.UserId == UserID);

            if (actualObject.Count() != 0)
            {
                objActualProfileDetails = new ObservableCollection<tbl_clientprofiledetail_DBS_zeus>(actualObject);

            }
            return objActualProfileDetails;

        }

        /// <summary>
        /// Builds the asset-to-alerts map from every descendant of the first Alerts element. Each
        /// alert is joined to the specification whose ID equals its AlertSpecificationIds text, and
        /// the specification's Asset and Profile attributes pick one of three targeting modes:
        /// "ALL" expands to every asset in the listed profiles, a non-empty Asset is a
        /// '|'-separated asset list, and both empty means the assets named in the alert's condition
        /// expression. An exception inside one alert skips only that alert, and the outer catch
        /// keeps whatever was added before a failure.
        /// </summary>
        private static void FillAlertsMappedDict(Dictionary<string, Dictionary<string, Alerts>> dict)
        {

            try
            {
                var alerts = marketAlerts.Descendants("Alerts").ElementAt(0);
                var alertss = alerts.Descendants();

                var alertspecification = marketAlerts.Descendants("AlertSpecifications");

                for (int i = 0; i < alertss.Count(); i++)
                {
                    try
                    {
                        var specificationid = alertss.ElementAt(i);
                        string strspecificationId = specificationid.Attribute("AlertSpecificationIds").Value.ToString();
                        // The comparison uses the whole AlertSpecificationIds attribute, and only
                        // the first matching specification is used.
                        var specifications = alertspecification.Descendants().Where(c => c.Attribute("ID").Value.ToString() == strspecificationId);
                        if (specifications.Count() > 0)
                        {
                            var element = specifications.ElementAt(0);


                            //****code to map asset and corresponding alerts with associated detail into Dict Array

                            string strasset = element.Attribute("Asset").Value.ToString();

                            // An empty Profile leaves profile null; otherwise "P1|P2" becomes
                            // ["P1", "P2"].
                            string strprofile = element.Attribute("Profile").Value.ToString();
                            string[] profile = null;
                            if (strprofile != "")
                            {
                                profile = element.Attribute("Profile").Value.ToString().Split('|');
                            }

                            // "ALL" mode: each profile's rows are resolved to asset descriptors,
                            // and the alert is attached to each of those assets.
                            if (strasset == "ALL")
                            {
                                for (int u = 0; u < profile.Length; u++)
                                {
                                    ObservableCollection<tbl_clientprofiledetail_DBS_zeus> obj = GetActualProfileDetails(profile[u]);
                                    for (int j = 0; j < obj.Count; j++)
                                    {
                                        string assetName = GetAssetName(obj[j].n_AssetNo, obj[j].Exchange);
                                        Dictionary<string, Alerts> dictAlert = null;
                                        // TryGetValue leaves dictAlert null when the asset has no
                                        // entry yet, which selects the create branch below.
                                        dict.TryGetValue(assetName, out dictAlert);


                                        if (dictAlert != null)
                                        {
                                            // All attributes read below are required, since .Value
                                            // on a missing attribute throws and the per-alert
                                            // catch then drops this alert.
                                            Alerts objAlert = new Alerts();
                                            objAlert.Name = specificationid.Attribute("Name").Value.ToString();
                                            objAlert.ConditionId = specificationid.Attribute("ConditionId").Value.ToString();
                                            objAlert.AlertSpecificationId = specificationid.Attribute("AlertSpecificationIds").Value.ToString().Split('|').ToList();
                                            objAlert.ReoccurenceFrequencyTime = Convert.ToDouble(specificationid.Attribute("ReOccurenceFrequencyTime").Value);
                                            objAlert.NotificationTime = Convert.ToInt32(specificationid.Attribute("NotificationTime").Value);
                                            objAlert.Priority = specificationid.Attribute("Priority").Value.ToString();
                                            objAlert.Message = specificationid.Attribute("AlertMessage").Value.ToString();
                                            objAlert.alertAssignmentId = specificationid.Attribute("AlertAssignmentId").Value.ToString();
                                            objAlert.IsGridBased = Convert.ToBoolean(specificationid.Attribute("IsGridType").Value);
                                            objAlert.Isactive = Convert.ToBoolean(specificationid.Attribute("IsActive").Value);
                                            objAlert.IsFired = false;
                                            objAlert.Profile = profile.ToList();
                                            // When two alert definitions share a name for one
                                            // asset, the first one loaded is kept and later ones
                                            // are ignored.
                                            if (!dictAlert.ContainsKey(objAlert.Name))
                                            {
                                                dictAlert.Add(objAlert.Name, objAlert);
                                            }

                                        }
                                        else
                                        {
                                            // First alert for this asset: a new inner dictionary
                                            // is created and registered under the asset name.
                                            dictAlert = new Dictionary<string, Alerts>();

                                            Alerts objAlert = new Alerts();
                                            objAlert.Name = specificationid.Attribute("Name").Value.ToString();
                                            objAlert.ConditionId = specificationid.Attribute("ConditionId").Value.ToString();
                                            objAlert.AlertSpecificationId = specificationid.Attribute("AlertSpecificationIds").Value.ToString().Split('|').ToList();
                                            objAlert.ReoccurenceFrequencyTime = Convert.ToDouble(specificationid.Attribute("ReOccurenceFrequencyTime").Value);
                                            objAlert.NotificationTime = Convert.ToInt32(specificationid.Attribute("NotificationTime").Value);
                                            objAlert.Priority = specificationid.Attribute("Priority").Value.ToString();
                                            objAlert.Message = specificationid.Attribute("AlertMessage").Value.ToString();
                                            objAlert.alertAssignmentId = specificationid.Attribute("AlertAssignmentId").Value.ToString();
                                            objAlert.IsGridBased = Convert.ToBoolean(specificationid.Attribute("IsGridType").Value);
                                            objAlert.Isactive = Convert.ToBoolean(specificationid.Attribute("IsActive").Value);
                                            objAlert.IsFired = false;
                                            objAlert.Profile = profile.ToList();
                                            dictAlert.Add(objAlert.Name, objAlert);

                                            dict.Add(assetName, dictAlert);

                                        }

                                    }
                                }
                            }
                            else if (strasset != "")
                            {

                                var Asset = element.Attribute("Asset").Value.ToString().Split('|');

                                for (int a = 0; a < Asset.Length; a++)
                                {
                                    var assetName = Asset[a];
                                    Dictionary<string, Alerts> dict1 = null;
                                    dict.TryGetValue(assetName, out dict1);


                                    if (dict1 != null)
                                    {
                                        Alerts objAlert = new Alerts();
                                        objAlert.Name = specificationid.Attribute("Name").Value.ToString();
                                        objAlert.ConditionId = specificationid.Attribute("ConditionId").Value.ToString();
                                        objAlert.AlertSpecificationId = specificationid.Attribute("AlertSpecificationIds").Value.ToString().Split('|').ToList();
                                        objAlert.ReoccurenceFrequencyTime = Convert.ToDouble(specificationid.Attribute("ReOccurenceFrequencyTime").Value);
                                        objAlert.NotificationTime = Convert.ToInt32(specificationid.Attribute("NotificationTime").Value);
                                        objAlert.Priority = specificationid.Attribute("Priority").Value.ToString();
                                        objAlert.Message = specificationid.Attribute("AlertMessage").Value.ToString();
                                        objAlert.alertAssignmentId = specificationid.Attribute("AlertAssignmentId").Value.ToString();
                                        objAlert.IsGridBased = Convert.ToBoolean(specificationid.Attribute("IsGridType").Value);
                                        objAlert.Isactive = Convert.ToBoolean(specificationid.Attribute("IsActive").Value);
                                        objAlert.IsFired = false;
                                        // Profile is copied only when the specification named one,
                                        // so here it may keep the default set by Alerts.
                                        if (profile != null)
                                        {
                                            objAlert.Profile = profile.ToList();
                                        }
                                        // As in the "ALL" branch, the first alert with a given
                                        // name stays for each asset.
                                        if (!dict1.ContainsKey(objAlert.Name))
                                        {
                                            dict1.Add(objAlert.Name, objAlert);
                                        }

                                    }
                                    else
                                    {
                                        dict1 = new Dictionary<string, Alerts>();

                                        Alerts objAlert = new Alerts();
                                        objAlert.Name = specificationid.Attribute("Name").Value.ToString();
                                        objAlert.ConditionId = specificationid.Attribute("ConditionId").Value.ToString();
                                        objAlert.AlertSpecificationId = specificationid.Attribute("AlertSpecificationIds").Value.ToString().Split('|').ToList();

                                        objAlert.ReoccurenceFrequencyTime = Convert.ToDouble(specificationid.Attribute("ReOccurenceFrequencyTime").Value);
                                        objAlert.NotificationTime = Convert.ToInt32(specificationid.Attribute("NotificationTime").Value);
                                        objAlert.Priority = specificationid.Attribute("Priority").Value.ToString();
                                        objAlert.Message = specificationid.Attribute("AlertMessage").Value.ToString();
                                        objAlert.alertAssignmentId = specificationid.Attribute("AlertAssignmentId").Value.ToString();
                                        objAlert.IsGridBased = Convert.ToBoolean(specificationid.Attribute("IsGridType").Value);
                                        objAlert.Isactive = Convert.ToBoolean(specificationid.Attribute("IsActive").Value);
                                        objAlert.IsFired = false;
                                        if (profile != null)
                                        {
                                            objAlert.Profile = profile.ToList();
                                        }
                                        dict1.Add(objAlert.Name, objAlert);

                                        dict.Add(assetName, dict1);

                                    }
                                }
                            }

                            else if (strasset == "" && strprofile == "")
                            {

                                var Conditions = marketAlerts.Descendants("Conditions").ElementAt(0);
                                var Conditionss = Conditions.Descendants();
                                string conditionName = specificationid.Attribute("ConditionId").Value.ToString();
                                // The condition is matched by its ID attribute against the alert's
                                // ConditionId; if none matches, assets stays empty and the alert
                                // is mapped nowhere.
                                var ConditionTemplate = Conditionss.Where(c => (c.Attribute("ID").Value.ToString()) == conditionName);
                                List<string> assets = new List<string>();
                                if (ConditionTemplate.Count() > 0)
                                {
                                    string expression = ConditionTemplate.ElementAt(0).Attribute("Expression").Value.ToString();
                                    if (expression.Contains('{'))
                                    {
                                        string[] fulpart = expression.Split('~');
                                        for (int j = 0; j < fulpart.Length; j++)
                                        {
                                            string[] lastpart = fulpart[j].Split('{', '}');
                                            // A part without braces, such as ">" or "100", splits
                                            // into a single element and is skipped.
                                            if (lastpart.Length > 1)
                                            {
                                                var asset = lastpart[1].Trim();
                                                assets.Add(asset);
                                            }
                                        }
                                    }
                                    for (int u = 0; u < assets.Count; u++)
                                    {
                                        // These alerts get no Profile value, unlike the two modes
                                        // above.
                                        if (dict.ContainsKey(assets[u].ToString().Trim()))
                                        {
                                            var dict1 = dict[assets[u].ToString().Trim()];
                                            Alerts objAlert = new Alerts();
                                            objAlert.Name = specificationid.Attribute("Name").Value.ToString();
                                            objAlert.ConditionId = specificationid.Attribute("ConditionId").Value.ToString();
                                            objAlert.AlertSpecificationId = specificationid.Attribute("AlertSpecificationIds").Value.ToString().Split('|').ToList();
                                            objAlert.ReoccurenceFrequencyTime = Convert.ToDouble(specificationid.Attribute("ReOccurenceFrequencyTime").Value);
                                            objAlert.NotificationTime = Convert.ToInt32(specificationid.Attribute("NotificationTime").Value);
                                            objAlert.Priority = specificationid.Attribute("Priority").Value.ToString();
                                            objAlert.Message = specificationid.Attribute("AlertMessage").Value.ToString();
                                            objAlert.alertAssignmentId = specificationid.Attribute("AlertAssignmentId").Value.ToString();
                                            objAlert.IsGridBased = Convert.ToBoolean(specificationid.Attribute("IsGridType").Value);
                                            objAlert.Isactive = Convert.ToBoolean(specificationid.Attribute("IsActive").Value);
                                            objAlert.IsFired = false;
                                            if (!dict1.ContainsKey(objAlert.Name))
                                            {
                                                dict1.Add(objAlert.Name, objAlert);
                                            }
                                        }
                                        else
                                        {
                                            var dict1 = new Dictionary<string, Alerts>();

                                            Alerts objAlert = new Alerts();
                                            objAlert.Name = specificationid.Attribute("Name").Value.ToString();
                                            objAlert.ConditionId = specificationid.Attribute("ConditionId").Value.ToString();
                                            objAlert.AlertSpecificationId = specificationid.Attribute("AlertSpecificationIds").Value.ToString().Split('|').ToList();
                                            objAlert.ReoccurenceFrequencyTime = Convert.ToDouble(specificationid.Attribute("ReOccurenceFrequencyTime").Value);
                                            objAlert.NotificationTime = Convert.ToInt32(specificationid.Attribute("NotificationTime").Value);
                                            objAlert.Priority = specificationid.Attribute("Priority").Value.ToString();
                                            objAlert.Message = specificationid.Attribute("AlertMessage").Value.ToString();
                                            objAlert.alertAssignmentId = specificationid.Attribute("AlertAssignmentId").Value.ToString();
                                            objAlert.IsGridBased = Convert.ToBoolean(specificationid.Attribute("IsGridType").Value);
                                            objAlert.Isactive = Convert.ToBoolean(specificationid.Attribute("IsActive").Value);
                                            objAlert.IsFired = false;
                                            dict1.Add(objAlert.Name, objAlert);

                                            dict.Add(assets[u].ToString(), dict1);
                                        }
                                    }
                                }


                            }



                        }

                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resolves an asset number and exchange to the descriptor text used as the key in
        /// DictAlerts and DictAsset. It filters the asset master on both values and takes the
        /// descriptor of the first row, so it expects at least one matching row.
        /// </summary>
        public static string GetAssetName(int pintAssetNo, int pintExchangeNo)
        {
            vw_assetmaster_DBS_zeus assetObject = new vw_assetmaster_DBS_zeus();
            assetObject.AddParam<int>(vw_assetmaster_DBS_zeus.enumColumns.AssetNo, clsEnum.enumExpression.Equal, pintAssetNo);
            assetObject.AddParam<int>(vw_assetmaster_DBS_zeus.enumColumns.Exchange, clsEnum.enumExpression.Equal, pintExchangeNo);

            return assetObject.getFilteredFactory()[0].AssetDescriptor;


        }


        /// <summary>
        /// Decides whether an alert fires for the given data object. The alert's condition
        /// expression is rebuilt as text: "{asset}" parts are replaced by property values from that
        /// asset's latest object in DictAsset, "#path#" parts by property values from objdata, and
        /// all other parts are copied as they are. The text is then compiled as a Flee boolean
        /// expression and evaluated. A true result stamps the alert's time and fired flag, which
        /// starts a new throttle window.
        /// </summary>
        private static bool CheckCondition(Alerts objAlert, object objdata)
        {
            // Throttle: after a fire at time t with ReoccurenceFrequencyTime 5, the condition is
            // not evaluated again until t plus 5 minutes has passed.
            if (objAlert.Reoccuracetime.AddMinutes(objAlert.ReoccurenceFrequencyTime) < DateTime.Now)
            {
                var conditions = marketAlerts.Descendants("Conditions").ElementAt(0);
                var conditionss = conditions.Descendants();
                // An unknown ConditionId makes ElementAt throw, and this method does not catch it,
                // so the exception reaches CheckAlert's caller.
                var ConditionTemplate = conditionss.Where(c => (c.Attribute("ID").Value.ToString()) == objAlert.ConditionId).ElementAt(0);
                string expression = ConditionTemplate.Attribute("Expression").Value.ToString();
                string[] fulpart = expression.Split('~');
                // Parts are appended with a trailing space so that tokens stay apart in the text
                // Flee compiles.
                string expressioncondition = "";

                for (int j = 0; j < fulpart.Length; j++)
                {

                    string[] lastpart = fulpart[j].Split('{', '}');
                    if (lastpart.Length > 1)
                    {
                        var asset = lastpart[1].Trim();
                        object objasset = null;
                        // The lookup uses the trimmed placeholder name, the same form
                        // fillAssetDictionary stored.
                        DictAsset.TryGetValue(asset, out objasset);
                        if (objasset != null)
                        {


                            // "#LTP#" becomes "LTP" once each '#' is replaced by a space and the
                            // result trimmed; a dotted path such as "A.B" is then walked one
                            // property at a time, starting from the asset's object.
                            string propertyPath = lastpart[0].Replace('#', ' ').Trim();
                            string[] properties = propertyPath.Split('.');

                            object value = objasset;



                            for (int i = 0; i < properties.Length; i++)
                            {
                                // For a segment such as "Items[2]", the property named before '['
                                // is read and its "Item" indexer is called with index 0; the text
                                // between the brackets is not parsed.
                                if (properties[i].Contains("["))
                                {
                                    string propertyName = properties[i].Remove(properties[i].IndexOf("["));
                                    var collection = value.GetType().GetProperty(propertyName).GetValue(value, null);
                                    object[] itemIndex = { 0 };
                                    value = collection.GetType().GetProperty("Item").GetValue(collection, itemIndex);
                                }
                                else
                                {

                                    value = GetPropertyValue(properties[i], value);
                                }
                            }




                            // Strings are wrapped in double quotes so Flee reads them as string
                            // literals; any other value is inserted through ToString.
                            if (value.GetType() == typeof(string))
                            {
                                expressioncondition = expressioncondition + '"' + value.ToString() + '"' + " ";
                            }
                            else
                            {
                                expressioncondition = expressioncondition + value.ToString() + " ";
                            }


                        }
                        else
                        {
                            // A referenced asset that has not yet received data, or is not present
                            // in DictAsset, makes the whole condition false, so a cross-asset
                            // condition waits until every asset it names has reported.
                            return false;
                        }
                    }

                    else if (fulpart[j].Trim().StartsWith("#") && fulpart[j].Trim().EndsWith("#"))
                    {
                        string propertyPath = fulpart[j].Replace('#', ' ').Trim();
                        string[] properties = propertyPath.Split('.');

                        object value = objdata;


                        for (int i = 0; i < properties.Length; i++)
                        {
                            if (properties[i].Contains("["))
                            {
                                string propertyName = properties[i].Remove(properties[i].IndexOf("["));
                                var collection = value.GetType().GetProperty(propertyName).GetValue(value, null);
                                object[] itemIndex = { 0 };
                                value = collection.GetType().GetProperty("Item").GetValue(collection, itemIndex);
                            }
                            else
                            {

                                value = GetPropertyValue(properties[i], value);
                            }
                        }

                        if (value.GetType() == typeof(string))
                        {
                            expressioncondition = expressioncondition + '"' + value.ToString() + '"' + " ";
                        }
                        else
                        {
                            expressioncondition = expressioncondition + value.ToString() + " ";
                        }

                    }
                    else
                    {
                        // Operators and constants go through unchanged; for example,
                        // "#LTP#{GOLD}~>~100" with GOLD's LTP at 105.5 becomes "105.5 > 100 ",
                        // which evaluates to true.
                        expressioncondition = expressioncondition + fulpart[j].Trim() + " ";
                    }

                }


                ExpressionContext context = new ExpressionContext();
                // Compilation happens outside the try below, so malformed expression text throws
                // to the caller, while only evaluation errors are turned into false.
                IGenericExpression<bool> e = context.CompileGeneric<bool>(expressioncondition);

                try
                {
                    bool boolresult = e.Evaluate();
                    if (boolresult)
                    {
                        // Setting Reoccuracetime only on success means a false result leaves the
                        // throttle window unchanged, so the condition is checked again on the next
                        // tick.
                        objAlert.Reoccuracetime = DateTime.Now;
                        objAlert.IsFired = true;

                    }
                    return boolresult;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads a public instance property by name through reflection. If the type has no such
        /// property, GetProperty returns null and the GetValue call throws.
        /// </summary>
        private static object GetPropertyValue(string name, object obj)
        {
            return obj.GetType().GetProperty(name).GetValue(obj, null);
        }

        /// <summary>
        /// Runs the configured actions for a fired alert. The asset descriptor is read from the
        /// data object's vw_assetmaster_DBS_zeus property, and a history row is saved synchronously
        /// through the main thread's dispatcher. The alert's assignment is then looked up, and each
        /// ActionID listed on each assignment item is dispatched by its action Type. The outer
        /// catch ends all remaining dispatching on the first unexpected error.
        /// </summary>
        private static void FireAction(Alerts objalert, object objmarketData)
        {
            try
            {

                var assetMaster = objmarketData.GetType().GetProperty("vw_assetmaster_DBS_zeus").GetValue(objmarketData, null);

                string AssetNameString = assetMaster.GetType().GetProperty("AssetDescriptor").GetValue(assetMaster, null).ToString();

                var alertSpecifications = marketAlerts.Descendants("AlertSpecifications").ElementAt(0);
                var alertSpecificationss = alertSpecifications.Descendants();

                // The history row is created before any action runs, so it is written even when
                // every action later fails.
                tbl_alerthistory_DBS_zeus obj = new tbl_alerthistory_DBS_zeus(DateTime.Now, objalert.Name, AssetNameString, objalert.Message, objalert.Priority, 0, 0);
                // Invoke blocks the calling thread until the save has finished on the main
                // thread's dispatcher.
                Dispatcher.FromThread(clsGlobalVariable.MainThread).Invoke(new delAddOc(
                 delegate()
                 {
                     obj.Save();
                 }), null);

                // Every id in AlertSpecificationId triggers one full pass over the assignment's
                // actions, so an alert with two ids dispatches its actions twice.
                for (int i = 0; i < objalert.AlertSpecificationId.Count; i++)
                {
                    var AlertSpecificationId = objalert.AlertSpecificationId[i];




                    // The specification element must exist for each id; if it does not, ElementAt
                    // throws and the outer catch stops all remaining actions.
                    var alertspecificationElement = alertSpecificationss.Where(c => c.Attribute("ID").Value.ToString() == AlertSpecificationId).ElementAt(0);

                    string strAlertassigmentId = objalert.alertAssignmentId;

                    var alertAssignment = marketAlerts.Descendants("AlertAssignments").ElementAt(0);
                    var alertAssignments = alertAssignment.Descendants("AlertAssignment");
                    // The assignment is the same for every specification id, since it comes from
                    // the alert's single alertAssignmentId.
                    var alertAssignmentElement = alertAssignments.Where(c => c.Attribute("ID").Value.ToString() == strAlertassigmentId).ElementAt(0);

                    var assignmentItems = alertAssignmentElement.Descendants();
                    for (int j = 0; j < assignmentItems.Count(); j++)
                    {
                        // ActionID may list several actions separated by '|', for example "3|7",
                        // and each one is resolved and dispatched in turn.
                        string[] strActionId = assignmentItems.ElementAt(j).Attribute("ActionID").Value.ToString().Split('|');
                        for (int k = 0; k < strActionId.Length; k++)
                        {
                            // A failure while dispatching one action, such as a missing Title
                            // attribute or an exception in an event handler, skips only that
                            // action.
                            try
                            {
                                var alertAction = marketAlerts.Descendants("Actions").ElementAt(0);
                                var alertActions = alertAction.Descendants();
                                var alertActionElement = alertActions.Where(c => c.Attribute("Id").Value.ToString() == strActionId[k]).ElementAt(0);
                                string type = alertActionElement.Attribute("Type").Value.ToString();
                                if (assignmentItems.ElementAt(j).Attribute("Message") != null && assignmentItems.ElementAt(j).Attribute("Message").Value != null)
                                    obj.sz_AssetDescriptor = assignmentItems.ElementAt(j).Attribute("Message").Value.ToString();
                                // Type values with no matching case are ignored.
                                switch (type)
                                {

                                    // Popup, desktop and balloon actions all pass {type, title,
                                    // message}, and subscribers tell them apart by strArray[0].
                                    case "Window popUp":


                                        {
                                            string message = assignmentItems.ElementAt(j).Attribute("Message").Value.ToString();
                                            string title = assignmentItems.ElementAt(j).Attribute("Title").Value.ToString();
                                            string[] funargs = { type, title, message };
                                            FireAlertsEvent(funargs, objmarketData, objalert);
                                            break;
                                        }
                                    case "Desktop Message":
                                        {
                                            string message = assignmentItems.ElementAt(j).Attribute("Message").Value.ToString();
                                            string title = assignmentItems.ElementAt(j).Attribute("Title").Value.ToString();
                                            string[] funargs = { type, title, message };

                                            FireAlertsEvent(funargs, objmarketData, objalert);
                                            break;
                                        }
                                    case "Ballon Message":
                                        {
                                            string message = assignmentItems.ElementAt(j).Attribute("Message").Value.ToString();
                                            string title = assignmentItems.ElementAt(j).Attribute("Title").Value.ToString();
                                            string[] funargs = { type, title, message };
                                            FireAlertsEvent(funargs, objmarketData, objalert);
                                            break;
                                        }
                                    // Audio passes {type, SourceFileURL} and has no title or
                                    // message.
                                    case "Audio":
                                        {
                                            string source = assignmentItems.ElementAt(j).Attribute("SourceFileURL").Value.ToString();
                                            string[] funargs = { type, source };
                                            FireAlertsEvent(funargs, objmarketData, objalert);
                                     
                                            break;
                                        }
                                    // Grid actions raise GridLevelAlertEvent instead, passing the
                                    // assignment's SettingName as the customisation key.
                                    case "GridType":
                                        {
                                            string SettingName = assignmentItems.ElementAt(j).Attribute("SettingName").Value.ToString();
                                            
                                          
                                            GridLevelAlertEvent(objmarketData, SettingName, objalert, 0);
                                           
                                            
                                    


                                            break;
                                        }
                                }
                            }
                            catch
                            {

                            }
                        }


                    }
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// objmarketData[0] is the data object, [1] is the name of one of its properties, and [2]
        /// is a property of that property's value; for example {tick, "vw_assetmaster_DBS_zeus",
        /// "AssetDescriptor"} yields tick.vw_assetmaster_DBS_zeus.AssetDescriptor as the asset
        /// name. The object is recorded first so that its own condition and other assets'
        /// conditions see current values, and then each active alert of that asset is checked and
        /// fired.
        /// </summary>
        public static void CheckAlert(object[] objmarketData)
        {
            string assetName = objmarketData[0].GetType().GetProperty(objmarketData[1].ToString()).GetValue(objmarketData[0], null).GetType().GetProperty(objmarketData[2].ToString()).GetValue(objmarketData[0].GetType().GetProperty(objmarketData[1].ToString()).GetValue(objmarketData[0], null), null).ToString();

            // Only assets named in some condition placeholder are tracked; data for other assets
            // is not stored.
            if (DictAsset.ContainsKey(assetName.Trim()))
            {
                DictAsset[assetName] = objmarketData[0];

            }

            Dictionary<string, Alerts> Alert = null;
            // An asset with no configured alerts leaves Alert null, and the method does nothing
            // more.
            DictAlerts.TryGetValue(assetName, out Alert);

            if (Alert != null)
            {

                for (int j = 0; j < Alert.Count; j++)
                {

                    // Values are visited in the dictionary's enumeration order.
                    var alert = Alert.Values.ElementAt(j);
                    if (alert.Isactive)
                    {
                        // CheckCondition may update the alert's time and fired flag, and because
                        // each asset holds its own Alerts instance, this does not affect the same
                        // alert on other assets.
                        bool returnvalue = CheckCondition(alert, objmarketData[0]);

                        if (returnvalue)
                        {

                            FireAction(alert, objmarketData[0]);
                        }
                    }


                }
            }
        }


        /// <summary>
        /// Enables or disables the alert with this name on every asset that has it. Reading
        /// DictAlerts here builds the map first if it has not been built yet.
        /// </summary>
        public static void InactiveAlert(string strAlertName, bool IsActive)
        {
            for (int i = 0; i < DictAlerts.Values.Count; i++)
            {
                var AlertsAssetWise = DictAlerts.Values.ElementAt(i);
                // Alert names are unique keys within each asset's dictionary, so at most one match
                // exists per asset.
                var objAlert = AlertsAssetWise.Values.Where(c => c.Name == strAlertName);
                if (objAlert.Count() > 0)
                {
                    var alert = objAlert.ElementAt(0);
                    if (IsActive)
                    {
                        alert.Isactive = true;
                    }
                    else
                    {
                        alert.Isactive = false;
                    }
                }

            }
        }


        /// <summary>
        /// Reloads the XML and registers one alert, found by its trimmed Name, in DictAlerts using
        /// the same three targeting modes as the initial load. Unlike the initial load, an entry
        /// with the same name replaces the existing one, and each new entry starts with Isactive
        /// false until InactiveAlert enables it. If no alert has that name, ElementAt throws to the
        /// caller.
        /// </summary>
        public static void AddEntryAlertDictionary(string strAlertName)
        {
            // The shared document is replaced, so CheckCondition and FireAction read the reloaded
            // conditions and actions afterwards.
            marketAlerts = XElement.Load(clsFilePath.GetZestFolderPath("//XML//Alert.Xml"));
            var alerts = marketAlerts.Descendants("Alerts").ElementAt(0);
            var alertss = alerts.Descendants().Where(c => c.Attribute("Name").Value.ToString().Trim() == strAlertName.Trim()).ElementAt(0);
            var alertspecification = marketAlerts.Descendants("AlertSpecifications");

            string strspecificationId = alertss.Attribute("AlertSpecificationIds").Value.ToString();
            var specifications = alertspecification.Descendants().Where(c => c.Attribute("ID").Value.ToString() == strspecificationId);
            if (specifications.Count() > 0)
            {
                var element = specifications.ElementAt(0);


                //****code to map asset and corresponding alerts with associated detail into Dict Array

                string strasset = element.Attribute("Asset").Value.ToString();

                string strprofile = element.Attribute("Profile").Value.ToString();


                if (strasset == "ALL")
                {

                    // An empty Profile splits into a single empty name, so this loop runs once for
                    // a profile named "".
                    string[] profile = element.Attribute("Profile").Value.ToString().Split('|');
                    for (int u = 0; u < profile.Length; u++)
                    {
                        ObservableCollection<tbl_clientprofiledetail_DBS_zeus> obj = GetActualProfileDetails(profile[u]);
                        for (int j = 0; j < obj.Count; j++)
                        {
                            string assetName = GetAssetName(obj[j].n_AssetNo, obj[j].Exchange);
                            Dictionary<string, Alerts> dictAlert = null;
                            // If DictAlerts has not been built yet, this read fills it from the
                            // reloaded document, and the entry built here then replaces the one
                            // loaded for this asset.
                            DictAlerts.TryGetValue(assetName, out dictAlert);
                            if (dictAlert != null)
                            {
                                Alerts objAlert = new Alerts();
                                objAlert.Name = alertss.Attribute("Name").Value.ToString();
                                objAlert.ConditionId = alertss.Attribute("ConditionId").Value.ToString();
                                objAlert.AlertSpecificationId = alertss.Attribute("AlertSpecificationIds").Value.ToString().Split('|').ToList();
                                objAlert.ReoccurenceFrequencyTime = Convert.ToDouble(alertss.Attribute("ReOccurenceFrequencyTime").Value);
                                objAlert.Priority = alertss.Attribute("Priority").Value.ToString();
                                objAlert.Message = alertss.Attribute("AlertMessage").Value.ToString();
                                objAlert.alertAssignmentId = alertss.Attribute("AlertAssignmentId").Value.ToString();
                                objAlert.IsGridBased = Convert.ToBoolean(alertss.Attribute("IsGridType").Value);
                                // New or reloaded alerts start disabled, and replacing an entry
                                // also resets its throttle time and fired state.
                                objAlert.Isactive = false;
                                objAlert.IsFired = false;


                                if (!dictAlert.ContainsKey(objAlert.Name))
                                {
                                    dictAlert.Add(objAlert.Name, objAlert);
                                }
                                else
                                {
                                    // Removing and then adding swaps in the freshly built
                                    // definition under the same name.
                                    dictAlert.Remove(objAlert.Name);
                                    dictAlert.Add(objAlert.Name, objAlert);
                                }

                            }
                            else
                            {
                                dictAlert = new Dictionary<string, Alerts>();

                                Alerts objAlert = new Alerts();
                                objAlert.Name = alertss.Attribute("Name").Value.ToString();
                                objAlert.ConditionId = alertss.Attribute("ConditionId").Value.ToString();
                                objAlert.AlertSpecificationId = alertss.Attribute("AlertSpecificationIds").Value.ToString().Split('|').ToList();
                                objAlert.ReoccurenceFrequencyTime = Convert.ToDouble(alertss.Attribute("ReOccurenceFrequencyTime").Value);
                                objAlert.Priority = alertss.Attribute("Priority").Value.ToString();
                                objAlert.Message = alertss.Attribute("AlertMessage").Value.ToString();
                                objAlert.alertAssignmentId = alertss.Attribute("AlertAssignmentId").Value.ToString();
                                objAlert.IsGridBased = Convert.ToBoolean(alertss.Attribute("IsGridType").Value);
                                objAlert.Isactive = false;
                                objAlert.IsFired = false;
                                dictAlert.Add(objAlert.Name, objAlert);

                                DictAlerts.Add(assetName, dictAlert);

                            }

                        }
                    }
                }
                else if (strasset != "")
                {
                    // Explicit asset list, split on '|' as in the initial load.
                    var Asset = element.Attribute("Asset").Value.ToString().Split('|');
                    for (int a = 0; a < Asset.Length; a++)
                    {
                        var assetName = Asset[a];
                        Dictionary<string, Alerts> dict1 = null;
                        DictAlerts.TryGetValue(assetName, out dict1);


                        if (dict1 != null)
                        {
                            Alerts objAlert = new Alerts();
                            objAlert.Name = alertss.Attribute("Name").Value.ToString();
                            objAlert.ConditionId = alertss.Attribute("ConditionId").Value.ToString();
                            objAlert.AlertSpecificationId = alertss.Attribute("AlertSpecificationIds").Value.ToString().Split('|').ToList();
                            objAlert.ReoccurenceFrequencyTime = Convert.ToDouble(alertss.Attribute("ReOccurenceFrequencyTime").Value);
                            objAlert.Priority = alertss.Attribute("Priority").Value.ToString();
                            objAlert.Message = alertss.Attribute("AlertMessage").Value.ToString();
                            objAlert.alertAssignmentId = alertss.Attribute("AlertAssignmentId").Value.ToString();
                            objAlert.IsGridBased = Convert.ToBoolean(alertss.Attribute("IsGridType").Value);
                            objAlert.Isactive = false;
                            objAlert.IsFired = false;
                            if (!dict1.ContainsKey(objAlert.Name))
                            {
                                dict1.Add(objAlert.Name, objAlert);

                            }
                            else
                            {
                                dict1.Remove(objAlert.Name);
                                dict1.Add(objAlert.Name, objAlert);
                            }

                        }
                        else
                        {
                            dict1 = new Dictionary<string, Alerts>();

                            Alerts objAlert = new Alerts();
                            objAlert.Name = alertss.Attribute("Name").Value.ToString();
                            objAlert.ConditionId = alertss.Attribute("ConditionId").Value.ToString();
                            objAlert.AlertSpecificationId = alertss.Attribute("AlertSpecificationIds").Value.ToString().Split('|').ToList();


                            objAlert.ReoccurenceFrequencyTime = Convert.ToDouble(alertss.Attribute("ReOccurenceFrequencyTime").Value);
                            objAlert.Priority = alertss.Attribute("Priority").Value.ToString();
                            objAlert.Message = alertss.Attribute("AlertMessage").Value.ToString();
                            objAlert.alertAssignmentId = alertss.Attribute("AlertAssignmentId").Value.ToString();
                            objAlert.IsGridBased = Convert.ToBoolean(alertss.Attribute("IsGridType").Value);
                            objAlert.Isactive = false;
                            objAlert.IsFired = false;
                            dict1.Add(objAlert.Name, objAlert);

                            DictAlerts.Add(assetName, dict1);

                        }
                    }
                }

                else if (strasset == "" && strprofile == "")
                {
                    var Conditions = marketAlerts.Descendants("Conditions").ElementAt(0);
                    var Conditionss = Conditions.Descendants();
                    string conditionName = alertss.Attribute("ConditionId").Value.ToString();
                    var ConditionTemplate = Conditionss.Where(c => (c.Attribute("ID").Value.ToString()) == conditionName);
                    List<string> assets = new List<string>();
                    if (ConditionTemplate.Count() > 0)
                    {
                        string expression = ConditionTemplate.ElementAt(0).Attribute("Expression").Value.ToString();
                        if (expression.Contains('{'))
                        {
                            string[] fulpart = expression.Split('~');
                            for (int j = 0; j < fulpart.Length; j++)
                            {
                                string[] lastpart = fulpart[j].Split('{', '}');
                                if (lastpart.Length > 1)
                                {
                                    var asset = lastpart[1].Trim();
                                    assets.Add(asset);
                                }
                            }
                        }
                        for (int u = 0; u < assets.Count; u++)
                        {
                            Dictionary<string, Alerts> dict1 = null;
                            // The asset name is trimmed both for this lookup and for the key added
                            // below, matching how DictAsset keys are stored.
                            DictAlerts.TryGetValue(assets[u].ToString().Trim(), out dict1);
                            if (dict1 != null)
                            {
                                Alerts objAlert = new Alerts();
                                objAlert.Name = alertss.Attribute("Name").Value.ToString();
                                objAlert.ConditionId = alertss.Attribute("ConditionId").Value.ToString();
                                objAlert.AlertSpecificationId = alertss.Attribute("AlertSpecificationIds").Value.ToString().Split('|').ToList();
                                objAlert.alertAssignmentId = alertss.Attribute("AlertAssignmentId").Value.ToString();
                                objAlert.ReoccurenceFrequencyTime = Convert.ToDouble(alertss.Attribute("ReOccurenceFrequencyTime").Value);
                                objAlert.Priority = alertss.Attribute("Priority").Value.ToString();
                                objAlert.Message = alertss.Attribute("AlertMessage").Value.ToString();
                                objAlert.IsGridBased = Convert.ToBoolean(alertss.Attribute("IsGridType").Value);
                                objAlert.Isactive = false;
                                objAlert.IsFired = false;
                                if (!dict1.ContainsKey(objAlert.Name))
                                {
                                    dict1.Add(objAlert.Name, objAlert);
                                }
                                else
                                {
                                    // An existing same-name alert for this asset is replaced, not
                                    // kept.
                                    dict1.Remove(objAlert.Name);
                                    dict1.Add(objAlert.Name, objAlert);
                                }
                            }
                            else
                            {
                                dict1 = new Dictionary<string, Alerts>();

                                Alerts objAlert = new Alerts();
                                objAlert.Name = alertss.Attribute("Name").Value.ToString();
                                objAlert.ConditionId = alertss.Attribute("ConditionId").Value.ToString();
                                objAlert.AlertSpecificationId = alertss.Attribute("AlertSpecificationIds").Value.ToString().Split('|').ToList();
                                objAlert.ReoccurenceFrequencyTime = Convert.ToDouble(alertss.Attribute("ReOccurenceFrequencyTime").Value);
                                objAlert.Priority = alertss.Attribute("Priority").Value.ToString();
                                objAlert.Message = alertss.Attribute("AlertMessage").Value.ToString();
                                objAlert.alertAssignmentId = alertss.Attribute("AlertAssignmentId").Value.ToString();
                                objAlert.IsGridBased = Convert.ToBoolean(alertss.Attribute("IsGridType").Value);
                                objAlert.Isactive = false;
                                objAlert.IsFired = false;
                                dict1.Add(objAlert.Name, objAlert);

                                DictAlerts.Add(assets[u].ToString().Trim(), dict1);
                            }
                        }
                    }


                }



            }
        }

    }
}
