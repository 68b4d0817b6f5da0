/*
 * Checks market updates against one process-wide filter condition and reports each result through
 * a static event. CheckCondition takes the first item of the array it is given, and it evaluates
 * anything only when FilterCondition is set and the event has a subscriber. EvaluateCondition
 * builds an expression string from FilterCondition, putting property values read by reflection
 * from the update in place of property paths, and Flee compiles and evaluates that string to a
 * bool. GetAssetno is separate: it looks up an asset number in the asset master view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using System.Reflection;
using RENBEMEX.Zeus.AssetFactory;
using RENBEMEX.Zeus.MarketFactory;
using RENBEMEX.Zeus.ExtraClasses;
using Flee.PublicTypes;

using System.Windows;
namespace AlertsSystem
{
    //delegate function for ReportSummary update firing
    public delegate void NewUpdateRecived(object  objAlertType, bool result);
    public class FilterClassUtility
    {
        /// <summary>
        /// Static, so every subscriber gets every result, with the update object and its bool.
        /// </summary>
        public static event NewUpdateRecived newFilterResultEvent;


        /// <summary>
        /// Shared by all callers; while it is null, CheckCondition does nothing.
        /// </summary>
        static string  strCondition;
        public static string FilterCondition { get => strCondition; set => strCondition = value; }

        /// <summary>
        /// Evaluates the filter condition against the first market data item
        /// and fires the new filter result event with the result
        /// </summary>
        /// <param name="objmarketData"></param>
        public static void CheckCondition(object[] objmarketData)
        {
            // Only element 0 is used; an empty array throws here, before any check.
            object objMarketData = objmarketData[0];

            if (FilterCondition != null)
            {
                // With no subscriber the condition is not evaluated at all.
                if (newFilterResultEvent != null)
                {
                    bool bResult = EvaluateCondition(objMarketData);
                    newFilterResultEvent(objMarketData, bResult);
                   

                }


            }
        }



        /// <summary>
        /// Returns the asset number for the given asset descriptor and exchange number
        /// </summary>
        /// <param name="strAssetName"></param>
        /// <param name="ExchangeNo"></param>
        
        public static int GetAssetno(string strAssetName,int ExchangeNo)
        {
                // The view is filtered on both descriptor and exchange, and the AssetNo of the
                // first row returned is used.
                vw_assetmaster_DBS_zeus _vwzeusAsset = new vw_assetmaster_DBS_zeus();   //creating assetmaster objects

                _vwzeusAsset.AddParam(vw_assetmaster_DBS_zeus.enumColumns.AssetDescriptor, clsEnum.enumExpression.Equal, strAssetName);
                _vwzeusAsset.AddParam(vw_assetmaster_DBS_zeus.enumColumns.Exchange, clsEnum.enumExpression.Equal, ExchangeNo);
                // Get Asset Number with Exchange number and asset desctriptor
                int intAssetNo = _vwzeusAsset.getFilteredFactory()[0].AssetNo;

                return intAssetNo;

        }
        private static bool EvaluateCondition(object MarketUpdate)
        {
            try { 
             
                // If either reflected property is missing, the NullReferenceException falls to the
                // catch and the result is false.
                object objAssetMaster = MarketUpdate.GetType().GetProperty("vw_assetmaster_DBS_zeus").GetValue(MarketUpdate, null);

                string strCurrentAsset = objAssetMaster.GetType().GetProperty("AssetDescriptor").GetValue(objAssetMaster, null).ToString();


               string strText = FilterCondition;
                // Parts are split on '~'. Example: "#Price.Last{ABC}# ~>~ 100" gives
                // "#Price.Last{ABC}# ", ">" and " 100". The first part becomes Price.Last of the
                // update, say 101.5, and the others are copied, so "101.5> 100" evaluates to true.
                string[] strConditionParts = strText.Split('~');
                string strActualCondition = "";
               
                for (int intcounter = 0; intcounter < strConditionParts.Length; intcounter++)
                {
                    string strSubCondition = strConditionParts[intcounter];
                    string[] strconditionProp = strSubCondition.Split('{', '}');

                    // A part with braces names an asset. It adds text only when that asset equals
                    // the update's AssetDescriptor and is a key in clsAlert.DictAsset; otherwise
                    // it adds nothing.
                    if (strconditionProp.Length > 1)
                    {
                        string strAsset = strconditionProp[1].Trim();
                        if (strCurrentAsset.Trim() == strAsset)
                        {
                            if (clsAlert.DictAsset.ContainsKey(strAsset))
                            {

                                object oData = MarketUpdate;
                                if (oData != null)
                                {
                                    string strPropArr = strconditionProp[0].Replace('#', ' ').Trim();
                                    string[] strChildArr = strPropArr.Split('.');
                                    object refValue = oData;
                                    // Each dotted segment goes one property deeper. A segment with
                                    // '[' reads the named collection and then its Item indexer
                                    // with index 0; the number in the brackets is not read.
                                    for (int index = 0; index < strChildArr.Length; index++)
                                    {
                                        if (strChildArr[index].Contains("["))
                                        {
                                            string PropArrName = strChildArr[index].Remove(strChildArr[index].IndexOf("["));
                                            object objPropArr = refValue.GetType().GetProperty(PropArrName).GetValue(refValue, null);
                                            object[] arrItemIndex = { 0 };
                                            refValue = objPropArr.GetType().GetProperty("Item").GetValue(objPropArr, arrItemIndex);
                                        }
                                        else
                                        {
                                            refValue = GetPropertyValue(strChildArr[index], refValue);
                                            // A missing property ends the evaluation with false.
                                            if (refValue == null)
                                                return false;

                                        }



                                    }
                                    // Appended unquoted, even for strings, unlike the '#'-only
                                    // branch below.
                                    strActualCondition = strActualCondition + refValue.ToString(); 
                                }

                                else
                                {
                                    return false;

                                }
                              
                            }
                        }

                    }
                    else
                    {

                        // A '#'-wrapped part without braces is a property path on the update
                        // itself, with no asset check.
                        if (strConditionParts[intcounter].Trim().StartsWith("#") && strConditionParts[intcounter].Trim().EndsWith("#"))
                        {

                            string strPropArr = strConditionParts[intcounter].Replace('#', ' ');
                            string[] strChildArr = strPropArr.Split('.');
                            object refValue = MarketUpdate;
                            for (int index = 0; index < strChildArr.Length; index++)
                            {
                                if (strChildArr[index].Contains("["))
                                {
                                    string PropArrName = strChildArr[index].Remove(strChildArr[index].IndexOf("["));
                                    object objPropArr = refValue.GetType().GetProperty(PropArrName.Trim()).GetValue(refValue, null);
                                    object[] arrItemIndex = { 0 };
                                    // If the collection is empty, refValue stays the collection,
                                    // and the next segment is read from that collection instead.
                                    if (Convert.ToInt32(objPropArr.GetType().GetProperty("Count").GetValue(objPropArr, null)) > 0)
                                        refValue = objPropArr.GetType().GetProperty("Item").GetValue(objPropArr, arrItemIndex);
                                }
                                else
                                {
                                    refValue = GetPropertyValue(strChildArr[index].Trim(), refValue);
                                    if (refValue == null)
                                        return false;

                                }
                            }
                            if (refValue != null)
                            {
                                // Strings are wrapped in double quotes so the expression treats
                                // them as string literals.
                                if (refValue.GetType() == typeof(string))
                                    strActualCondition = strActualCondition + "\"" + refValue.ToString() + "\"";
                                else
                                {
                                    strActualCondition = strActualCondition + refValue.ToString();

                                }
                            }

                        }
                        else
                        {
                            // Operators and literals are copied as they are; the '~' separators
                            // are dropped.
                            strActualCondition = strActualCondition + strConditionParts[intcounter];
                        }

                    }

                }
                // A fresh context with no variables registered, so the substituted string must
                // stand on its own.
                ExpressionContext oMyContext = new ExpressionContext();

                IGenericExpression<bool> e = oMyContext.CompileGeneric<bool>(strActualCondition);

                bool result = e.Evaluate();

                return result;
            }
            catch
            {
                // Any reflection, compile or evaluation error gives the same false as a condition
                // that is not met.
                return false;

            }

        }

        /// <summary>
        /// Looks up the property by exact, case-sensitive name. The result is null both when the
        /// property is missing and when its value is null, and callers treat both as failure.
        /// </summary>
        private static object GetPropertyValue(string name, object obj)
        {
            if (obj.GetType().GetProperty(name) != null)
                return obj.GetType().GetProperty(name).GetValue(obj, null);

            return null;
        }
    }
}
