/*
 * Data shapes for a paged list of chat history entries. HistoryListResponse pairs a list of Item
 * records with a Paging block giving position and totals. Property names are lowercase, and
 * timeStamp is a DateTime, unlike the string TimeStamp on Msg.
 */
using System;
using System.Collections.Generic;

namespace TelveDor.Chat.Model
{
    public class HistoryListResponse
    {
        public List<Item> items { get; set; }
        public Paging paging { get; set; }
    }

    public class Paging
    {
        public int indexFrom { get; set; }
        public int pageIndex { get; set; }
        public int pageSize { get; set; }
        public int totalCount { get; set; }
        public int totalPages { get; set; }
        public bool hasPreviousPage { get; set; }
        public bool hasNextPage { get; set; }
    }

    public class Item
    {
        public string id { get; set; }
        public string sessionId { get; set; }
        public User user { get; set; }
        public DateTime timeStamp { get; set; }
        public string body { get; set; }
        public bool isRead { get; set; }
        /// <summary>
        /// Typed as object, so it can hold a value of any shape.
        /// </summary>
        public object rawUser { get; set; }
    }
}
