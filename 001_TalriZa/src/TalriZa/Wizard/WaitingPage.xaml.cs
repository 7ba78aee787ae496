/*
 * Wizard page shown while waiting: it reports the Waiting page id, a localized please-wait
 * description and no buttons, and its load, validate and save steps succeed without doing any
 * work. Its own state is IsDataLoaded, whose changes raise PropertyChanged, plus auto-properties
 * such as NextPageID, SetFocus and WizardHost that the host sets.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using TalriZa.Common;
using NBEngineLib;

namespace TalriZa.Wizard
{
    /// <summary>
    /// Interaction logic for WaitingPage.xaml
    /// </summary>
    public partial class WaitingPage : Page, IWizardPage
    {
        #region Field

        private bool _isDataLoaded = false;

        #endregion

        #region Constructor

        public WaitingPage()
        {
            InitializeComponent();
        }

        #endregion

        #region IWizardPage Members

        public string StepOverview
        {
            get { return string.Empty; }
        }

        public string StepDescription
        {
            get { return TalriZa.Common.UtilityFunctions.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_PLEASE_WAIT); }
        }

        public bool IsVisited { get; set; }

        public bool IsDataLoaded
        {
            get
            {
                return _isDataLoaded;
            }

            set
            {
                // Raises only on an actual change, and passes null as the event args, so listeners
                // get no property name.
                if (_isDataLoaded != value)
                {
                    _isDataLoaded = value;

                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, null);
                    }
                }
            }
        }

        public WizardPage NextPageID
        {
            get;
            set;
        }

        public WizardPage CurrentPageId
        {
            get { return WizardPage.Waiting; }
        }

        public bool SetFocus
        {
            get;
            set;
        }

        public string CurrentPageNumber
        {
            get { throw new NotImplementedException(); }
        }

        public IWizardHost WizardHost
        {
            get;
            set;
        }

        /// <summary>
        /// Returns true, as do ValidateData and SaveData, so the host can pass this page without
        /// any data handling.
        /// </summary>
        public bool LoadData()
        {
            return true;
        }

        public bool ValidateData()
        {
            return true;
        }

        public bool SaveData(bool isExecute)
        {
            return true;
        }

        /// <summary>
        /// Builds a new empty dictionary on each read, so the page shows no buttons and edits to
        /// the returned dictionary are not kept.
        /// </summary>
        public Dictionary<WizardButtonType, WizardButtonInfo> Buttons
        {
            get { return new Dictionary<WizardButtonType, WizardButtonInfo>(); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region IDispose

        public void Dispose()
        {
        }

        #endregion
    }
}
