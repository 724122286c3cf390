/*
 * Holds the application's saved settings and cached data: messaging flags and filters, named sets
 * of search scripts, active source names, and collected message records. One lock object guards
 * the collections, and Load, Save, the add and delete methods and the read-flag setter all take
 * it. Load reads LocalDataBase.dat through Obvevia.Serializer and copies the stored fields into
 * the live instance, falling back to Purge on any failure. Save writes the whole instance back.
 * AddSearchResultRecords turns search results into MessageRecords, skips ones already stored and
 * queues new ones on ASIMForm.aMessageQueueToBeDisplayed.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using SearchScriptCrawler;

namespace ASIM
{
    /// <summary>
    /// Marked serializable so Save can write the whole instance, private fields included, to the
    /// data file and Load can read it back.
    /// </summary>
    [Serializable] 
    public class LocalDataBase
    {
        bool isRunning; // flag if the retrieving engine is running or not, save here to control where shoud be the entrance.
        /// <summary>
        /// Load never restores this value from the file; it forces it to false, so a fresh start
        /// never begins in the running state.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return isRunning;
            }
            set
            {
                isRunning = value;
            }
        }
        bool activeMessaging;
        public bool ActiveMessaging
        {
            get
            {
                return activeMessaging;
            }
            set
            {
                activeMessaging = value;
            }
        }

        /// <summary>
        /// 如果设置为空字符串则可以接收收到的所有信息
        /// </summary>
        string activeMessagingFilter;
        public string ActiveMessagingFilter
        {
            get
            {
                return activeMessagingFilter;
            }
            set
            {
                activeMessagingFilter = value;
            }
        }
        /// <summary>
        /// search filter for messages
        /// </summary>
        string searchFilter;
        public string SearchFilter
        {
            get
            {
                return searchFilter;
            }
            set
            {
                searchFilter = value;
            }
        }

        /// <summary>
        /// Maps each set name to an ArrayList of scripts; the SearchScriptSetList property converts
        /// to and from generic lists on every access.
        /// </summary>
        SortedList searchScriptSetList;

        /// <summary>
        /// The getter builds a new SortedList and new List objects on each call, so editing what it
        /// returns changes nothing stored; assign the result back through the setter to keep
        /// changes. Elements are cast with as, so an element that is not a SearchScript shows up as
        /// null.
        /// </summary>
        public SortedList<string, List<SearchScript>> SearchScriptSetList
        {
            get
            {
                lock (this.syncRoot)
                {
                    SortedList<string, List<SearchScript>> sortedListSearchScripts = new SortedList<string,List< SearchScript>>();
                    for (int i = 0; i < searchScriptSetList.Count; i++)
                    {
                        List<SearchScript> listSearchScripts = new List<SearchScript>();
                        ArrayList tmpSearchScriptSet = this.searchScriptSetList.GetByIndex(i) as ArrayList;
                        for (int j = 0; j < tmpSearchScriptSet.Count; j++)
                        {
                            listSearchScripts.Add(tmpSearchScriptSet[j] as SearchScript);
                        }
                        string key = this.searchScriptSetList.GetKey(i).ToString();
                        sortedListSearchScripts.Add(key, listSearchScripts);
                    }
                    return sortedListSearchScripts;
                }

            }
            set
            {
                lock (this.SyncRoot)
                {
                    // The setter copies every list into a new ArrayList and swaps the whole map in
                    // under the lock, so a reader sees either the old map or the new one, never a
                    // half-built one.
                    SortedList tmpSortedList = new SortedList();
                    for (int i = 0; i < value.Count; i++)
                    {
                        List<SearchScript> listSearchScripts = value.Values[i];
                        ArrayList tmpArrayListSearchScripts = new ArrayList();
                        for (int j = 0; j < listSearchScripts.Count; j++)
                        {
                            tmpArrayListSearchScripts.Add(listSearchScripts[j]);
                        }
                        tmpSortedList.Add(value.Keys[i], tmpArrayListSearchScripts);
                    }
                    this.searchScriptSetList = tmpSortedList;
                }
            }
        }
        ArrayList activeSourceNameList;
        /// <summary>
        /// Returns the live list, not a copy, and takes no lock.
        /// </summary>
        public ArrayList ActiveSourceNameList
        {
            get
            {
                return activeSourceNameList;
            }
            set
            {
                activeSourceNameList = value;
            }
        }      
        /// <summary>
        /// Keys are the trimmed source name plus title, and values are MessageRecords. MessageList
        /// hands out this live list without locking, so callers on other threads should lock
        /// SyncRoot around their use of it.
        /// </summary>
        SortedList messageList;
        public SortedList MessageList
        {
            get
            {
                return messageList;
            }
            set
            {
                messageList = value;
            }
        }
        bool autoResizeListView;
        public bool AutoResizeListView
        {
            get
            {
                return autoResizeListView;
            }
            set
            {
                autoResizeListView = value;
            }
        }
        
        

        bool autoStartRetrievingEngine;
        public bool AutoStartRetrievingEngine
        {
            get
            {
                return autoStartRetrievingEngine;
            }
            set
            {
                autoStartRetrievingEngine = value;
            }
        }
        /// <summary>
        /// the construction function, set default values for elements.
        /// </summary>
        public LocalDataBase()
        {
            this.activeMessaging = true;
            this.activeMessagingFilter = "Input Money Riser Filter Here";
            this.searchFilter = "";
            this.isRunning = false;
                 
            this.messageList = new SortedList();
            this.searchScriptSetList = new SortedList();
            this.activeSourceNameList = new ArrayList();
            this.syncRoot = new object();
            // autoStartRetrievingEngine is not set here and so starts false.
            this.autoResizeListView = true; 
        }

        /// <summary>
        /// The single lock for all collection access; the SearchScriptSetList getter uses this
        /// field and the other members use SyncRoot, which return the same object unless the
        /// SyncRoot setter replaces it.
        /// </summary>
        object syncRoot;

        public object SyncRoot
        {
            get
            {
                return syncRoot;
            }
            set { syncRoot = value; }
        }

        public void Load()
        {
            lock (this.SyncRoot)
            {
                // The relative path resolves against the process's current working directory; if
                // the file is absent, the current values stay as they are.
                if (System.IO.File.Exists("LocalDataBase.dat"))
                {
                    try
                    {
                        // Because of the as cast, a file holding anything other than a
                        // LocalDataBase yields null, and the first field read throws, which lands
                        // in the catch just like a failed deserialization.
                        LocalDataBase tmp = Obvevia.Serializer.DeSerializeObject("LocalDataBase.dat", true) as LocalDataBase;
                        this.activeMessaging = tmp.activeMessaging;
                        this.activeMessagingFilter = tmp.activeMessagingFilter;
                        this.searchFilter = tmp.searchFilter;
                        this.activeSourceNameList = tmp.activeSourceNameList;
                        this.isRunning = false; // should be false, because of the whole program are just starting up.
                        this.messageList = tmp.messageList;
                        this.searchScriptSetList = tmp.searchScriptSetList;
                        // The lock object is kept: other threads may be waiting on it.
                        this.autoResizeListView = tmp.autoResizeListView; // 是否自动重新适应界面容器大小
                        this.autoStartRetrievingEngine = tmp.AutoStartRetrievingEngine; // 是否自动开启搜索引擎
                    }
                    catch
                    {
                        // Resets everything in memory but leaves the file alone; the next Save
                        // overwrites it with the defaults.
                        this.Purge();
                    }
                }
            }
        }

        public void Save()
        {
            lock (this.SyncRoot)
            {
                try
                {
                    // Serializing under the lock keeps the collections from changing mid-write. A
                    // failure is only traced and not rethrown, so the caller cannot tell whether
                    // the file was written.
                    Obvevia.Serializer.SerializeObject(this, "LocalDataBase.dat", true);
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.ToString());

                }
            }
        }

        /// <summary>
        /// Add a new search script set, if has same named set then replace it, then return the count of current search script set
        /// </summary>
        /// <param name="name"></param>
        /// <param name="searchScriptSet"></param>
        /// <returns></returns>
        public int AddSearchScriptSet(string name, ArrayList searchScriptSet)
        {
            // Entries whose ToString() is empty are dropped; for example, a set of "a", "", "b" is
            // stored as "a", "b". The return value is the set count afterwards: with 2 sets
            // stored, a new name gives 3 and an existing name gives 2, because the old set is
            // removed first.
            lock (this.SyncRoot)
            {
                ArrayList tmpSearchScriptSet = new ArrayList();
                if (this.searchScriptSetList.Contains(name))	
                {
                    this.searchScriptSetList.Remove(name);
                }
                for(int i =0;i < searchScriptSet.Count;i++)
                {
                    if( searchScriptSet[i].ToString().Length > 0)
                    {
                        tmpSearchScriptSet.Add(searchScriptSet[i]);
                    }
                }
                this.searchScriptSetList.Add(name, tmpSearchScriptSet);
                return this.searchScriptSetList.Count;
            }
        }

        public int DeleteSearchScriptSet(string name)
        {
            // Deleting a name that is not present is a no-op and still returns the current count.
            lock (this.SyncRoot)
            {
                if (this.searchScriptSetList.Contains(name))
                {
                    this.searchScriptSetList.Remove(name);
                }
                return this.searchScriptSetList.Count;
            }
        }

        public void AddSearchResultRecords(string sourceName, List<SearchResultRecord> listSearchResultRecords)
        {
            lock (this.SyncRoot)
            {
                for (int j = 0; j < listSearchResultRecords.Count; j++)
                {
                    // The count is taken before this record is added, so with 42 stored messages
                    // the signature ends in "0000000042" after the time in the "u" pattern. A
                    // skipped duplicate does not raise the count, so the next added record reuses
                    // that number.
                    string signature = DateTime.Now.ToString("u") + this.messageList.Count.ToString().PadLeft(10, '0'); // dateTime + current total count
                    // A title from the same source is stored only once, even if its content
                    // differs. Duplicates inside one batch are dropped too, since each added
                    // record is in the list before the next is checked.
                    string keyString = sourceName+listSearchResultRecords[j].Title; // use to block from adding same records
                    keyString = keyString.Trim();
                    if (!this.messageList.Contains(keyString))
                    {

                        MessageRecord messageRecord = new MessageRecord(signature,    //HashTable Key
                                                        listSearchResultRecords[j].Time, // TimeString
                                                        sourceName,  // Source
                                                        listSearchResultRecords[j].Title,  // Title
                                                        listSearchResultRecords[j].Content, // Content
                                                        listSearchResultRecords[j].Weblink, //Weblink
                                                        false   //readFlag
                                                        );
                        this.messageList.Add(keyString, messageRecord); 
                        // Only newly stored records are queued, so the display receives each key
                        // once; the enqueue happens while SyncRoot is held.
                        ASIMForm.aMessageQueueToBeDisplayed.Enqueue(messageRecord);
                    }
                }
            }
        }      

        /// <summary>
        /// reset all the cached data to the default values
        /// </summary>
        public LocalDataBase Purge()
        {
            
            
                    // This takes no lock, does not touch the file and keeps the lock object. Its
                    // defaults differ from the constructor: the engine auto-start is set to true
                    // here, and list-view auto-resize ends up false. It returns this so a call can
                    // be chained.
                    this.activeMessaging = true;
                    this.activeMessagingFilter = "Input Money Riser Filter Here";
                    this.searchFilter = "";
                    this.isRunning = false;
                    // New collection objects replace the old ones, so references taken earlier
                    // from MessageList or ActiveSourceNameList still point at the old data.
                    this.messageList = new SortedList();
                    this.searchScriptSetList = new SortedList();
                    this.activeSourceNameList = new ArrayList();
                    this.autoResizeListView = false;
                    this.autoStartRetrievingEngine = true;
                    return this;
         
        }
        /// <summary>
        /// set flag to indicate the message has been seen.
        /// </summary>
        /// <param name="messageRecordSignature"></param>
        public void SetMessageRecordToBeRead(string messageRecordSignature)
        {
            lock (this.SyncRoot)
            {
                // The argument is matched against messageList keys, which AddSearchResultRecords
                // builds from the source name plus the title; an unknown key changes nothing.
                if (this.MessageList.Contains(messageRecordSignature))
                {
                    try
                    {
                        // If the stored value is not a MessageRecord, the as cast gives null and
                        // the resulting exception is caught and traced instead of escaping.
                        MessageRecord tmpMessageRecord = this.MessageList[messageRecordSignature] as MessageRecord;
                        tmpMessageRecord.HasBeenRead = true;
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.ToString());
                    }

                }
            }
        }
    }
}
