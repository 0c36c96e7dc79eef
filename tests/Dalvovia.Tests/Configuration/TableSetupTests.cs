using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Xunit;

namespace Dalvovia.Tests.Configuration
{
    /// <summary>
    /// The table setup is built in code; its column descriptions come from the part's embedded
    /// TableSetupResources.
    /// </summary>
    public class TableSetupTests
    {
        [Fact]
        public void BackgroundTaskHistory_ColumnsCarryTypeKeyAndDescription()
        {
            var tableSetup = new TableSetup();

            TableDefinition history = tableSetup.GetTableDefinition(ISHBackgroundTaskLevel.History);
            ColumnDefinition exitCode = history["EXITCODE"];

            Assert.Equal("ISH_BTHISTORY", history.Name);
            Assert.Equal(ColumnType.Number, exitCode.Type);
            Assert.Equal(KeyColumn.None, exitCode.KeyColumn);
            Assert.False(string.IsNullOrEmpty(exitCode.Description));
            Assert.Equal(KeyColumn.PrimaryKey, history["HISTORYID"].KeyColumn);
            Assert.Equal("ISH_EVENTPROGRESS", tableSetup.GetTableDefinition(ISHEventMonitorLevel.Progress).Name);
        }
    }
}
