using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace GoogleAnalytics2
{
     /// <summary>
     /// Construction and both Track calls do nothing here. CId and the other settings are only
     /// stored.
     /// </summary>
     public class Tracker 
    {
         public Tracker(string s1, string s2)
         {
         }

         public Tracker(string s1, string s2, string s3, bool b1)
         {
         }


         public string CId { get; set; }

         public string Language { get; set; }

         public string Resolution { get; set; }

         public bool UseSsl { get; set; }

         public string UserAgent { get; set; }

         public string AffID { get; set; }

         public void TrackEvent(string s1, string s2) { }

         public void TrackPageView(string s1, string s2) { }
     }
}
