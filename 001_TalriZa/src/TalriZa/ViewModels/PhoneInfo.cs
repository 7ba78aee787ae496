/*
 * Plain holder for one phone entry shown on the backup page. It raises no change events, so the
 * view model raises SelectedPhoneInfo again itself after changing State.
 */
using System;

namespace TalriZa.ViewModels
{
    public class PhoneInfo 
    {
        public Object Id
        {
            get;
            set;
        }
        public String Name
        {
            get;
            set;
        }

        public PhoneConnectionType ConnectionType
        {
            get;
            set;
        }

        public PhoneState State
        {
            get;
            set;
        }
    }
}
