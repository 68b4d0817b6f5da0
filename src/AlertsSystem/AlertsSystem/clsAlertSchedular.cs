/*
 * Holds one alert's data, its old property values, the alert and a caller label, then raises the
 * static CloseAlertEvent with them ten seconds after AlertInvoked. The timer is a DispatcherTimer,
 * so the tick runs on the dispatcher of the thread that called AlertInvoked.
 */
using System;
using System.Windows.Threading;

namespace AlertsSystem
{
    public delegate void CloseAlert(object ObjData, object objDictOldValue, Alerts objAlert, string strInvokedType);

    public class AlertSchedular
    {


        /// <summary>
        /// Static and invoked without a null check, so there must be a subscriber before the first
        /// tick.
        /// </summary>
        public static  event CloseAlert CloseAlertEvent;
        DispatcherTimer timer;

        public object DataObjects { get => ObjData; set => ObjData = value; }
        public object OldPropertyValue { get => DictOldValue; set => DictOldValue = value; }
        public Alerts PresentAlert { get => objAlert; set => objAlert = value; }
        public string ObjectInvoked { get => strInvokedFrom; set => strInvokedFrom = value; }

        object ObjData;
        object DictOldValue;
        Alerts objAlert;

        string strInvokedFrom;

      
        public void AlertInvoked(object Data,object dictPropertyValue, Alerts objAlerts,string objInvoked)
        {
            DataObjects = Data;
            PresentAlert = objAlerts;
            OldPropertyValue = dictPropertyValue;
            ObjectInvoked = objInvoked;
            timer = new DispatcherTimer();
            //Get the base interval for the timers.
            timer.Interval = TimeSpan.Parse("0:0:10");
            timer.Tick += new EventHandler((obj, ea) =>
            {
                timer_Tick();
            }
            );
            timer.Start();
        }
        private void timer_Tick()
        {
            // Stopping first makes the timer fire once per AlertInvoked call.
            timer.Stop();
            CloseAlertEvent(DataObjects, OldPropertyValue, PresentAlert, ObjectInvoked);
        }

    }
}
