/*
 * Checks the SQLite message store end to end. The awaited singleton is the same object each time,
 * and a saved Message gets a positive Id and keeps its push flag when read back.
 */
using System.Linq;
using System.Threading.Tasks;
using welrerio.Data;
using welrerio.model;
using Xunit;

namespace welrerio.Tests
{
    public class MessageDatabaseTests
    {
        [Fact]
        public async Task SavesReadsAndDeletesMessagesInTheSqliteFile()
        {
            var database = await MessageDatabase.Instance;
            Assert.Same(database, await MessageDatabase.Instance);
            await database.SaveItemAsync(new Message { Title = "Herinnering", Content = "Neem uw medicijn", isPushAsyncNotification = true });
            var saved = (await database.GetItemsAsync()).Single(m => m.Title == "Herinnering");
            Assert.True(saved.Id > 0);
            Assert.True(saved.isPushAsyncNotification);
            Assert.True(System.IO.File.Exists(Constants.DatabasePath));
            // Deletes the row that was read back, which carries the assigned Id, so the title is
            // gone afterwards and reruns start clean.
            await database.DeleteItemAsync(saved);
            Assert.DoesNotContain(await database.GetItemsAsync(), m => m.Title == "Herinnering");
        }
    }
}
