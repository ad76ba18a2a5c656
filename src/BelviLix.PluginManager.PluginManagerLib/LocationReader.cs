/*
 * Loads the update locations for one program family and lets callers look them up by name.
 * ReadLocations takes the list URL from the registry, falls back to a built-in default, and can
 * redirect it to localhost. It then parses an XML document of Location elements. For each
 * Location, only the update lists of the Program whose name equals PlatformProgram are kept.
 * Program must be set before ReadLocations is called. GetLocation and GetLocations see only what
 * the last ReadLocations loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using Microsoft.Win32;
using BelviLix.PluginManager.PluginManagerLib.Constants;

namespace BelviLix.PluginManager.PluginManagerLib
{
    public class LocationReader
    {
        /// <summary>
        /// Replaced on every ReadLocations call, and empty until the first one.
        /// </summary>
        IList<Location> locations = new List<Location>();

        public string Program { get; set; }
        public string PlatformProgram
        {
            get
            {
                // The "aca" test is case-sensitive while the "autocad" test ignores case; every
                // other value, including an empty string, maps to ProgramName.BelviLixForRevit.
                if (Program.Contains("aca") || Program.ToLower().Contains("autocad"))
                {
                    return ProgramName.BelviLixForAutoCAD;
                }
                return ProgramName.BelviLixForRevit;
            }
        }

        public void ReadLocations()
        {
            if (Program == null)
            {
                throw new ApplicationException(Properties.Resources.ProgramNameNotInitialized);
            }

            locations = new List<Location>();

            RegistryKey regkey = Registry.LocalMachine;
            RegistryKey subregkey = regkey.OpenSubKey(Commons.CheckForUpdatesRegKey);
            String url = null;
            if (subregkey != null)
            {
                // A value found in the registry wins. GetValue returns the default when the value
                // is missing, and the cast throws if the stored value is not a string.
                url = (String)subregkey.GetValue(Commons.LocationListURLRegValue, Commons.LocationListURLDefault);
                subregkey.Close();
            }

            // Reached when the registry key does not exist.
            if (url == null)
            {
                url = Commons.LocationListURLDefault;
            }

            if (Commons.UseLocalDevelopmentServer)
            {
                url = "http://localhost" + new Uri(Commons.LocationListURLDefault).AbsolutePath;
            }

            ReadLocationsFromUrl(url);
        }

        /// <summary>
        /// Exact, case-sensitive name match; returns null when no location matches.
        /// </summary>
        public Location GetLocation(string name)
        {
            foreach (Location location in locations)
            {
                if (location.Name.Equals(name))
                {
                    return location;
                }
            }
            return null;
        }

        public List<string> GetLocations()
        {
            List<string> returnValue = new List<string>();
            foreach (Location location in locations)
            {
                returnValue.Add(location.Name);
            }
            return returnValue;
        }

        /// <summary>
        /// A connection failure becomes ApplicationException with the connect message, and
        /// malformed XML becomes one with the server-data message. Other exceptions pass through.
        /// After the stream is opened, the reader and the stream are closed on every path.
        /// </summary>
        private void ReadLocationsFromUrl(string url)
        {
            WebClient client = new WebClient();
            client.Headers.Add(Commons.UserAgent, Commons.UserAgentValue);
            Stream input = null;
            try
            {
                input = client.OpenRead(url);
            }
            catch (WebException ex)
            {
                throw new ApplicationException(Properties.Resources.CouldNotConnectToServer, ex);
            }
            finally
            {
                client.Dispose();
            }

            XmlReader reader = XmlReader.Create(input);

            try
            {
                if (reader.ReadToFollowing("Locations"))
                {
                    while (reader.ReadToFollowing("Location"))
                    {
                        // ReadSubtree limits the nested reads to this Location, so a Location
                        // missing Name or Program cannot read into the next one.
                        XmlReader subtree = reader.ReadSubtree();

                        if (subtree.ReadToFollowing("Name"))
                        {
                            Location location = new Location();

                            location.Name = subtree.ReadElementContentAsString().Trim();
                            location.ListURLs = ReadProgramUpdateLists(subtree);

                            locations.Add(location);
                        }
                        // Closing the subtree moves the outer reader to the end of this Location,
                        // so the next ReadToFollowing starts after it.
                        subtree.Close();
                    }
                }
            }
            catch (XmlException ex)
            {
                throw new ApplicationException(Properties.Resources.CanNotGetRequiredDataFromServer, ex);
            }
            finally
            {
                reader.Close();
                input.Close();
            }
        }

        /// <summary>
        /// Returns the lists of the first Program whose trimmed ProgramName equals PlatformProgram,
        /// or an empty dictionary when none matches; Program elements after the match are not read.
        /// </summary>
        private Dictionary<string, string> ReadProgramUpdateLists(XmlReader reader)
        {
            Dictionary<string, string> urls = new Dictionary<string, string>();

            while (reader.ReadToFollowing("Program"))
            {
                XmlReader readerSub = reader.ReadSubtree();
                // ProgramName must be the first child element, because ReadToDescendant stops at
                // the first match inside this Program.
                if (readerSub.ReadToDescendant("ProgramName"))
                {
                    if (readerSub.ReadElementContentAsString().Trim().Equals(PlatformProgram))
                    {
                        urls = ReadUpdateLists(readerSub);
                        readerSub.Close();
                        break;
                    }
                }
                readerSub.Close();
            }
            return urls;
        }

        /// <summary>
        /// Reads each List's ListName and the URL sibling that follows it; a List without a URL is
        /// skipped. A repeated ListName makes Dictionary.Add throw an ArgumentException, which the
        /// XmlException handler above does not catch.
        /// </summary>
        private Dictionary<string, string> ReadUpdateLists(XmlReader reader)
        {
            Dictionary<string, string> urls = new Dictionary<string, string>();
            string name = null;
            string url = null;

            while (reader.ReadToFollowing("List"))
            {
                if (reader.ReadToFollowing("ListName"))
                {
                    name = reader.ReadElementContentAsString().Trim();
                    if (reader.ReadToNextSibling("URL"))
                    {
                        url = reader.ReadElementContentAsString().Trim();
                        // URLs are stored decoded, so callers get the same form the pack readers
                        // produce for their links.
                        urls.Add(name, Utility.HttpUrlDecode(url));
                    }
                }
            }
            return urls;
        }

    }
}
