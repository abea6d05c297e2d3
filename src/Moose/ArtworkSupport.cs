using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;

namespace Moose
{
    ///<summary>
    ///Caches the artwork thumbnails of every album in the library and works out their hues (AlbumArtworkColour).
    ///The hues are kept in a small library of their own (artists, albums and hues) beside the thumbnails,
    ///so a rescan of the server's database can reclaim them without fetching the artwork again.
    ///</summary>
    public class ArtworkSupport
    {
        private MooseForm m_frmMain;

        public ArtworkSupport(MooseForm frmMain)
        {
            m_frmMain = frmMain;
        }

        ///<summary>
        ///Goes through every album of the library: reclaims its hue from the hues library and,
        ///unless just reclaiming, caches its artwork (album folder, then server) and works out its hue
        ///</summary>
        ///<param name="bJustReclaimHues">only copy hues from the hues library, fetch no artwork</param>
        ///<param name="bReRequestEvenIfCached">skip the cached thumbnails and request the artwork again</param>
        public void CacheAllArtwork(bool bJustReclaimHues, bool bReRequestEvenIfCached)
        {
            Library lib = MooseForm.Library;
            if (lib == null)
            {
                MooseOptions.AddToLog("CacheAllArtwork: no library");
                return;
            }

            Dictionary<string, Color> hues = new Dictionary<string, Color>();
            Library libHues = LoadHuesLibrary();
            if (libHues != null)
            {
                foreach (Library.Artist artist in libHues.ListArtists)
                {
                    foreach (Library.Album album in artist.ListAlbums)
                    {
                        hues[HueKey(artist.Name, album.Name)] = album.AlbumArtworkColour;
                    }
                }
            }

            if (bReRequestEvenIfCached)
            {
                m_frmMain.ClearCoverBlacklist();
            }

            int nAlbums = 0;
            int nReclaimed = 0;
            int nArtwork = 0;
            foreach (Library.Artist artist in lib.ListArtists)
            {
                foreach (Library.Album album in artist.ListAlbums)
                {
                    nAlbums++;

                    Color colHue;
                    if (album.AlbumArtworkColour.IsEmpty && hues.TryGetValue(HueKey(artist.Name, album.Name), out colHue))
                    {
                        album.AlbumArtworkColour = colHue;
                        nReclaimed++;
                    }

                    if (bJustReclaimHues)
                    {
                        continue;
                    }

                    Color colOld = album.AlbumArtworkColour;
                    if (bReRequestEvenIfCached)
                    {
                        // new artwork, new hue
                        album.AlbumArtworkColour = Color.Empty;
                    }

                    Image image = null;
                    try
                    {
                        image = m_frmMain.GetAlbumImage(album, bReRequestEvenIfCached, true, true);
                    }
                    catch (Exception ex)
                    {
                        MooseOptions.AddToLog("EXCEPTION: CacheAllArtwork - '" + album.Name + "': " + ex.Message);
                    }

                    if (image != null)
                    {
                        nArtwork++;
                        image.Dispose();
                    }
                    else if (album.AlbumArtworkColour.IsEmpty)
                    {
                        album.AlbumArtworkColour = colOld;
                    }
                }
            }

            MooseOptions.AddToLog("CacheAllArtwork: " + nAlbums + " albums, " + nReclaimed + " hues reclaimed, " + nArtwork + " with artwork");

            if (!bJustReclaimHues)
            {
                SaveHuesLibrary(lib);
            }
        }

        ///<summary>
        ///Loads the hues library
        ///</summary>
        ///<returns>the hues library, or null if there is none</returns>
        public Library LoadHuesLibrary()
        {
            string sFile = ArtworkHuesFile();
            if (sFile == "" || !File.Exists(sFile))
            {
                return null;
            }

            try
            {
                return new Library().Load(sFile, null);
            }
            catch (Exception ex)
            {
                MooseOptions.AddToLog("EXCEPTION: LoadHuesLibrary - " + ex.Message);
                return null;
            }
        }

        ///<summary>
        ///Saves the hues of the albums of a library as the hues library
        ///</summary>
        ///<param name="libMain">the library whose hues are kept</param>
        ///<returns>true when saved</returns>
        public bool SaveHuesLibrary(Library libMain)
        {
            string sFile = ArtworkHuesFile();
            if (sFile == "" || libMain == null)
            {
                return false;
            }

            try
            {
                Library libHues = new Library();
                foreach (Library.Artist artist in libMain.ListArtists)
                {
                    Library.Artist artistHues = null;
                    foreach (Library.Album album in artist.ListAlbums)
                    {
                        if (album.AlbumArtworkColour.IsEmpty)
                        {
                            continue;
                        }

                        if (artistHues == null)
                        {
                            artistHues = libHues.AddArtist(artist.Name, artist.ParentDir, artist.DateLastWritten);
                        }
                        Library.Album albumHues = libHues.AddAlbum(artistHues, album.Name, album.DateLastWritten, album.ContentType);
                        albumHues.AlbumArtworkColour = album.AlbumArtworkColour;
                    }
                }

                MooseOptions.AddToLog("SaveHuesLibrary: " + sFile);
                return libHues.Save(sFile);
            }
            catch (Exception ex)
            {
                MooseOptions.AddToLog("EXCEPTION: SaveHuesLibrary - " + ex.Message);
                return false;
            }
        }

        ///<summary>
        ///Writes the hues of the library's albums as XML beside the hues library
        ///</summary>
        public void SaveArtworkHuesXML()
        {
            Library lib = MooseForm.Library;
            string sFile = ArtworkHuesFile();
            if (sFile == "" || lib == null)
            {
                return;
            }

            sFile = Path.ChangeExtension(sFile, ".xml");
            try
            {
                XmlTextWriter writer = new XmlTextWriter(sFile, System.Text.Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("hues");
                foreach (Library.Artist artist in lib.ListArtists)
                {
                    foreach (Library.Album album in artist.ListAlbums)
                    {
                        if (album.AlbumArtworkColour.IsEmpty)
                        {
                            continue;
                        }

                        writer.WriteStartElement("album");
                        writer.WriteAttributeString("artist", artist.Name);
                        writer.WriteAttributeString("name", album.Name);
                        writer.WriteAttributeString("colour", ColorTranslator.ToHtml(Color.FromArgb(album.AlbumArtworkColour.ToArgb())));
                        writer.WriteAttributeString("hue", album.AlbumArtworkColour.GetHue().ToString(System.Globalization.CultureInfo.InvariantCulture));
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Close();
            }
            catch (Exception ex)
            {
                MooseOptions.AddToLog("EXCEPTION: SaveArtworkHuesXML - " + ex.Message);
            }
        }

        ///<summary>
        ///The hues library's file, kept with the artwork thumbnails
        ///</summary>
        ///<returns>the filename, or "" if there is no thumbnail folder</returns>
        public string ArtworkHuesFile()
        {
            string sRoot = MooseForm.GetThumbnailFolderRoot();
            if (sRoot == "")
            {
                return "";
            }
            return sRoot + "ArtworkHues.moo";
        }

        private static string HueKey(string sArtist, string sAlbum)
        {
            return sArtist + "\n" + sAlbum;
        }
    }
}
