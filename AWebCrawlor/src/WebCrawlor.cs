/*
 * Downloads web pages over HTTP, optionally through WebCache, and can strip the tags to return
 * plain text. The cached wrappers check the cache, fall back to the three-argument
 * GetHTMLWebpageFromURL and store the result. That overload starts the private recursive fetch
 * with a redirect count of zero. Each fetch copies the body into memory with StreamToMemoryStream,
 * picks an encoding with GetAutoEncoding when none is given, decodes the text and, if a meta
 * refresh tag is present, calls itself on the target. GetFinalLinkOfPageRedirection follows the
 * same chain but returns the last URL instead of the page. The class holds no fields, and errors
 * are logged through Trace rather than thrown.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace AWebCrawlor
{
    public class WebCrawlor
    {
        // Get the encoding from the page's meta charset; if none is found, fall back
        // to the system default encoding.
        private static Encoding GetAutoEncoding(MemoryStream stream)
        {
            // The reader is not disposed, because disposing it would close the MemoryStream that
            // the caller rewinds and reads again. Reading to the end leaves the stream at its end,
            // which is why the caller resets Position.
            StreamReader reader = new StreamReader(stream, Encoding.Default);
            string html = reader.ReadToEnd();

            // Captures everything after "charset=" and an optional opening quote up to the next
            // quote, so both charset=utf-8" and charset="utf-8" yield "utf-8".
            Regex regex = new Regex(@"(?i)<meta\s.*charset(\s)*=[""']?(?<Encoding>(.)*?)[""']");

            string encodingString = "";

            if (regex.IsMatch(html))
            {
                // Only the first matching meta tag in the page is used.
                Match match = regex.Match(html);
                encodingString = match.Groups["Encoding"].ToString();
            }

            try
            {
                // When GetEncoding rejects the captured name, it throws and the catch falls back
                // to the system default.
                return Encoding.GetEncoding(encodingString);
            }
            catch
            {
                return Encoding.Default;
            }
        }

        public static String GetPlainTextFromURL(string url, int timeoutMiliSecond, Encoding encoding)
        {
            if (url == null || url == "") return null;
            if (url.IndexOf("://") < 0) url = "http://" + url;

            string html = GetHTMLWebpageFromURL(url, timeoutMiliSecond, encoding);

            // A failed fetch yields an empty page, and so an empty result here.
            return GetInnerText(html);
        }

        private static string GetInnerText(string html)
        {
            // The lazy match removes each tag from < to the nearest >. The text between tags,
            // including script and style bodies, stays. Since . does not match a newline, a tag
            // that spans lines is left in place.
            Regex tagRegex = new Regex("<(.)*?>");
            return tagRegex.Replace(html, "");
        }
        
        public static String GetPlainTextFromURL(string url, int timeoutMiliSecond, string cachePath, double cacheTimeoutHour, Encoding encoding)
        {
            if (url.IndexOf("://") < 0) url = "http://" + url;

            String plainText = "";
            if (Cache.WebCache.IsInCache(url, cachePath, cacheTimeoutHour, Cache.WebCache.WebCacheType.PlainText))
            {
                plainText = Cache.WebCache.GetFromCache(url, cachePath, Cache.WebCache.WebCacheType.PlainText);
            }
            else
            {
                plainText = WebCrawlor.GetPlainTextFromURL(url, timeoutMiliSecond, encoding);
                // Blank results are not stored, so the next call fetches again.
                if (plainText.Trim() != "")
                {
                    Cache.WebCache.SaveToCache(plainText, url, cachePath, Cache.WebCache.WebCacheType.PlainText);
                }
            }
            return plainText;
        }

        public static string GetHTMLWebpageFromURL(string url, int timeoutMiliSecond, string cachePath, double cacheTimeoutHour, Encoding encoding)
        {
            if (url.IndexOf("://") < 0) url = "http://" + url;

            string webpage = "";

            // IsInCache has already deleted an expired entry, so a false result here leads to a
            // fresh download.
            if (Cache.WebCache.IsInCache(url, cachePath, cacheTimeoutHour, Cache.WebCache.WebCacheType.HTML))
            {
                webpage = Cache.WebCache.GetFromCache(url, cachePath, Cache.WebCache.WebCacheType.HTML);
            }
            else
            {
                Cache.WebCache.GetFilePathAndName(url, cachePath,
                    Cache.WebCache.WebCacheType.HTML);
                webpage = WebCrawlor.GetHTMLWebpageFromURL(url, timeoutMiliSecond, encoding);
                Cache.WebCache.SaveToCache(webpage, url, cachePath, Cache.WebCache.WebCacheType.HTML);
            }
            return webpage;
        }
        
        public static String GetHTMLWebpageFromURL(string url, int timeout_for_each_page_try, Encoding encoding)
        {
            // Starts the redirect count at zero for the recursive fetch.
            return GetHTMLWebpageFromURL(url, timeout_for_each_page_try, encoding, 0);
        }

        /// <summary>
        /// Tries the fetch up to number_of_tries times and returns the first page that is not
        /// empty, else an empty string.
        /// </summary>
        public static String GetHTMLWebpageFromURL(string url, int number_of_tries, int timeout_for_each_page_try, Encoding encoding)
        {
            // With number_of_tries 3, if the first two fetches return an empty page and the third
            // does not, the third page is returned. With zero or fewer tries, the loop does not
            // run and the result is empty.
            for (int i = 0; i < number_of_tries; i++)
            {
                String webpageSource = GetHTMLWebpageFromURL(url, timeout_for_each_page_try, encoding);
                if (webpageSource != "") return webpageSource;
            }
            return "";
        }

        private static String GetHTMLWebpageFromURL(string url, int timeout_for_each_page_try, Encoding encoding, int redirectsFollowed)
        {
            int protocol_end_index = url.IndexOf("://");
            if (protocol_end_index < 0) url = "http://" + url;
            else url = "http://" + url.Substring(protocol_end_index + 3);

            String webpageSource = "";
            try
            {
                Uri uri = new Uri(url);
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(uri);
                req.ProtocolVersion = HttpVersion.Version11;
                req.Timeout = timeout_for_each_page_try;
                req.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)";
                // A new CookieContainer lets cookies set during this request's HTTP redirects be
                // sent back, but no cookies carry over between calls.
                req.CookieContainer = new CookieContainer();
                // For error statuses GetResponse throws a WebException, which the catch below
                // logs, so the method returns an empty page.
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                if (req.HaveResponse && response.StatusCode == HttpStatusCode.OK)
                {
                    // 2^20 is 1,048,576 bytes. A missing Content-Length header reads as -1 and
                    // passes, and StreamToMemoryStream then caps the read at the same size.
                    if (response.ContentLength <= (1 * Math.Pow(2, 20)))//the content of web lower than 1m
                    {
                        using (Stream stream = response.GetResponseStream())
                        {
                            using (MemoryStream memoryStream = StreamToMemoryStream(stream))
                            {
                                if (encoding == null)
                                {
                                    // A null encoding means detect it from the page. Recursive
                                    // calls pass null, so each redirect target detects its own
                                    // encoding.
                                    encoding = GetAutoEncoding(memoryStream);
                                }
                                // GetAutoEncoding read the stream to its end, so it must be
                                // rewound before decoding.
                                memoryStream.Position = 0; //reset the stream reader.
                                using (StreamReader streamReader = new StreamReader(memoryStream, encoding))
                                {
                                    webpageSource = streamReader.ReadToEnd();
                                }
    
                                //invoke method again if redirect.
                                Regex regex = new Regex(@"(?i)<META\s*HTTP-EQUIV\s*" +
                                    @"=\s*[""']?Refresh[""']?\s*CONTENT\s*=""((.)*?)URL\s*=(?<RedirectLink>(.)*?)""");
                                // The request's MaximumAutomaticRedirections caps how many meta
                                // refreshes are followed in a row. Past that cap, the current page
                                // is returned.
                                if (redirectsFollowed < req.MaximumAutomaticRedirections && regex.IsMatch(webpageSource))
                                {
                                    Match match = regex.Match(webpageSource);
                                    // A relative link is taken from this page's address.
                                    String redirectLink = new Uri(uri, match.Groups["RedirectLink"].ToString().Trim()).ToString();
                                    // The target's page replaces this one. If the target fetch
                                    // fails, the result is an empty page rather than this page.
                                    webpageSource = GetHTMLWebpageFromURL(redirectLink, timeout_for_each_page_try, null, redirectsFollowed + 1);
                                }
                            }
                        }
                    }
                }
                if (response != null)
                {
                    response.Close();
                }
            }
            catch (Exception e)
            {
                // The method returns whatever webpageSource held when the exception was thrown.
                Trace.TraceError(e.ToString());
            }
            return webpageSource;
        }

        public static string GetFinalLinkOfPageRedirection(string url, int timeout_for_each_page_try, Encoding encoding)
        {
            // Starts the redirect count at zero.
            return GetFinalLinkOfPageRedirection(url, timeout_for_each_page_try, encoding, 0);
        }

        private static string GetFinalLinkOfPageRedirection(string url, int timeout_for_each_page_try, Encoding encoding, int redirectsFollowed)
        {
            // Unlike the page fetch, an existing scheme is kept here.
            if (url.IndexOf("://") < 0) url = "http://" + url;

            String webpageSource = "";
            // Starts as the input, so a failure, a non-OK status or the lack of a refresh tag
            // returns the input URL.
            String finalLink = url;
            HttpWebResponse response = null;
            try
            {
                Uri uri = new Uri(url);
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(uri);
                req.ProtocolVersion = HttpVersion.Version11;
                req.Timeout = timeout_for_each_page_try;
                req.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)";
                req.CookieContainer = new CookieContainer();
                response = (HttpWebResponse)req.GetResponse();
                if (req.HaveResponse && response.StatusCode == HttpStatusCode.OK)
                {
                    if (response.ContentLength <= (1 * Math.Pow(2, 20)))//the content of web lower than 1m
                    {
                        using (Stream stream = response.GetResponseStream())
                        {
                            using (MemoryStream memoryStream = StreamToMemoryStream(stream))
                            {
                                if (encoding == null)
                                {
                                    encoding = GetAutoEncoding(memoryStream);
                                }
                                memoryStream.Position = 0; //reset the stream reader.
                                using (StreamReader streamReader = new StreamReader(memoryStream, encoding))
                                {
                                    webpageSource = streamReader.ReadToEnd();
                                }

                                //invoke method again if redirect.
                                Regex regex = new Regex(@"(?i)<META(.*)HTTP-EQUIV.*=.*Refresh.*CONTENT.*=.*""" +
                                    @".*URL.*=(?<RedirectLink>.*?)""");
                                if (redirectsFollowed < req.MaximumAutomaticRedirections && regex.IsMatch(webpageSource))
                                {
                                    Match match = regex.Match(webpageSource);
                                    String redirectLink = new Uri(uri, match.Groups["RedirectLink"].ToString().Trim()).ToString();
                                    finalLink = GetFinalLinkOfPageRedirection(redirectLink, timeout_for_each_page_try, null, redirectsFollowed + 1);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.TraceError(e.ToString());
            }
            finally
            {
                // Runs on success and on error alike, so the response is closed on both paths.
                if (response != null) response.Close();
            }
            return finalLink;
        }


        /// <summary>
        /// Transform a stream to MemoryStream, which can get the postition
        /// forward or backward. However, FileStream can't.
        /// </summary>
        /// <param name="s"> the stream to transform.</param>
        /// <returns> MemoryStream that transferd from s </returns>
        public static MemoryStream StreamToMemoryStream(Stream s)
        {
            // Reads at most 1 MiB, and any longer body is cut at 1,048,576 bytes. The full buffer
            // is allocated even for small streams.
            int maxSize = 1024 * 1024;
            byte[] bufferArray = new byte[maxSize];
            int readSize = 0;
            while (readSize < maxSize)
            {
                // Reads at most 1024 bytes per call. A 3000-byte stream gives 1024, 1024 and 952,
                // then 0, which ends the loop with readSize 3000.
                int currentSize = s.Read(bufferArray, readSize, Math.Min(1024, maxSize - readSize));
                if (currentSize == 0)
                {
                    break;
                }
                readSize = readSize + currentSize;
            }
            // Closes the source stream, so the caller must not read it afterwards.
            s.Close();

            // Wraps only the filled part of the buffer. Its Position can be moved freely, but it
            // cannot grow.
            MemoryStream memoryStream = new MemoryStream(bufferArray, 0, readSize);

            return memoryStream;
        }
    }
}
