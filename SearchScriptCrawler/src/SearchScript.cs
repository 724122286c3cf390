/*
 * Holds the settings for one crawl level as SearchScriptBasedCrawler reads them: the page
 * encoding, a tab-and-newline search path to the element to scan, and a regex whose named groups
 * fill the record fields. The crawler uses Url only from the first script in a list, as the root
 * page.
 */
using System;
using System.Text;

namespace SearchScriptCrawler
{
    [Serializable]
    public class SearchScript
    {
         private String url;
         private String searchPath;
         private String regexPattern;
         private Encoding httpEncoding;

         public String Url
         {
             get {return url;}
             set {url = value;} 
        }

        public String SearchPath
         {
             get {return searchPath;}
             set {searchPath = value;} 
        }
        public String RegexPattern
         {
             get {return regexPattern;}
             set {regexPattern = value;} 
        }
        public Encoding HttpEncoding
        {
            get { return httpEncoding; }
            set { httpEncoding = value; } 
        }
        /// <summary>
        /// No argument is checked here. A null path or pattern fails later, when the crawler splits
        /// or compiles it.
        /// </summary>
        public SearchScript(String url, String searchPath, String regexPattern,Encoding httpEncoding)
        {
            this.url = url;
            this.searchPath=searchPath;
            this.regexPattern = regexPattern;
            this.httpEncoding = httpEncoding;     
        }
    }
}
