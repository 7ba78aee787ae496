using System;
using System.IO;
using System.Threading;
using Xunit;
using ZennoRo;
using ZennoRo.SumFiles;

namespace TalriZa.Tests.ZennoRo
{
    public class SumFilesTests : IDisposable
    {
        // Backslash paths (read through MONO_IOMAP) so the sums see sub folders as on Windows.
        private readonly string _root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "zs-" + Guid.NewGuid().ToString("N"));

        private readonly SumFilesHelperEx _helper = new SumFilesHelperEx();

        private long _files;
        private long _folders;
        private long _size;
        private readonly AutoResetEvent _finished = new AutoResetEvent(false);

        public SumFilesTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "photos"));
            File.WriteAllBytes(Path.Combine(_root, "a.txt"), new byte[10]);
            File.WriteAllBytes(Path.Combine(_root, "photos", "p1.jpg"), new byte[100]);
            File.WriteAllBytes(Path.Combine(_root, "photos", "p2.JPG"), new byte[200]);
            File.WriteAllBytes(Path.Combine(_root, "photos", ".h.jpg"), new byte[50]);
            File.SetAttributes(Path.Combine(_root, "photos", ".h.jpg"), FileAttributes.Hidden);
            _helper.InfoUpdated += (files, folders, size, isFinished) =>
            {
                if (isFinished)
                {
                    _files = files;
                    _folders = folders;
                    _size = size;
                    _finished.Set();
                }
            };
        }

        public void Dispose()
        {
            _helper.Clear();
            _helper.Dispose();
            Directory.Delete(_root, true);
        }

        private void Sum(string path, bool isChecked)
        {
            _finished.Reset();
            _helper.StartSum(null, path.Replace('/', '\\'), isChecked);
            Assert.True(_finished.WaitOne(10000));
        }

        [Fact]
        public void SumsCheckedFoldersAndFilesOnce()
        {
            Sum(_root, true);
            Assert.Equal(3, _files);
            Assert.Equal(310, _size);
            Assert.Equal(2, _folders);

            // A file or folder inside a checked folder is already counted.
            Sum(Path.Combine(_root, "photos"), true);
            Assert.Equal(3, _files);

            Sum(Path.Combine(_root, "photos"), false);
            Assert.Equal(1, _files);
            Assert.Equal(10, _size);

            Sum(_root, false);
            Assert.Equal(0, _files);
            Assert.Equal(0, _size);
        }

        [Fact]
        public void CountsPhotosByExtension()
        {
            var sumFiles = new SumFilesImpl();
            SumaryInfo result = null;
            var done = new ManualResetEvent(false);
            sumFiles.FolderScanCompleted += (sender, info, isCompleted) =>
            {
                if (isCompleted && info.TotalFileCount > 0)
                {
                    result = info;
                    done.Set();
                }
            };
            sumFiles.AddFile(_root.Replace('/', '\\'));
            Assert.True(done.WaitOne(10000));
            sumFiles.Destory();

            Assert.Equal(2, result.PhotoInfo.FileCount);
            Assert.Equal(300, result.PhotoInfo.FileSize);
            Assert.Equal(1, result.DocumentInfo.FileCount);
            Assert.Equal(0, result.MusicInfo.FileCount);
        }

        [Fact]
        public void CountsFoldersOfAnEarlierSumWhenItsParentIsAdded()
        {
            Directory.CreateDirectory(Path.Combine(_root, "photos", "deep"));
            File.WriteAllBytes(Path.Combine(_root, "photos", "deep", "d.txt"), new byte[1]);
            var sumFiles = new SumFilesImpl();
            SumaryInfo result = null;
            int files = 3;
            var done = new ManualResetEvent(false);
            sumFiles.FolderScanCompleted += (sender, info, isCompleted) =>
            {
                if (isCompleted && info.TotalFileCount == files)
                {
                    result = info;
                    done.Set();
                }
            };
            sumFiles.AddFile(Path.Combine(_root, "photos").Replace('/', '\\'));
            Assert.True(done.WaitOne(10000));
            files = 4;
            done.Reset();
            sumFiles.AddFile(_root.Replace('/', '\\'));
            Assert.True(done.WaitOne(10000));
            sumFiles.Destory();

            // The root, photos and photos\deep each hold a counted file.
            Assert.Equal(3, result.TotalFolderCount);
        }
    }
}
