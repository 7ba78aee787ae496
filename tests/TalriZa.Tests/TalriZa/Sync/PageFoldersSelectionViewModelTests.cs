using global::TalriZa.Sync;
using Xunit;

namespace TalriZa.Tests.TalriZa.Sync
{
    /// <summary>
    /// The folders page of the sync wizard: the swap button exchanges the two folders.
    /// </summary>
    public class PageFoldersSelectionViewModelTests
    {
        [Fact]
        public void SwapExchangesTheFoldersOnceOneIsSet()
        {
            var viewModel = new PageFoldersSelectionViewModel();
            Assert.False(viewModel.SyncIconCommand.CanExecute(null));

            viewModel.LeftFolder = "/data/left";
            Assert.True(viewModel.SyncIconCommand.CanExecute(null));
            viewModel.SyncIconCommand.Execute(null);
            Assert.Equal(string.Empty, viewModel.LeftFolder);
            Assert.Equal("/data/left", viewModel.RightFolder);

            viewModel.LeftFolder = "/data/other";
            viewModel.SyncIconCommand.Execute(null);
            Assert.Equal("/data/left", viewModel.LeftFolder);
            Assert.Equal("/data/other", viewModel.RightFolder);
        }
    }
}
