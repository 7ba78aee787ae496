/*
 * Accumulates file, folder and byte totals for a folder scan, both overall and split into photo,
 * music, video, document and other buckets. MediaInfo holds the counts for one bucket. SumaryInfo
 * owns one MediaInfo per type and folds another summary in with Add or takes it back out with Sub,
 * applying the same step to the totals and to every bucket. Sub clamps each count at zero, so
 * removing more than was added leaves zeros rather than negative values.
 */
using System;

namespace ZennoRo.SumFiles
{
    public class MediaInfo
    {
        public MediaType Type { get; set; }

        public long FolderCount { get; set; }

        public long FileCount { get; set; }

        public long FileSize { get; set; }

        /// <summary>
        /// Sums the counts only; Type is left unchanged, so this bucket keeps its own type even
        /// when the argument has a different one.
        /// </summary>
        public void Add(MediaInfo info)
        {
            this.FileCount += info.FileCount;
            this.FileSize += info.FileSize;
            this.FolderCount += info.FolderCount;
        }


        public void Sub(MediaInfo info)
        {
            this.FileCount -= info.FileCount;
            this.FileSize -= info.FileSize;
            this.FolderCount -= info.FolderCount;
            // Clamp example: a FileCount of 3 minus 5 gives -2 and is reset to 0. Each field is
            // clamped on its own.
            if (this.FileCount < 0)
            {
                this.FileCount = 0;
            }

            if (this.FileSize < 0)
            {
                this.FileSize = 0;
            }

            if (this.FolderCount < 0)
            {
                this.FolderCount = 0;
            }

        }



        public override string ToString()
        {
            string content = "Media type: {0}, Media FolderCount: {1}, Meida FileCount: {2}, Meida FileSize: {3}";
            return string.Format(content, this.Type.ToString(), this.FolderCount, this.FileCount, this.FileSize);
        }
    }

    public class SumaryInfo
    {
        #region public attribute

        public string FolderPath { get; set; }

        public long TotalFileCount { get; set; }

        public long TotalFileSize { get; set; }

        public long TotalFolderCount { get; set; }

        public bool IsFileMode { get; set; }

        public string ParentPath { get; set; }

        #endregion

        #region constructor
        public SumaryInfo()
        {
            // IsFileMode starts false, which is the same as the bool default.
            this.IsFileMode = false;
        }
        #endregion

        /// <summary>
        /// Each SumaryInfo gets its own bucket instances, created with their type. The getters
        /// below return these same objects, so callers can change the counts through them.
        /// </summary>
        private MediaInfo photoInfo = new MediaInfo() { Type = MediaType.Photo };

        private MediaInfo musicInfo = new MediaInfo() { Type = MediaType.Music };

        private MediaInfo videoInfo = new MediaInfo() { Type = MediaType.Video };

        private MediaInfo documentInfo = new MediaInfo() { Type = MediaType.Document };

        private MediaInfo othersInfo = new MediaInfo() { Type = MediaType.Others };

        #region public attribte

        public MediaInfo PhotoInfo
        {

            get { return this.photoInfo;  }

        }


        public MediaInfo MusicInfo
        {
            get { return this.musicInfo; }
        }

        public MediaInfo VideoInfo
        {
            get
            {
                return this.videoInfo;
            }
        }

        public MediaInfo DocumentInfo
        {
            get
            {
                return this.documentInfo;
            }
        }


        public MediaInfo OthersInfo
        {
            get
            {
                return this.othersInfo;
            }

        }
        #endregion

        /// <summary>
        /// Only the counters are combined; the argument's FolderPath, ParentPath and IsFileMode are
        /// ignored. Passing null throws a NullReferenceException.
        /// </summary>
        public void Add(SumaryInfo sInfo)
        {
            this.TotalFileCount += sInfo.TotalFileCount;
            this.TotalFileSize += sInfo.TotalFileSize;
            this.TotalFolderCount += sInfo.TotalFolderCount;

            this.PhotoInfo.Add(sInfo.PhotoInfo);
            this.MusicInfo.Add(sInfo.MusicInfo);
            this.VideoInfo.Add(sInfo.VideoInfo);
            this.DocumentInfo.Add(sInfo.DocumentInfo);
            this.OthersInfo.Add(sInfo.OthersInfo);
        }

        public void Sub(SumaryInfo sInfo)
        {
            this.TotalFileCount -= sInfo.TotalFileCount;
            this.TotalFileSize -= sInfo.TotalFileSize;
            this.TotalFolderCount -= sInfo.TotalFolderCount;

            // Totals are clamped at zero here, and MediaInfo.Sub clamps the buckets below.
            if (this.TotalFileCount < 0)
            {
                this.TotalFileCount = 0;
            }

            if (this.TotalFileSize < 0)
            {
                this.TotalFileSize = 0;
            }

            if (this.TotalFolderCount < 0)
            {
                this.TotalFolderCount = 0;
            }

            this.PhotoInfo.Sub(sInfo.PhotoInfo);
            this.MusicInfo.Sub(sInfo.MusicInfo);
            this.VideoInfo.Sub(sInfo.VideoInfo);
            this.DocumentInfo.Sub(sInfo.DocumentInfo);
            this.OthersInfo.Sub(sInfo.OthersInfo);
        }

        /// <summary>
        /// One line of text: the totals, then each bucket's own ToString in photo, video, music,
        /// document and other order.
        /// </summary>
        public override string ToString()
        {
            string content = "Total Count: {0}, Total folder: {1}, Total size: {2};Photo Content: {3};Video Content: {4};Music Content: {5};Document Content: {6};Other Content: {7};";
            return string.Format(content, 
                this.TotalFileCount,
                this.TotalFolderCount,
                this.TotalFileSize, this.PhotoInfo.ToString(), this.VideoInfo.ToString(), this.MusicInfo.ToString(), this.DocumentInfo.ToString(), this.OthersInfo.ToString());
        }

    }
}
