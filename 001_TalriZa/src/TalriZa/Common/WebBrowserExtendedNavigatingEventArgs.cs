/*
 * Carries the URL and frame name of a pending navigation. Both are fixed by the constructor, and
 * because the class derives from CancelEventArgs, a handler can set Cancel.
 */
using System.ComponentModel;

namespace TalriZa.Common
{
    public class WebBrowserExtendedNavigatingEventArgs : CancelEventArgs
    {
        #region Private Fields

        private string _Url;
        private string _Frame;

        #endregion

        #region Public Properties

        public string Url { get { return _Url; } }
        public string Frame { get { return _Frame; } }

        #endregion

        #region Public Constructors

        public WebBrowserExtendedNavigatingEventArgs(string url, string frame)
        {
            this._Url = url;
            this._Frame = frame;
        }


        #endregion
    }
}
