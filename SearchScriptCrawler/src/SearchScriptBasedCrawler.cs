/*
 * Crawls pages level by level, with one script per level. SearchRecords fetches a page in that
 * script's encoding, follows its SearchPath through the parsed HTML and runs its regex over the
 * element it reaches, making one record per match. It then repeats on each record's weblink with
 * the next script and hangs those results under the record's Nodes. SearchResultTreeToList
 * flattens that tree into leaf records whose fields join every level's values with "//##//", and
 * SignifySearchScriptResults then keeps only the last non-blank part of each field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace SearchScriptCrawler
{
    public class SearchScriptBasedCrawler
    {
     

        /// <summary>
        /// Starts from the first script's Url and uses every script in order, one per depth.
        /// </summary>
        public static List<SearchResultRecord> SearchRecords(List<SearchScript> searchScriptSet)
        {
            return SearchRecords(searchScriptSet[0].Url, searchScriptSet, 1, searchScriptSet.Count);
        }
        public static List<SearchResultRecord> SearchRecords(String rootUrl, List<SearchScript> searchScriptSet)
        {
            return SearchRecords(rootUrl, searchScriptSet, 1, searchScriptSet.Count);
        }
        /// <summary>
        /// currentLevel is 1-based and selects script currentLevel-1. With three scripts, the root
        /// uses script 0, its links use script 1 and theirs use script 2. Returns null when the
        /// path cannot be followed.
        /// </summary>
        internal static List<SearchResultRecord> SearchRecords(String url, List<SearchScript> searchScriptSet, int currentLevel, int endLevel)
        {
            int index = currentLevel - 1;
            string htmlString=AWebCrawlor.WebCrawlor.GetHTMLWebpageFromURL(url,3,20000,searchScriptSet[index].HttpEncoding);
            MIL.Html.HtmlDocument doc = MIL.Html.HtmlDocument.Create(htmlString, false);
            // If the document's first top-level node is not an element, the cast gives null and
            // the method returns null below.
            MIL.Html.HtmlElement body = doc.Nodes[0] as MIL.Html.HtmlElement;

            List<SearchResultRecord> finalRecords = new List<SearchResultRecord>();

            body = MoveWithSearchPath(body, searchScriptSet[index].SearchPath) as MIL.Html.HtmlElement;
            if (body == null)
                return null;
            String currentHTMLText =MIL.Html.HtmlEncoder.DecodeValue(body.HTML);
            Regex regex = new Regex(searchScriptSet[index].RegexPattern);
            MatchCollection matches = regex.Matches(currentHTMLText);
            foreach (Match match in matches)
            {              
                // A group name that the pattern does not define yields an empty string, so a
                // script may leave out any of the four names.
                String time = match.Groups["Time"].Value;
                String title = match.Groups["Title"].Value;
                String content = match.Groups["Content"].Value;
                String weblink = match.Groups["WebLink"].Value;
                SearchResultRecord record = new SearchResultRecord(time, title, content, url, weblink, searchScriptSet[index]);
                finalRecords.Add(record);
            }
            // If a child call throws, the error is logged and the record keeps its previous Nodes.
            // A child whose path fails sets Nodes to null. SearchResultTreeToList treats both as
            // leaves.
            if (currentLevel < endLevel)
            {
                foreach(SearchResultRecord record in finalRecords)
                {
                   try
                    {
                        record.Nodes = SearchRecords(record.Weblink, searchScriptSet, currentLevel + 1, endLevel);
                    }
                   catch(Exception ex)
                   {
                       Trace.TraceError(ex.ToString());
                   }
                }
            }

            return finalRecords;
        }

        /// <summary>
        /// Emits one record per leaf, meaning a record whose Nodes is null or empty. Each leaf is
        /// copied with an empty string where SearchRecords passes the page URL. Each ancestor then
        /// prefixes every field with its own value and "//##//", so a three-level Time becomes
        /// "t1//##//t2//##//t3". Only the copies change.
        /// </summary>
        public static List<SearchResultRecord> SearchResultTreeToList(List<SearchResultRecord> treeSearchResultRecords)
        {
            List<SearchResultRecord> list = new List<SearchResultRecord>();
            for (int i = 0; i < treeSearchResultRecords.Count;i++ )
            {
                SearchResultRecord record = treeSearchResultRecords[i];
                List<SearchResultRecord> nodes = record.Nodes;
                List<SearchResultRecord> nodeList = new List<SearchResultRecord>();
                if (nodes != null&&nodes.Count>0)
                {
                    nodeList = SearchResultTreeToList(nodes);
                    for(int j=0;j<nodeList.Count;j++)
                    {
                        nodeList[j].Time = record.Time +"//##//"+ nodeList[j].Time;
                        nodeList[j].Title = record.Title + "//##//" + nodeList[j].Title;
                        nodeList[j].Content = record.Content + "//##//" + nodeList[j].Content;
                        nodeList[j].Weblink = record.Weblink + "//##//" + nodeList[j].Weblink;
                    }
                }               
                else
                {
                    SearchResultRecord nodeRecord = new SearchResultRecord(record.Time,record.Title,record.Content,"",record.Weblink,record.SearchScript);
                    nodeList.Add(nodeRecord);
                }
                list.AddRange(nodeList);
            }
            return list;
        }
        /// <summary>
        /// Returns the last segment whose trimmed text is not empty, without trimming it. "a//##//
        /// //##//b" gives "b", "a//##// " gives "a", and a string with no such segment gives "".
        /// </summary>
        private static String GetSignificantSubstring(String s)
        {
            String[] segments = s.Split(new String[] { "//##//" },StringSplitOptions.RemoveEmptyEntries);
            String lastSegment="";
            // Last non-blank entry
            for(int i=0;i<segments.Length;i++)
            {
                String sub = segments[i].Trim();
                if (sub.Length > 0)
                    lastSegment = segments[i];
            }
            return lastSegment;
        }
        /// <summary>
        /// Changes the records in place and returns the same list.
        /// </summary>
        public static List<SearchResultRecord> SignifySearchScriptResults(List<SearchResultRecord> listSearchScriptRecords)
        {
            for (int i = 0; i < listSearchScriptRecords.Count;i++ )
            {
                listSearchScriptRecords[i].Time = GetSignificantSubstring(listSearchScriptRecords[i].Time);
                listSearchScriptRecords[i].Title = GetSignificantSubstring(listSearchScriptRecords[i].Title);
                listSearchScriptRecords[i].Content = GetSignificantSubstring(listSearchScriptRecords[i].Content);
                listSearchScriptRecords[i].Weblink = GetSignificantSubstring(listSearchScriptRecords[i].Weblink);
            }
            return listSearchScriptRecords;
        }
        /// <summary>
        /// The path is split on CRLF into one line per tree depth. Each line moves along siblings,
        /// and every line except the last then steps down to the first child. For example,
        /// "x\ty\r\nz" moves one sibling on, descends, and stops on that first child.
        /// </summary>
        private static MIL.Html.HtmlNode MoveWithSearchPath(MIL.Html.HtmlNode currentNode, String searchPath)
        {
            Regex regex = new Regex("\r\n");
            String[] paths= regex.Split(searchPath);
            if (currentNode == null)
            {
                return null;
            }

            for (int i = 0; i < paths.Length; i++)
            {
                currentNode = MoveWithSiblingsPath(currentNode, paths[i]);
                if (currentNode == null)
                {
                    return null;
                }
                if (i < paths.Length - 1)
                {
                    if (currentNode.FirstChild == null)
                    {
                        return null;
                    }
                    currentNode = currentNode.FirstChild;
                }
            }
            return currentNode;
        }
        /// <summary>
        /// Only the number of tab-separated pieces counts, not their text. n pieces make n-1 moves:
        /// each steps to the next node, then skips non-element nodes. A trailing non-element with
        /// no later sibling is kept.
        /// </summary>
        private static MIL.Html.HtmlNode MoveWithSiblingsPath(MIL.Html.HtmlNode currentNode, String siblingPath)
        {
            Regex regex = new Regex("\t");
            String[] paths = regex.Split(siblingPath);
            if (currentNode == null)
            {
                return null;
            }
            for (int i = 1; i < paths.Length;i++ )
            {
                currentNode = currentNode.Next;
                if (currentNode == null)
                    return null;
                while (!(currentNode is MIL.Html.HtmlElement) && (currentNode.Next != null))
                {
                    currentNode = currentNode.Next;
                }
            }          
            return currentNode;
        }
    }

}
