/*
 * Builds the list of file entries for a data directory. It first lists the directory's files,
 * filtered by extension when one is set, then merges per-file settings from an updateinfo.xml in
 * the same directory. Files on disk default to update mode "Ask". An XML item that matches a file
 * overrides that file's date and mode. An XML item with no file on disk is kept only when its mode
 * is "no". Matching goes through lower-cased names, so case is ignored. DataDirectory must be set
 * before ReadItems is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace BelviLix.PluginManager.PluginManagerLib
{
    public class FileItemReader
    {
        /// <summary>
        /// Keyed by lower-cased file name; both the directory pass and the XML pass add to this
        /// same map.
        /// </summary>
        Dictionary<string, FileItem> items = new Dictionary<string, FileItem>();

        public string DataDirectory { get; set; }
        public string Extension { get; set; }

        public List<FileItem> ReadItems()
        {
            List<FileItem> itemList = new List<FileItem>();
            IList<string> directoryList = null;

            try
            {
                // A blank or whitespace-only Extension lists every file; otherwise the pattern is
                // "*" plus the extension, e.g. ".dll" gives "*.dll".
                if (Extension != null && !Extension.Trim().Equals(string.Empty))
                {
                    directoryList = new List<string>(Directory.GetFiles(this.DataDirectory, "*" + this.Extension));
                }
                else
                {
                    directoryList = new List<string>(Directory.GetFiles(this.DataDirectory));
                }
                foreach (string file in directoryList)
                {
                    // Strips the directory and one separator, e.g. "C:\data\a.dll" with
                    // DataDirectory "C:\data" gives "a.dll"; DataDirectory must not end with a
                    // separator, or the first character of each name is cut off.
                    string fileName = file.Substring(this.DataDirectory.Length + 1);
                    // The settings file itself is not listed as an item, in any letter case.
                    if (!fileName.ToLower().Equals("updateinfo.xml"))
                    {
                        FileItem fileItem = new FileItem() { Name = fileName, UpdateMode = "Ask" };
                        // Dictionary.Add throws on a duplicate key, and the catch below turns that
                        // into an ApplicationException.
                        items.Add(fileName.ToLower(), fileItem);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Only the message is carried over; the original exception is not attached as
                // inner exception.
                throw new ApplicationException(ex.Message);
            }

            string updateInfoPath = this.DataDirectory + "\\updateinfo.xml";
            if (File.Exists(updateInfoPath))
            {
                FileStream file = new FileStream(updateInfoPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                XmlReader reader = null;
                try
                {
                    reader = XmlReader.Create(file);
                    // Expected shape: an UpdateInfo element holding Item elements, each with Name
                    // followed by optional Date and UpdateMode siblings. Because ReadToNextSibling
                    // only moves forward, Date must come before UpdateMode or it is not seen.
                    if (reader.ReadToFollowing("UpdateInfo"))
                    {
                        while (reader.ReadToFollowing("Item"))
                        {
                            if (reader.ReadToFollowing("Name"))
                            {
                                string plainName = reader.ReadElementContentAsString().Trim();
                                string name = plainName.ToLower();
                                // A known file takes the XML values; when UpdateMode is missing,
                                // the default "Ask" stays.
                                if (items.ContainsKey(name))
                                {
                                    FileItem item = items[name];
                                    if (reader.ReadToNextSibling("Date"))
                                    {
                                        // A value that is not a valid xs:dateTime throws, which
                                        // ends the whole read with the file-path error below.
                                        item.Date = reader.ReadElementContentAsDateTime();
                                    }
                                    if (reader.ReadToNextSibling("UpdateMode"))
                                    {
                                        item.UpdateMode = reader.ReadElementContentAsString().Trim();
                                    }
                                }
                                else
                                {
                                    // Blank Name elements are skipped.
                                    if (name != null && !name.Trim().Equals(string.Empty))
                                    {
                                        FileItem item = new FileItem()
                                        {
                                            Name = plainName
                                        };
                                        if (reader.ReadToNextSibling("Date"))
                                        {
                                            item.Date = reader.ReadElementContentAsDateTime();
                                        }
                                        if (reader.ReadToNextSibling("UpdateMode"))
                                        {
                                            item.UpdateMode = reader.ReadElementContentAsString().Trim();
                                        }
                                        // The mode test ignores case, so "No" and "NO" also keep
                                        // the entry; an entry with any other mode or no mode is
                                        // dropped.
                                        if (item.UpdateMode != null && item.UpdateMode.ToLower().Equals("no"))
                                        {
                                            items.Add(name, item);
                                        }
                                    }
                                }
                            }
                            reader.ReadToDescendant("Item");
                        }
                    }
                    // On success the reader and then the stream are closed. On failure the catch
                    // closes both and rethrows with the file path, keeping the original exception
                    // as the inner one.
                    reader.Close();
                    file.Close();
                }
                catch (System.Exception ex)
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }
                    file.Close();
                    throw new ApplicationException(Properties.Resources.ErrorOnReadingFile + updateInfoPath, ex);
                }
            }

            // The result is copied from the dictionary's values without sorting.
            foreach (FileItem item in items.Values)
            {
                itemList.Add(item);
            }

            return itemList;
        }
    }
}
