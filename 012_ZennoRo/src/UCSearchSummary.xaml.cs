/*
 * Shows the files found by a search, sorted into music, video, photo and document lists by
 * extension, and lets the user pick a category. ShowData adds each new file to allFiles and to
 * exactly one category, using extension arrays that the Loaded handler fills from the defaults or
 * that SetExtension replaces. Loaded always writes the defaults, so SetExtension only lasts if it
 * is called after Loaded. Category buttons mark their files checked, the total button unchecks
 * every file, and each button raises SearchCategoryChanged with a copy of its collection.
 */
using ZennoRo.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZennoRo {
    public partial class UCSearchSummary : UserControl {
        /// <summary>
        /// Uppercase, dot-prefixed and comma-separated; .MP4 is in both the music and the video
        /// list, and music is tested first, so a .mp4 file lands in music.
        /// </summary>
        private const string defaultMusicExtension = ".AAC,.AC3,.AIF,.AIFF,.APE,.FLAC,.M2A,.M4A,.MKA,.MP2,.MP2A,.MP3,.MP4,.MPA,.MPA2,.OGA,.OGG,.WAV,.WAVE,.WMA";
        private const string defaultVideoExtension = ".3G2,.3GP,.A52,.ASF,.AVI,.BSF,.DAT,.DIVX,.DV,.DVR-MS,.DVSD,.EVO,.FLV,.M1V,.M2P,.M2T,.M2TS,.M2V,.M4V,.MJPG,.MKV,.MMV,.MOD,.MOV,.MP2V,.MP4,.MPE,.MPEG,.MPG,.MPV2,.MTS,.OGM,.TOD,.TRP,.TS,.VOB,.WMV,.WTV";
        private const string defaultPhotoExtension = ".BMP,.GIF,.JPE,.JPEG,.JPG,.LJP,.PNG,.TIF,.TIFF,.ICO";

        private string[] _musicExtensions;
        private string[] _videoExtensions;
        private string[] _photoExtensions;

        /// <summary>
        /// Holds every shown file once; ShowData's duplicate test uses Contains, so it follows
        /// FileItem's equality.
        /// </summary>
        private ObservableCollection<FileItem> allFiles = new ObservableCollection<FileItem>();
        //文档
        private ObservableCollection<FileItem> documentFiles = new ObservableCollection<FileItem>();
        //视频
        private ObservableCollection<FileItem> videoFiles = new ObservableCollection<FileItem>();
        //音频
        private ObservableCollection<FileItem> musicFiles = new ObservableCollection<FileItem>();
        //图片
        private ObservableCollection<FileItem> photoFiles = new ObservableCollection<FileItem>();

        public UCSearchSummary() {
            this.InitializeComponent();

            this.Loaded += UCSearchSummary_Loaded;

            this.btnTotal.Click += btnTotal_Click;
            this.btnMusic.Click += btnMusic_Click;
            this.btnPhoto.Click += btnPhoto_Click;
            this.btnVideo.Click += btnVideo_Click;
            this.btnDocument.Click += btnDocument_Click;

            // Each button's DataContext is its own observable collection, so bindings on it see
            // additions and Clear.
            this.btnTotal.DataContext = this.allFiles;
            this.btnPhoto.DataContext = this.photoFiles;
            this.btnVideo.DataContext = this.videoFiles;
            this.btnMusic.DataContext = this.musicFiles;
            this.btnDocument.DataContext = this.documentFiles;
        }

        /// <summary>
        /// Sets IsChecked on every document file, then hands subscribers a copied list so later
        /// changes to the collection don't alter what they received.
        /// </summary>
        private void btnDocument_Click(object sender,RoutedEventArgs e) {
            foreach(var file in this.documentFiles) {
                file.IsChecked= true;
            }

            if(this.es!=null) {
                es(this.documentFiles.ToList());
            }
        }
        private void btnVideo_Click(object sender,RoutedEventArgs e) {
            foreach(var file in this.videoFiles) {
                file.IsChecked= true;
            }

            if(this.es!=null) {
                es(this.videoFiles.ToList());
            }
        }
        private void btnPhoto_Click(object sender,RoutedEventArgs e) {
            foreach(var file in this.photoFiles) {
                file.IsChecked= true;
            }

            if(this.es!=null) {
                es(this.photoFiles.ToList());
            }
        }

        private void btnMusic_Click(object sender,RoutedEventArgs e) {
            foreach(var file in this.musicFiles) {
                file.IsChecked= true;
            }

            if(this.es!=null) {
                es(this.musicFiles.ToList());
            }
        }

        /// <summary>
        /// Unlike the category buttons, this one clears IsChecked on all files before raising the
        /// event with every file.
        /// </summary>
        private void btnTotal_Click(object sender,RoutedEventArgs e) {
            foreach(var file in this.allFiles) {
                file.IsChecked= false;
            }

            if(this.es!=null) {
                es(this.allFiles.ToList());
            }
        }

        /// <summary>
        /// Backing delegate for SearchCategoryChanged; it stays null while nobody subscribes, so
        /// each raise checks it first.
        /// </summary>
        private SearchSummaryEventHandle es;
        public event SearchSummaryEventHandle SearchCategoryChanged {
            add {
                es += value;
            }
            remove {
                es -= value;
            }
        }

        /// <summary>
        /// True once the search has listed at least one file.
        /// </summary>
        public bool IsHaveResult {
            get {
                return allFiles.IsNotNull();
            }
        }

        public int DocumentFilesCount {
            get {
                return documentFiles.Count;
            }
        }
        public int VideoFilesCount {
            get {
                return videoFiles.Count;
            }
        }
        public int AudioFilesCount {
            get {
                return musicFiles.Count;
            }
        }
        public int PhotoFilesCount {
            get {
                return photoFiles.Count;
            }
        }

        void UCSearchSummary_Loaded(object sender,RoutedEventArgs e) {
            // RemoveEmptyEntries drops blank pieces such as one left by a trailing comma.
            this._musicExtensions = UCSearchSummary.defaultMusicExtension.Split(new char[] { ','},StringSplitOptions.RemoveEmptyEntries);
            this._videoExtensions = UCSearchSummary.defaultVideoExtension.Split(new char[] { ','},StringSplitOptions.RemoveEmptyEntries);
            this._photoExtensions = UCSearchSummary.defaultPhotoExtension.Split(new char[] { ','},StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// A null list is ignored, and repeated calls add batches. A ".mp3" file is upper-cased to
        /// ".MP3" and goes to music; a null or unlisted extension goes to documents.
        /// </summary>
        public void ShowData(List<FileItem> files) {
            if(files.IsNull()) {
                return;
            }

            foreach(var file in files) {
                if(!allFiles.Contains(file)) {
                    allFiles.Add(file);
                    if(file.extension==null) {
                        documentFiles.Add(file);
                    } else
                        if(_musicExtensions.Contains(file.extension.ToUpper())) {
//Music
                        musicFiles.Add(file);
                    } else if(_videoExtensions.Contains(file.extension.ToUpper())) {
//video
                        videoFiles.Add(file);
                    } else if(_photoExtensions.Contains(file.extension.ToUpper())) {
//Photo
                        photoFiles.Add(file);
                    } else {
//Document
                        documentFiles.Add(file);
                    }
                }
            }

            // Only Collapsed is turned visible; Stop sets Hidden, so a ShowData call after Stop
            // leaves the bar hidden.
            if((progressBar.Visibility==System.Windows.Visibility.Collapsed)) {
                progressBar.Visibility=System.Windows.Visibility.Visible;
            }
        }

        public void ClearData() {
            documentFiles.Clear();
            videoFiles.Clear();
            musicFiles.Clear();
            photoFiles.Clear();
            allFiles.Clear();

            // Setting IsChecked in code does not raise Click, so no SearchCategoryChanged is fired
            // here.
            btnTotal.IsChecked=true;
        }

        public void Stop() {
            // Marshals through the Dispatcher so a background thread can call Stop, whereas
            // ShowData and ClearData touch controls directly and must run on the UI thread.
            this.Invoke(new Action(() => {
                progressBar.Visibility=System.Windows.Visibility.Hidden;
            }));
        }

        /// <summary>
        /// A null argument keeps the current array. Entries are stored as given, and ShowData
        /// compares upper-cased extensions, so a lowercase entry such as ".mp3" would never match.
        /// </summary>
        public void SetExtension(IEnumerable<string> musicExtensions,IEnumerable<string> videoExtensions,IEnumerable<string> photoExtensions) {
            if(musicExtensions.IsNotNull()) {
                this._musicExtensions=musicExtensions.ToArray();
            }

            if(videoExtensions.IsNotNull()) {
                this._videoExtensions=videoExtensions.ToArray();
            }

            if(photoExtensions.IsNotNull()) {
                this._photoExtensions=photoExtensions.ToArray();
            }
        }

        private void Invoke(Action a) {
            // Dispatcher.Invoke blocks the caller until the action has run on the UI thread.
            this.Dispatcher.Invoke(a);
        }
    }
}
