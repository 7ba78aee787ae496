using System;
using System.IO;
using global::TalriZa.NLogger;
using Xunit;

namespace TalriZa.Tests.TalriZa.Infrastructure
{
    /// <summary>
    /// The user interface's log: what the pages write through UILogger lands in the file that
    /// LogFilePath names (the file the feedback message sends along).
    /// </summary>
    public class LogHelperTests
    {
        [Fact]
        public void UILoggerAppendsItsLinesToTheLogFile()
        {
            string line = "LogHelperTests " + Guid.NewGuid().ToString("N");

            LogHelper.UILogger.Info(line);

            string text;
            using (FileStream stream = new FileStream(LogHelper.LogFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(stream))
            {
                text = reader.ReadToEnd();
            }
            Assert.Contains("INFO  - " + line, text);
        }
    }
}
