/*
 * Fetches a plugin list from a URL, deserializes it into InstallPack objects and normalizes each
 * one. Links are trimmed and URL-decoded. The Id and the Replaces entries are reduced to
 * upper-case, brace-wrapped GUID strings, or dropped when they do not fit that form.
 * InstallPackCompare relies on this form when it compares pack ids with registry GUIDs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml.Serialization;

namespace BelviLix.PluginManager.PluginManagerLib
{
    public class InstallPackReader
    {
        public static IList<InstallPack> ReadPluginUpdates(string url)
        {
            IList<InstallPack> plugins = new List<InstallPack>();
            using (WebClient client = new WebClient())
            {
                client.Headers.Add(Commons.UserAgent, Commons.UserAgentValue);
                XmlSerializer deserializer = new XmlSerializer(typeof(InstallPackArray), String.Empty);
                // A connection failure here propagates as the WebException itself, not wrapped in
                // ApplicationException.
                Stream input = client.OpenRead(url);
                InstallPackArray installPackArray = null;
                try
                {
                    // A deserialization error closes the stream and is rethrown as
                    // ApplicationException with the server-data message, keeping the original as
                    // inner exception.
                    installPackArray = (InstallPackArray)deserializer.Deserialize(input);
                }
                catch (System.Exception ex)
                {
                    input.Close();
                    throw new ApplicationException(Properties.Resources.CanNotGetRequiredDataFromServer, ex);
                }

                try
                {
                    foreach (InstallPack plugin in installPackArray.products)
                    {
                        plugins.Add(PluginUpdateConversion(plugin));
                    }
                }
                finally
                {
                    // The stream is closed whether or not a conversion throws.
                    input.Close();
                }
            }
            return plugins;
        }

        private static InstallPack PluginUpdateConversion(InstallPack plugin)
        {
            string url = plugin.URL;
            if (url != null)
            {
                plugin.URL = Utility.HttpUrlDecode(url.Trim());
            }

            url = plugin.DocumentURL;
            if (url != null)
            {
                plugin.DocumentURL = Utility.HttpUrlDecode(url.Trim());
            }

            url = plugin.LogoURL;
            if (url != null)
            {
                plugin.LogoURL = Utility.HttpUrlDecode(url.Trim());
            }

            //check guids
            string guid = plugin.Id != null ? plugin.Id.Trim() : null;
            if (guid != null)
            {
                // The literal text "null", in any letter case, counts as no id.
                if (guid.ToLower().Equals("null"))
                {
                    guid = null;
                }
                else
                {
                    guid = guid.ToUpper().Trim();
                    // A bare 36-character GUID gets braces, e.g. "abcd1234-..." becomes
                    // "{ABCD1234-...}".
                    if (guid.Length == 36)
                    {
                        guid = "{" + guid + "}";
                    }
                }
            }

            // Only a 38-character result is kept; anything else sets Id to null, and the
            // registry-based checks then skip the pack.
            if (guid != null && guid.Length == 38)
            {
                plugin.Id = guid;
            }
            else
            {
                plugin.Id = null;
            }

            // Replaces entries get the same upper-casing and bracing; entries that do not end up
            // 38 characters long are left out of the new list.
            List<string> removeids = new List<string>();
            foreach (string str in plugin.Replaces)
            {
                guid = str.ToUpper().Trim();
                if (guid.Length == 36)
                {
                    guid = "{" + guid + "}";
                }
                if (guid.Length == 38)
                {
                    removeids.Add(guid);
                }
            }
            plugin.Replaces = removeids;

            return plugin;
        }
    }
}
