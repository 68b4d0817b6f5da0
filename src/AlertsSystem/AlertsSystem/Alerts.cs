/*
 * Holds the settings and runtime flags of one alert as plain get/set properties, each backed by a
 * private field with no validation. Unset values keep the language defaults: strings and lists are
 * null, bools false, numbers zero and the DateTime DateTime.MinValue. AlertSchedular keeps an
 * instance while its timer runs and hands it back through CloseAlertEvent.
 */
using System;
using System.Collections.Generic;
namespace AlertsSystem
{
    /// <summary>
    /// Takes no arguments and returns nothing.
    /// </summary>
    public delegate void delAddOc();



    /// <summary>
    /// this is base class for all the alerts
    /// </summary>
    public class Alerts
    {
        string name;
        string condtionId;
        /// <summary>
        /// Null until assigned; the property returns this same list, so a caller that changes it
        /// changes the alert.
        /// </summary>
        List<string> alertspecificationid;
        string alertassignmentid;
        /// <summary>
        /// Stays DateTime.MinValue until Reoccuracetime is set.
        /// </summary>
        DateTime reoccuracetime;
        double reoccuranceFrequencytime;
        int notificationtime;
        string message;
        string priority;
        bool isactive;
        /// <summary>
        /// Backs IsGridBased; the field name differs only in case from that property.
        /// </summary>
        bool IsgridBased;
        bool isfired;
        string type;
        /// <summary>
        /// Same sharing as AlertSpecificationId: Profile gets and sets this exact list.
        /// </summary>
        List<string> _profile;
        

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string ConditionId
        {
            get { return condtionId; }
            set { condtionId = value; }
        }

        public List<string> AlertSpecificationId
        {
            get{return alertspecificationid; }
            set { alertspecificationid = value; }
        }

        /// <summary>
        /// Unlike the other properties, this name starts lower-case; callers must use it as
        /// written.
        /// </summary>
        public string alertAssignmentId
        {
            get{return alertassignmentid; }
            set { alertassignmentid = value; }
        }
        public DateTime Reoccuracetime
        {
            get {return reoccuracetime; }
            set { reoccuracetime = value; }
        }
        public double ReoccurenceFrequencyTime
        {
            get{return reoccuranceFrequencytime; }
            set {reoccuranceFrequencytime=value; }
        }
        public int  NotificationTime
        {
            get {return notificationtime; }
            set { notificationtime = value; }
        }

        public string Message
        {
            get {return message; }
            set{message = value; }
        }

        public string Priority
        {
            get { return priority; }
            set { priority = value; }
        }
        public bool Isactive
        {
            get{ return isactive; }
            set{ isactive=value; }
        }

        public bool IsGridBased
        {
            get { return IsgridBased; }
            set { IsgridBased = value; }
        }

        public bool IsFired
        {
            get{ return isfired; }
            set{isfired=value; } 
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public List<string> Profile
        {
            get { return _profile; }
            set { _profile = value; }
        }
    }
}
