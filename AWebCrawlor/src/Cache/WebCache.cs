/*
 * Keeps fetched page text as UTF-8 files in a hidden WebCache folder under a directory the caller
 * gives, with one file per URL and content type, and expires the files by their age.
 * GetFilePathAndName maps a URL to its file and creates the folder when needed. IsInCache,
 * GetFromCache and SaveToCache all find their file through it. Callers check IsInCache first,
 * which also deletes an expired file, and then read with GetFromCache or write with SaveToCache.
 * One static lock, shared by those three methods, serialises their file access.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace AWebCrawlor.Cache
{
    public class WebCache
    {
        public enum WebCacheType { PlainText, HTML };
        /// <summary>
        /// Static, so it is shared by every instance and thread; it is the only state the class
        /// keeps.
        /// </summary>
        private static object syncRoot = new object();

        public WebCache()
        {
        }

        public static Boolean IsInCache(String url, String cache_dir, double outdate_hours, WebCacheType webCacheType)
        {
            // The lock covers the check-and-delete; SaveToCache and GetFromCache take the same
            // lock, so a write cannot overlap a read.
            lock (syncRoot)
            {
                String pathAndName = GetFilePathAndName(url, cache_dir, webCacheType);
                FileInfo fi = new FileInfo(pathAndName);

                if (fi.Exists)
                {
                    DateTime creationTime = fi.CreationTime;
                    // An entry created at 10:00 with outdate_hours 2 expires after 12:00, so a
                    // call at 12:01 deletes the file and reports a miss, and the caller fetches
                    // again.
                    if (creationTime.AddHours(outdate_hours).CompareTo(DateTime.Now) < 0)
                    {
                        File.Delete(fi.FullName);
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }

            }
        }

        static public string GetFromCache(String url, String cache_dir, WebCacheType webCacheType)
        {
            lock (syncRoot)
            {
                String pathAndName = GetFilePathAndName(url, cache_dir, webCacheType);
                // Returns null on any failure, such as a missing file, and reads UTF-8 because
                // SaveToCache writes UTF-8.
                try
                {
                    using (StreamReader sr = new StreamReader(pathAndName, Encoding.UTF8))
                    {
                        return sr.ReadToEnd();
                    }
                }
                catch
                {
                    return null;
                }
            }
        }

        static public void SaveToCache(String content, String url, String cache_dir, WebCacheType webCacheType)
        {
            String pathAndName = GetFilePathAndName(url, cache_dir, webCacheType);
            lock (syncRoot)
            {
                // append is false, so this overwrites any existing entry for the same URL and
                // type.
                using (StreamWriter resultText = new StreamWriter(pathAndName, false, System.Text.Encoding.UTF8))
                {
                    resultText.Write(content);
                }
            }
        }

        public static string GetFilePathAndName(String url, string cache_dir, WebCacheType webCacheType)
        {
            DirectoryInfo di = null;
            try
            {
                // An empty cache_dir means a WebCache folder relative to the current directory.
                if (cache_dir.Length != 0 && !cache_dir.EndsWith("/") && !cache_dir.EndsWith("\\"))
                {
                    cache_dir += "/";
                }
                di = new DirectoryInfo(cache_dir + "WebCache");
                di.Attributes = FileAttributes.Hidden;
                if (!Directory.Exists(cache_dir + "WebCache"))
                {
                    di.Create();
                }
            }
            catch
            {
                // If any step above throws, the folder is created here, and an exception from this
                // Create goes to the caller.
                di.Create();
            }

            // The name is the URL's SHA-256 in hex, the same in every process and runtime, so
            // entries survive a restart and two URLs do not share one file.
            string cache_file_name = BitConverter.ToString(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(url))).Replace("-", "");
            // For cache_dir "data" this gives data/WebCache/ followed by 64 hex digits and .wpc.
            // The suffix added below makes it .wpc1 or .wpc2, so the plain text and the HTML of
            // one URL are kept in separate files.
            cache_file_name = cache_dir + "WebCache/" + cache_file_name + ".wpc";
            //wpc=WebPageCache
            //the 1 suffix is for plainText formatt
            //the 2 suffix is for html formatt
            if (webCacheType == WebCacheType.PlainText)
            {
                cache_file_name += "1";
            }
            if (webCacheType == WebCacheType.HTML)
            {
                cache_file_name += "2";
            }

            return cache_file_name;
        }
    }
}
