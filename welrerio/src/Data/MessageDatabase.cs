/*
 * Stores Message rows in a SQLite file through one static async connection; Instance builds the
 * object, which opens the connection, then creates the Message table before handing it out.
 */
using welrerio.model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace welrerio.Data
{
	public class MessageDatabase
	{
		public static readonly AsyncLazy<MessageDatabase> Instance = new AsyncLazy<MessageDatabase>(async () =>
		{
			var instance = new MessageDatabase();
			// Must follow the constructor, because Database stays null until it runs.
			await Database.CreateTableAsync<Message>();
			return instance;
		});

		/// <summary>
		/// Static, so each newly constructed MessageDatabase replaces the connection used by every
		/// instance.
		/// </summary>
		static SQLiteAsyncConnection Database;

		public MessageDatabase()
		{
			Database = new SQLiteAsyncConnection(Constants.DatabasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache);
		}

		public Task<List<Message>> GetItemsAsync()
		{
			return Database.Table<Message>().ToListAsync();
		}

		public Task<int> SaveItemAsync(Message item)
		{
			return Database.InsertAsync(item);
		}

		public Task<int> DeleteItemAsync(Message item)
		{
			return Database.DeleteAsync(item);
		}
	}
}
