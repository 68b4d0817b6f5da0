// Stand-in for the terminal's framework RENBEMEX.Zeus.AssetFactory, its data
// layer over the Zeus database: the tables AlertsSystem reads and writes,
// kept in memory, with only the members AlertsSystem calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RENBEMEX.Zeus.ExtraClasses;

namespace RENBEMEX.Zeus.AssetFactory
{
    public abstract class clsTable<T> where T : clsTable<T>
    {
        static readonly List<T> rows = new List<T>();
        readonly List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();

        // Inserts a copy of this row, as a database insert keeps the values of that moment.
        public void Save()
        {
            lock (rows) rows.Add((T)MemberwiseClone());
        }

        public static ObservableCollection<T> getEntireFactory()
        {
            lock (rows) return new ObservableCollection<T>(rows);
        }

        public void AddParam<TValue>(Enum column, clsEnum.enumExpression expression, TValue value)
        {
            parameters.Add(new KeyValuePair<string, object>(column.ToString(), value));
        }

        // The rows whose same-named property equals every value given to AddParam.
        public ObservableCollection<T> getFilteredFactory()
        {
            return new ObservableCollection<T>(getEntireFactory().Where(row =>
                parameters.All(p => Equals(typeof(T).GetProperty(p.Key).GetValue(row, null), p.Value))));
        }
    }

    public class vw_assetmaster_DBS_zeus : clsTable<vw_assetmaster_DBS_zeus>
    {
        public enum enumColumns { AssetNo, Exchange, AssetDescriptor }

        public int AssetNo { get; set; }
        public int Exchange { get; set; }
        public string AssetDescriptor { get; set; }
    }

    public class tbl_clientprofiledetail_DBS_zeus : clsTable<tbl_clientprofiledetail_DBS_zeus>
    {
        public string sz_Profile { get; set; }
        public long UserId { get; set; }
        public int n_AssetNo { get; set; }
        public int Exchange { get; set; }
    }

    public class tbl_alerthistory_DBS_zeus : clsTable<tbl_alerthistory_DBS_zeus>
    {
        public tbl_alerthistory_DBS_zeus(DateTime alertTime, string alertName, string assetDescriptor, string message, string priority, int value1, int value2)
        {
            dt_AlertTime = alertTime;
            sz_AlertName = alertName;
            sz_AssetDescriptor = assetDescriptor;
            sz_Message = message;
            sz_Priority = priority;
            n_Value1 = value1;
            n_Value2 = value2;
        }

        public DateTime dt_AlertTime { get; set; }
        public string sz_AlertName { get; set; }
        public string sz_AssetDescriptor { get; set; }
        public string sz_Message { get; set; }
        public string sz_Priority { get; set; }
        public int n_Value1 { get; set; }
        public int n_Value2 { get; set; }
    }
}
