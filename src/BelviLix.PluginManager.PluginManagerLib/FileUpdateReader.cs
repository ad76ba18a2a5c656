/*
 * Downloads an XML product list from a URL and turns it into FileUpdate objects, trimming and
 * URL-decoding each entry's download, document and logo links. A failure to connect and unreadable
 * content are both rethrown as ApplicationException, each with its own resource message, so
 * callers can tell them apart by the message. The shared user agent header goes with the request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Serialization;

namespace BelviLix.PluginManager.PluginManagerLib
{
    public class FileUpdateReader
    {
        public static List<FileUpdate> ReadFileUpdates(string url)
        {
            List<FileUpdate> updates = new List<FileUpdate>();
            using (WebClient client = new WebClient())
            {
                client.Headers.Add(Commons.UserAgent, Commons.UserAgentValue);

                // The empty default namespace lets elements that carry no namespace deserialize
                // into ProductArray.
                XmlSerializer deserializer = new XmlSerializer(typeof(ProductArray), String.Empty);
                Stream input = null;
                try
                {
                    // Only a WebException raised while opening is mapped to the connection
                    // message; other exceptions pass through unchanged.
                    input = client.OpenRead(url);
                }
                catch (WebException ex)
                {
                    throw new ApplicationException(Properties.Resources.CouldNotConnectToServer, ex);
                }

                XmlReader reader = XmlReader.Create(input);
                try
                {
                    ProductArray plugins = (ProductArray)deserializer.Deserialize(reader);
                    // A list without product entries leaves products null and gives an empty
                    // result, not an error.
                    if (plugins.products != null)
                    {
                        foreach (FileUpdate file in plugins.products)
                        {
                            updates.Add(FileUpdateUrlConversion(file));
                        }
                    }
                    input.Close();
                    reader.Close();
                }
                catch (System.Exception ex)
                {
                    input.Close();
                    reader.Close();
                    // The original exception is kept as inner exception under the server-data
                    // message.
                    throw new ApplicationException(Properties.Resources.CanNotGetRequiredDataFromServer, ex);
                }
            }
            return updates;
        }

        /// <summary>
        /// Changes the object in place and returns the same instance; a null link stays null, any
        /// other link is trimmed and then decoded.
        /// </summary>
        private static FileUpdate FileUpdateUrlConversion(FileUpdate fileUpdate)
        {
            string url = fileUpdate.URL;
            if (url != null)
            {
                fileUpdate.URL = Utility.HttpUrlDecode(url.Trim());
            }

            url = fileUpdate.DocumentURL;
            if (url != null)
            {
                fileUpdate.DocumentURL = Utility.HttpUrlDecode(url.Trim());
            }

            url = fileUpdate.LogoURL;
            if (url != null)
            {
                fileUpdate.LogoURL = Utility.HttpUrlDecode(url.Trim());
            }

            return fileUpdate;
        }
    }
}
