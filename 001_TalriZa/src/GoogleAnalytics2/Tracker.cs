using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace GoogleAnalytics2
{
     /// <summary>
     /// Construction and both Track calls do nothing here. CId is only stored.
     /// </summary>
     public class Tracker 
    {
         public Tracker(string s1, string s2)
         {
         }


         public string CId { get; set; }

         public void TrackEvent(string s1, string s2) { }

         public void TrackPageView(string s1, string s2) { }
     }
}
