using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Security.Principal;

namespace ADLockouts
{
    public class EventLogHelper
    {
        /// <summary>
        /// Turns "1,2" into "((EventCode=1) or (EventCode=2))". Entries are not trimmed. Blank or
        /// comma-only input gives an empty string.
        /// </summary>
        public static string BuildEventCodeStringFromCommaString(string ListOFEvents)
        {
            string EventPiece = string.Empty;

            if (string.IsNullOrWhiteSpace(ListOFEvents))
            {
                return EventPiece;
            }
            string[] Events = ListOFEvents.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (Events.Length > 0)
            {
                for(int i = 0; i<Events.Length ; i++)
                {
                    EventPiece = EventPiece + "(EventCode=" + Events[i] + ")";
                    if (i < Events.Length - 1)
                    {
                        EventPiece = EventPiece + " or ";
                    }
                }
                EventPiece = "(" + EventPiece + ")";
            }


            return EventPiece;
        }

        /// <summary>
        /// Returns a object collection for event logs which match the criteria.
        /// </summary>
        /// <param name="MachineName">Machine that you want to ask for event logs.</param>
        /// <param name="Creds">The username and PWD to use with the query</param>
        /// <param name="LogFileWMIStr">the logname to search in. If the name has more than on word, Surround it in back quotes so wmi doesnt break. eg  [logfile='`Directory Service`'] </param>
        /// <param name="EventTypeWMIStr">the event types to search in, eg   ([EventType='1' or EventType='2'] )   </param>
        /// <param name="EventCodeWMIStr">the event codes to search for eg  ([eventcode='1288'])  </param>
        /// <param name="ExtraParams">any other paramaters to directly add to the search string, eg   [((TimeGenerated >= '20120910000000.000000-360') AND (TimeGenerated <= '20120910235959.000000-360'))]  </param>
        /// <returns>A ManagementObjectCollection, which you can then iterate with a foreach loop to grab data out of</returns>
        public static ManagementObjectCollection GetEventLogsFromMachine(string MachineName, BasicCredential Creds, 
            string LogFileWMIStr, string EventTypeWMIStr, string EventCodeWMIStr, string ExtraParams)
        {
            // Returns null rather than an empty collection when no credential or machine is given,
            // so callers must check for null before iterating.
            if ((Creds == null) || (string.IsNullOrWhiteSpace(MachineName)))
            {
                return null;
            }

            //smush all the extra bits of the serach string together. If a param is empty, its just not included in the query.
            string SearchString = WMIHelper.AddWMIExtraParamsToSearchString(string.Empty, LogFileWMIStr, string.Empty);
            // The log file clause goes first with an empty joiner so the query never starts with
            // "and". Each later clause is joined with "and", in this order.
            SearchString = WMIHelper.AddWMIExtraParamsToSearchString(SearchString, EventTypeWMIStr, "and");
            SearchString = WMIHelper.AddWMIExtraParamsToSearchString(SearchString, EventCodeWMIStr, "and");
            SearchString = WMIHelper.AddWMIExtraParamsToSearchString(SearchString, ExtraParams, "and");

            //Dont like hardcoding the classname Win32_NTLogEvent in the code. If a better way to do this comes up, let me know
            SearchString = "Select * from Win32_NTLogEvent where " + SearchString;

            // Win32_NTLogEvent lives in root\cimv2, so this namespace must stay in step with the
            // class name in the query.
            return WMIHelper.Query(MachineName, Creds, SearchString, "root\\cimv2", 5);
        }


        /// <summary>
        /// Builds a string that can be put into the wmi search criteria. eg "([TimeGenerated] >= '20120717000000.000000-600') and ([TimeGenerated] <= '20120717000000.000000-600')"
        /// </summary>
        /// <param name="TimeProperty">the name of the property eg [TimeGenerated]</param>
        /// <param name="SearchTime">Object containing the From and/or To time</param>
        /// <returns></returns>
        public static string BuildTimeStringFromSearchTime(string TimeProperty, SearchTime SearchTime)
        {
            // Returns null, not an empty string, when no property name is given.
            if (string.IsNullOrWhiteSpace(TimeProperty))
            {
                return null;
            }
            // A bound left at DateTime.MinValue counts as open and its comparison is left out. A
            // SearchTime with only From set gives "(prop >= 'from')".
            string StartTimeStr = (SearchTime.From != DateTime.MinValue) ? string.Format("({0} >= '{1}')", TimeProperty, SearchTime.WMIFrom) : string.Empty;
            string EndTimeStr = (SearchTime.To != DateTime.MinValue) ? string.Format("({0} <= '{1}')", TimeProperty, SearchTime.WMITo) : string.Empty;

            string TimeStr = "(" + StartTimeStr;
            if ((StartTimeStr.Length > 0) && (EndTimeStr.Length > 0))
            {
                TimeStr += " and ";
            }
            TimeStr = TimeStr + EndTimeStr + ")";

            return TimeStr;
        }

        /// <summary>
        /// Builds a string from a group of SearchTime objects  
        /// </summary>
        /// <param name="TimeProperty">A string like [TimeGenerated]</param>
        /// <param name="SearchTimes">A list of search periods</param>
        /// <returns>"( ( ([TimeGenerated] >= '20120717000000.000000-600') and ([TimeGenerated] <= '20120717000000.000000-600') ) or ( ([TimeGenerated] >= '20120810000000.000000-600') and ([TimeGenerated] <= '20120810000000.000000-600') ) )"</returns>
        public static string BuildTimeStringFromSearchTimeList(string TimeProperty, List<SearchTime> SearchTimes)
        {
            // Each period becomes one bracketed part and the parts are joined with "or". Two
            // periods give "(A or B)", and an empty list gives "()".
            List<string> TimeParts = new List<string>();
            foreach (SearchTime Time in SearchTimes)
            {
                TimeParts.Add(BuildTimeStringFromSearchTime(TimeProperty, Time));
            }

            string TimeStr = "(";
            for(int i=0 ; i<TimeParts.Count ; i++)
            {
                TimeStr += TimeParts[i];
                if (i < TimeParts.Count - 1)
                {
                    TimeStr += " or ";
                }
            }
            
            TimeStr += ")";

            return TimeStr;
        }      
    }

    public class SearchTime
    {
        /// <summary>
        /// DateTime.MinValue means no bound on that side, and BuildTimeStringFromSearchTime skips
        /// it.
        /// </summary>
        public DateTime From = DateTime.MinValue;
        public DateTime To = DateTime.MinValue;

        public SearchTime(DateTime From, DateTime To)
        {
            this.From = From;
            this.To = To;
        }

        public string WMIFrom
        {
            get { return ManagementDateTimeConverter.ToDmtfDateTime(From);}
        }

        public string WMITo
        {
            get { return ManagementDateTimeConverter.ToDmtfDateTime(To);}
        }
    }
}
