/*
 * Writes a Library to a file as CSV or HTML, walking each artist's albums in ListArtists order.
 * The CSV export writes one line per album. The HTML export writes a fixed header and style block,
 * then a table per album from ExportAlbumAsHTML, with spacer divs after each album and each
 * artist.
 */
namespace Moose
{
	internal class LibraryExporter
	{
		public static void ExportLibraryAsCSV (Library library, string sFilename)
		{
			// Any exception, including failure to create the file, is caught and ignored; a
			// failing album line is skipped so the rest are still written.
			try
			{
				System.IO.FileInfo theFile = new System.IO.FileInfo(sFilename);
				System.IO.StreamWriter sw = theFile.CreateText();
				
				string parentID = "cd";
				foreach (Library.Artist artist in library.ListArtists)
				{
					foreach (Library.Album album in artist)
					{
						try
						{
							// Fields in order: the constant cd, quoted artist name, artist ID,
							// quoted album name, album ID, disc and year.
							sw.WriteLine(parentID + ",\"" + artist.Name + "\"," + artist.ID + ",\"" + album.Name + "\"," + album.ID + "," + album.Disc + "," + album.Year);
						}
						catch
						{
						}
					}
				}
	
				sw.Close();
			}
			catch
			{
			}
		}
		
		public static void ExportLibraryAsHTML (Library library, string sFilename)
		{
			// Unlike the CSV export, exceptions here reach the caller.
			System.IO.FileInfo theFile = new System.IO.FileInfo(sFilename);
			System.IO.StreamWriter sw = theFile.CreateText();
			
			sw.WriteLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD HTML 4.01//EN\">");
			sw.WriteLine("<html>");
			sw.WriteLine("<head>");
			sw.WriteLine("<title>Slimserver Library</title>");
			sw.WriteLine("<style type=\"text/css\">");
			sw.WriteLine("<!--");
			sw.WriteLine(".break1 {margin-top: 2px;margin-bottom: 2px;}");
			sw.WriteLine(".break2 {margin-top: 30px;margin-bottom: 10px;border-top-style: solid;border-top-width: 2px; width:500px;}");
			sw.WriteLine(".albtitle {font-family: Arial, Helvetica, Sans-Serif;font-size: 16pt;font-style: normal; font-weight: bold; padding-left: 10px; padding-top: 5px;}");
			sw.WriteLine(".albartist {font-family: Arial, Helvetica, Sans-Serif;font-size: 10pt;font-style: normal;font-weight: normal;padding-left: 10px;}");
			sw.WriteLine(".albyear {font-family: Arial, Helvetica, Sans-Serif;font-size: 10pt;font-style: normal;font-weight: normal;padding-left: 10px;padding-bottom: 5px;}");
			sw.WriteLine(".albpicture {background-color: #dddddd;border: thin solid;width: 64px;height: 64px;}");
			sw.WriteLine(".alb { background-color: #eeeeee; border: thin solid; width:500px;}");									
			sw.WriteLine("-->");
			sw.WriteLine("</style>");
			sw.WriteLine("</head>");
			
			foreach (Library.Artist artist in library.ListArtists)
			{
				foreach (Library.Album album in artist)
				{
					ExportAlbumAsHTML(album, sw);
	
					sw.WriteLine("<div class=\"break1\"></div>");
				}	
				sw.WriteLine("<div class=\"break2\"></div>");
			}
			sw.WriteLine("Created via <a href=\"http:\\\\www.jukebox.example\\player\\\">Moose</a>");
			sw.WriteLine("</body>");
			sw.WriteLine("</html>");	
			
			sw.Close();
		}
		
		public static void ExportAlbumAsHTML (Library.Album album, System.IO.StreamWriter sw)
		{
			sw.WriteLine("<body>");
			sw.WriteLine("<table class=\"alb\"><tbody><tr>");
			sw.WriteLine("<td rowspan=\"3\" class=\"albpicture\">");
			if (album.HasArtwork)
			{
				// The image source is the name GetSafeFilename builds from the artist and album
				// names with the " - 100.jpg" suffix.
				string sArtworkFilename = MooseForm.GetSafeFilename(album.Artist.Name, album.Name, " - 100.jpg", "");
				sw.WriteLine("<img src=\"" + sArtworkFilename + "\" width=\"64\" height=\"64\" border=\"1\" align=\"middle\">");
			}
			sw.WriteLine("</td>");
			sw.WriteLine("<td class=\"albtitle\">");
			// Names go through MooseForm.ClientEncode before they are written.
			sw.WriteLine(MooseForm.ClientEncode(album.Name));
			sw.WriteLine("</td>");
			sw.WriteLine("</tr><tr>");
			sw.WriteLine("<td class=\"albartist\">");
			sw.WriteLine(MooseForm.ClientEncode(album.Artist.Name));
			sw.WriteLine("</td>");
			sw.WriteLine("</tr><tr>");
			sw.WriteLine("<td class=\"albyear\">");
			// A year of 0 or less is left out; for example, year 1999 and 12 songs produce "1999,
			// 12" followed by " tracks".
			if (album.Year > 0)
			{
				sw.Write(album.Year);
				sw.Write(", ");
			}
			sw.WriteLine(album.ListSongs.Count.ToString());
			// Exactly one song gives the singular "track".
			if (album.ListSongs.Count == 1)
			{
				sw.Write(" track");
			}
			else
			{
				sw.Write(" tracks");
			}
			
			// Disc 0 is treated as no disc number and is not shown.
			if (album.Disc != 0)
			{
				sw.Write(" (Disc " + album.Disc + ")");
			}
			sw.WriteLine("</tr></tbody></table>");
		}
	}
}
