/*
 * Bindable model for one file or folder entry: it holds the name, path, modify time, size, icon
 * and a three-state check mark, and raises PropertyChanged so bound views refresh. The text
 * properties SortName, Tooltip, LastModifyTimeString, SizeString and extension are computed from
 * the stored values on each read.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.ComponentModel;

namespace ZennoRo.Model
{
    public class FileItem : INotifyPropertyChanged
    {
        private DateTime? _lastModifyTime;

        private long _size;

        private ImageSource _icon;

        /// <summary>
        /// Nullable so a tri-state check box can show an indeterminate state; it starts unchecked.
        /// </summary>
        private bool? _isChecked = false;

        public event PropertyChangedEventHandler PropertyChanged;

        public string DisplayName { get; set; }

        public string SortName
        {
            get
            {
                // Takes the single character just before the first colon, so "Local Disk (C:)"
                // sorts as "C"; names without a colon sort by themselves.
                string sortName;
                if (DisplayName.Contains(":"))
                {
                    try
                    {
                        sortName = DisplayName.Substring(DisplayName.IndexOf(':') - 1, 1);
                    }
                    catch
                    {
                        sortName = DisplayName;
                    }

                }
                else
                {
                    return DisplayName;
                }

                return sortName;
            }
        }

        public string FullPath { get; set; }

        public string Tooltip
        {
            get
            {
                // Paths starting with "::" show the display name as the tooltip; all other paths
                // show the full path.
                if(CommonProvider.IsStartsWith(this.FullPath,"::"))
                {
                    return DisplayName;
                }
                return this.FullPath;
            }
        }

        public DateTime? LastModifyTime
        {
            get { return this._lastModifyTime; }

            set
            {
                if (this._lastModifyTime != value)
                {
                    this._lastModifyTime = value;
                    // Raises the change for the formatted string, not for LastModifyTime itself,
                    // so bindings to the text refresh.
                    NotifyPropertyChanged("LastModifyTimeString");
                }
            }
        }

        public string LastModifyTimeString
        {
            get
            {
                // DateTime.MinValue is shown as empty text; a null value also yields empty text,
                // because ToString on an empty Nullable returns an empty string.
                if (this.LastModifyTime == DateTime.MinValue)
                {
                    return string.Empty;
                }

                return this.LastModifyTime.ToString();
            }
        }

        public bool IsFolder { get; set; }

        public bool IsFile
        {
            get { return !this.IsFolder; }
        }

        public long Size
        {
            get { return this._size; }

            set
            {
                if (this._size != value)
                {
                    this._size = value;
                    // Same pattern as LastModifyTime: only the formatted SizeString is announced.
                    this.NotifyPropertyChanged("SizeString");
                }
            }
        }

        public string SizeString
        {
            get
            {
                if (this.IsFolder)
                {
                    return string.Empty;
                }

                if (this.Size <= 0)
                {
                    return string.Empty;
                }

                // Any positive size below 1024 bytes shows as "1K".
                if (this.Size < 1024)
                {
                    return "1K";
                }

                if (this.Size < (1024 * 1024))
                {
                    // Rounds up to whole kilobytes: 1500 bytes is about 1.46 K and shows as "2K".
                    return string.Format("{0}K", Math.Ceiling(this.Size / 1024.0));
                }

                // Rounds up to whole megabytes: 3,000,000 bytes is about 2.86 M and shows as "3M".
                return string.Format("{0}M", Math.Ceiling(this.Size / 1024.0 / 1024.0));
            }
        }

        public ImageSource Icon
        {
            get
            {
                return this._icon;
            }

            set
            {
                if (this._icon != value)
                {
                    this._icon = value;
                    this.NotifyPropertyChanged("Icon");

                }
            }
        }




        public string extension
        {
            get
            {
                // Extension of FullPath including the leading dot, or empty when the path has
                // none.
                return System.IO.Path.GetExtension(this.FullPath);
            }

        }

        public string FileType { get; set; }


        public bool? IsChecked
        {
            get
            {
                return this._isChecked;
            }

            set
            {
                if (this._isChecked != value)
                {
                    this._isChecked = value;
                    NotifyPropertyChanged("IsChecked");
                }
            }
        }

        public Object  ShellObject { get; set; }

        /// <summary>
        /// Raises the event only when a handler is attached.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public override string ToString()
        {
            return string.Format("FileItem:{0}", this.FullPath);
        }
    }
}
