/*
 * View-model items for a fish-eye list of restore jobs. FishEyeJobItem wraps a UIJobData and
 * exposes its display name, a date line, a fixed action and a collection of FishEyeItemOption
 * entries whose enabled state it switches together. Each option raises PropertyChanged through
 * ModelBase when its properties are set, and DisposableFishEyeJobItem adds disposal of the wrapped
 * job data.
 */
using System;
using System.Collections.ObjectModel;
using TalriZa.Common.Controls.FishEyeControl;
using Ellemex.TalriZa.Models;
using TalriZa.Home;
using TalriZa.Common.Controls;
using TalriZa.Common.Converters;
using System.Windows;

namespace TalriZa.Models.Restore
{
    public class FishEyeItemOption : ModelBase, IFishEyeItemOption
    {
        /// <summary>
        /// Set only by the constructor; any object can serve as the key.
        /// </summary>
        public object ID { get; private set; }

        public bool IsLicenseLimited
        {
            get
            {
                bool limited = false;

                FishEyeAction action = (FishEyeAction)this.ID;

                return limited;
            }
        }

        private bool _isChecked;
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public bool IsChecked
        {
            get { return this._isChecked; }
            set
            {
                this._isChecked = value;
                this.OnPropertyChanged("IsChecked");
            }
        }

        private bool _isEnabled = true;
        public bool IsEnabled
        {
            get { return this._isEnabled; }
            set
            {
                this._isEnabled = value;
                this.OnPropertyChanged("IsEnabled");
            }
        }

        private string _title;
        public string Title
        {
            get { return this._title; }
            set
            {
                this._title = value;
                this.OnPropertyChanged("Title");
            }
        }

        private string _tooltip;
        public string Tooltip
        {
            get { return this._tooltip; }
            set
            {
                this._tooltip = value;
                this.OnPropertyChanged("Tooltip");
            }
        }

        public FishEyeItemOption(object id)
        {
            this.ID = id;
        }
    }

    public class FishEyeJobItem : ModelBase, IFishEyeItem
    {
        public string Title 
        {
            get { return this.JobData.DisplayName; }
        }

        public string Description 
        {
            get 
            {
                // Shows the last run time, falling back to the creation date when the converter
                // returns null or empty, e.g. for a job that has never run.
                String description = JobDateTimeConverter.Parse(this.JobData.LastExecuted);
                if (string.IsNullOrEmpty(description))
                {
                    description = JobDateTimeConverter.Parse(this.JobData.JobCreateDate);
                }

                return description;
            }
        }

        /// <summary>
        /// Can be null; IsEnableOption checks for that before iterating.
        /// </summary>
        public ObservableCollection<IFishEyeItemOption> FishEyeOptionItems { get; private set; }

        private bool _isEnableOption = true;
        public bool IsEnableOption
        {
            get { return this._isEnableOption; }
            set 
            {
                // Only a real change notifies and is pushed down, setting IsEnabled on every
                // option to the same value.
                if (this._isEnableOption != value)
                {
                    this._isEnableOption = value;
                    this.OnPropertyChanged("IsEnableOption");

                    if (this.FishEyeOptionItems != null && this.FishEyeOptionItems.Count > 0)
                    {
                        foreach (IFishEyeItemOption item in this.FishEyeOptionItems)
                        {
                            item.IsEnabled = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The constructor rejects null, but the protected setter lets a subclass replace it.
        /// </summary>
        public UIJobData JobData { get; protected set; }

        public string UserPassword { get; set; }

        public string BackupGuidSelection { get; set;}

        public FishEyeAction Action
        {
            get
            {
                // Null is only possible after a subclass clears JobData; otherwise the action is
                // always ReviewFileBackup.
                if (this.JobData == null)
                    throw new ArgumentNullException("Should not be null.");

                return FishEyeAction.ReviewFileBackup;
            }
        }

        public FishEyeJobItem(UIJobData jobData)
        {
            if (jobData == null)
                throw new ArgumentNullException("Can't be null for FishEyeJobItem constructor.");

            this.JobData = jobData;
        }

        
    }

    public class DisposableFishEyeJobItem : FishEyeJobItem, IDisposable
    {
        public DisposableFishEyeJobItem(UIJobData jobData)
            : base(jobData)
        {
        }

        /// <summary>
        /// The reference is kept after disposal, so each further Dispose call reaches
        /// JobData.Dispose again.
        /// </summary>
        public void Dispose()
        {
            if (this.JobData != null)
            {
                this.JobData.Dispose();
            }
            GC.SuppressFinalize(this);
        }
    }
}
