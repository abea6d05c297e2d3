/*
 * Maps shortcut names to destination paths in a Hashtable that is persisted as key:value lines in
 * Links.txt, a path relative to the working directory. Entries come from Add or LoadHashtable.
 * TranslateNetworkShortcut lower-cases its input, optionally reduces it to the file name, and
 * returns the mapped path, the input itself or an empty string.
 */
namespace Moose
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class LinkTranslator
    {
        /// <summary>
        /// Lookups lower-case their input, so only lower-case keys can match.
        /// </summary>
        public Hashtable m_tableLinks = new Hashtable();

        public LinkTranslator()
        {
        }

        public LinkTranslator(bool bLoadTable)
        {
            this.m_tableLinks.Clear();
            if (bLoadTable)
            {
                this.LoadHashtable();
            }
        }

        public void Add(string sSourceLnk, string sDestPath)
        {
            // A null name throws, and a repeated name makes Hashtable.Add throw ArgumentException.
            this.m_tableLinks.Add(sSourceLnk.ToLower(), sDestPath);
        }

        public void PopulateDummyHashtable()
        {
            this.m_tableLinks.Clear();
            this.m_tableLinks.Add("shortcut to var art.lnk", @"C:\stuff\mp3s\Var Art");
            this.m_tableLinks.Add("x.lnk", @"C:\stuff\mp3s\X");
            this.SaveHashtable();
        }

        /// <summary>
        /// Writes each entry as one key:value line, and any exception is swallowed silently.
        /// </summary>
        public void SaveHashtable()
        {
            try
            {
                using (StreamWriter stream = new StreamWriter("Links.txt"))
                {
                    IDictionaryEnumerator enumerator = this.m_tableLinks.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        stream.WriteLine(enumerator.Key + ":" + enumerator.Value);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dump()
        {
            try
            {
                IDictionaryEnumerator enumerator = this.m_tableLinks.GetEnumerator();
                while (enumerator.MoveNext())
                {
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns true whether or not reading succeeded. If Links.txt can't be opened, the table
        /// keeps its old contents, because the clear happens only after opening.
        /// </summary>
        public bool LoadHashtable()
        {
            try
            {
                using (StreamReader reader = new StreamReader("Links.txt"))
                {
                    this.m_tableLinks.Clear();
                    while (true)
                    {
                        string sLine = reader.ReadLine();
                        if (sLine == null)
                        {
                            break;
                        }
                        // Splits at the first colon, so "a.lnk : x:y" gives key "a.lnk" and value
                        // "x:y" after trimming. Lines with no colon, or one at position 0, are
                        // skipped.
                        if (sLine.IndexOf(":") > 0)
                        {
                            string sSourceLnk = sLine.Substring(0, sLine.IndexOf(":"));
                            string sDestPath = sLine.Substring(sLine.IndexOf(":") + 1);
                            sSourceLnk = sSourceLnk.Trim();
                            sDestPath = sDestPath.Trim();
                            // A repeated key throws, which ends loading through the catch with
                            // only the earlier lines kept.
                            this.m_tableLinks.Add(sSourceLnk, sDestPath);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return true;
        }

        public string TranslateNetworkShortcut(string sInput)
        {
            return this.TranslateNetworkShortcut(sInput, false, false);
        }

        public string TranslateNetworkShortcut(string sInput, bool bReturnInputIfNoMatch, bool bJustCheckFilename)
        {
            string key = sInput.ToLower();
            if (bJustCheckFilename)
            {
                try
                {
                    char[] trimChars = new char[] { '/', '\\' };
                    // "C:\Links\X.lnk" lowers to "c:\links\x.lnk", whose last separator is at
                    // index 8, so the key becomes "x.lnk". A separator at index 0 is not stripped,
                    // so "/x.lnk" is looked up whole.
                    int nLastSeparator = key.LastIndexOfAny(trimChars);
                    if (nLastSeparator > 0)
                    {
                        key = key.Substring(nLastSeparator + 1);
                    }
                }
                catch
                {
                    MooseOptions.AddToLog("EXCEPTION: TranslateNetworkShortcut - (" + sInput + ")");
                }
            }
            if (this.m_tableLinks.ContainsKey(key))
            {
                return (string) this.m_tableLinks[key];
            }
            if (bReturnInputIfNoMatch)
            {
                return sInput;
            }
            return "";
        }
    }
}
