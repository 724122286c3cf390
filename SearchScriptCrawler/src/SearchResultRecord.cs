/*
 * Holds one extracted match and rebuilds its link as a full url against the page it was found on.
 * The Weblink getter reads the stored link and parentUrl on each access, using GetProtocol for the
 * scheme, RemovePath for the host and GetWebpageFilename for the page's folder. Records link into
 * a tree through Nodes.
 */
using System;
using System.Collections.Generic;

namespace SearchScriptCrawler
{
    /// <summary>
    /// One matched item; Nodes holds the records found by following Weblink one level deeper, or
    /// null.
    /// </summary>
    public class SearchResultRecord
    {
        private SearchScript searchScript;
        /// <summary>
        /// The url of the page the match came from; a relative link is resolved against it.
        /// </summary>
        private String parentUrl;
        private String time;
        private List<SearchResultRecord> nodes;
        private String title;
        private String content;
        private String weblink; 
        public SearchScript SearchScript
        {
            get
            {
                return searchScript;
            }
            set
            {
                searchScript = value;
            }
        }
        public List<SearchResultRecord> Nodes
        {
            get
            {
                return nodes;
            }
            set
            {
                nodes = value;
            }
        }

        public String Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }
        public String Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }
        public String Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
            }
        }
        public String Weblink
        {
            get
            {
                // A link containing "://" after position 0 is returned as is; an empty link falls
                // back to the parent url.
                String returnValue = weblink.Trim();

                if (returnValue.IndexOf("://") > 0)
                {
                    return returnValue;
                }
                if(weblink=="")
                    return parentUrl;
                if (weblink.StartsWith("/"))
                {
                    returnValue = GetProtocol(parentUrl) + RemovePath(parentUrl)+weblink;
                }
                else if (parentUrl!="")
                {
                    returnValue = GetProtocol(parentUrl) + GetWebpageFilename(parentUrl) +"/"+ returnValue;
                }
                
                return returnValue;
             }
            set
            {
                // Only the raw value is stored, so a value read from the getter and written back
                // stays resolved.
                weblink = value;
            }
        }
        public SearchResultRecord(String time, String title, String content, String parentUrl, String weblink, SearchScript searchScript)
        {
            this.time = time;
            this.title = title;
            this.content = content;
            this.parentUrl = parentUrl;
            this.weblink = weblink;
            this.searchScript = searchScript;
        }
        /// <summary>
        /// The url's scheme with "://", or "" when it has none.
        /// </summary>
        private String GetProtocol(String url)
        {
            url = url.Trim();
            int i = url.IndexOf("://");
            return i > 0 ? url.Substring(0, i + 3) : "";
        }
        private String RemoveProtocol(String url)
        {
            url=url.Trim();
            int i = url.IndexOf("://");
            // Unlike GetProtocol, a "://" at position 0 is also stripped here.
            if (i >= 0)
            {
                url = url.Substring(i+3);
            }
            // Only one trailing slash is removed, so "x.com//" becomes "x.com/".
            if (url.EndsWith("/"))
                url = url.Substring(0, url.Length - 1);
            return url;
        }
        private String RemovePath(String url)
        {
            url = RemoveProtocol(url);
            int i = url.IndexOf("/");
            if (i >= 0)
            {
                url = url.Substring(0, i);
            }
            return url;
        }
        /// <summary>
        /// Drops the protocol, any trailing slash and the last path segment; a bare host, or a
        /// url ending in a slash (a folder), keeps its path.
        /// </summary>
        private String GetWebpageFilename(String url)
        {           
            bool isFolder = url.Trim().EndsWith("/");
            url = RemoveProtocol(url);
            if (!isFolder && url.LastIndexOf("/") > 0)
            {
                int i = url.LastIndexOf("/");
                url = url.Remove(i);
            }
            return url;
        }
       
    }
   
}
