// Writes the embedded resources of Moose (the .resources files the forms' designers load through
// ComponentResourceManager, the Properties.Resources images, App.ico and the rating stars).
// No original art exists in the repository, so every image is a blank placeholder of the size its user expects.
// Run by src/Resources/make-resources (mcs + mono); its output files are committed next to this file.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

class MakeResources
{
    static string m_sDir;

    static Bitmap Blank(int w, int h)
    {
        Bitmap bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb);
        using (Graphics g = Graphics.FromImage(bmp))
            g.Clear(Color.Transparent);
        return bmp;
    }

    static Bitmap Plain(int w, int h, Color col)
    {
        Bitmap bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb);
        using (Graphics g = Graphics.FromImage(bmp))
            g.Clear(col);
        return bmp;
    }

    // A 16x16 32bpp icon, fully transparent (ICONDIR + ICONDIRENTRY + BITMAPINFOHEADER + XOR + AND mask)
    static byte[] BlankIconBytes()
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter w = new BinaryWriter(ms);
        int nSize = 40 + 16 * 16 * 4 + 16 * 4;
        w.Write((short)0); w.Write((short)1); w.Write((short)1);
        w.Write((byte)16); w.Write((byte)16); w.Write((byte)0); w.Write((byte)0);
        w.Write((short)1); w.Write((short)32); w.Write(nSize); w.Write(6 + 16);
        w.Write(40); w.Write(16); w.Write(32); w.Write((short)1); w.Write((short)32);
        w.Write(0); w.Write(16 * 16 * 4); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
        w.Write(new byte[16 * 16 * 4]);
        for (int i = 0; i < 16 * 4; i++) w.Write((byte)0xFF);
        w.Flush();
        return ms.ToArray();
    }

    // Mono cannot serialise a fresh ImageListStreamer (image_size stays 0 and GDI+ fails),
    // so fill in the fields it writes from before handing it to the ResourceWriter.
    static ImageListStreamer Streamer(int nCount, int w, int h)
    {
        ImageList list = new ImageList();
        list.ColorDepth = ColorDepth.Depth32Bit;
        list.ImageSize = new Size(w, h);
        Image[] images = new Image[nCount];
        for (int i = 0; i < nCount; i++)
        {
            images[i] = Blank(w, h);
            list.Images.Add(images[i]);
        }
        ImageListStreamer streamer = list.ImageStream;
        Type t = typeof(ImageListStreamer);
        BindingFlags bf = BindingFlags.Instance | BindingFlags.NonPublic;
        FieldInfo fImages = t.GetField("images", bf);
        if (fImages != null)
        {
            fImages.SetValue(streamer, images);
            t.GetField("image_size", bf).SetValue(streamer, new Size(w, h));
            t.GetField("back_color", bf).SetValue(streamer, Color.Transparent);
        }
        return streamer;
    }

    static void Write(string sName, Dictionary<string, object> entries)
    {
        using (ResourceWriter rw = new ResourceWriter(Path.Combine(m_sDir, sName)))
        {
            List<string> keys = new List<string>(entries.Keys);
            keys.Sort(StringComparer.Ordinal);
            foreach (string key in keys)
                rw.AddResource(key, entries[key]);
        }
    }

    static void Main(string[] args)
    {
        m_sDir = args.Length > 0 ? args[0] : ".";
        byte[] icon = BlankIconBytes();
        File.WriteAllBytes(Path.Combine(m_sDir, "App.ico"), icon);
        Icon appIcon = new Icon(new MemoryStream(icon));

        Dictionary<string, object> e = new Dictionary<string, object>();
        foreach (string s in new string[] { "Close", "Tray", "Restore", "Min", "Max", "Dock" })
            e["buttonNew" + s + ".Image"] = Blank(16, 16);
        e["buttonNewUndock.Image"] = Blank(12, 12);
        e["buttonNewMiniClose.Image"] = Blank(12, 12);
        e["$this.Icon"] = appIcon;
        Write("Moose.MooseBaseForm.resources", e);

        e = new Dictionary<string, object>();
        e["imageListView.ImageStream"] = Streamer(6, 16, 16);
        e["imageListTransp.ImageStream"] = Streamer(11, 16, 16);
        e["imageListButtons.ImageStream"] = Streamer(9, 16, 16);
        e["buttonLibrary2.Image"] = Blank(16, 16);
        e["buttonVolUp.Image"] = Blank(32, 32);
        e["buttonVolDown.Image"] = Blank(32, 32);
        foreach (string s in new string[] { "Pause3", "Play3", "Next3", "Previous3", "Power3", "Stop3", "Popcorn4" })
            e["button" + s + ".Image"] = Blank(24, 24);
        e["$this.Icon"] = appIcon;
        Write("Moose.NowPlayingForm.resources", e);

        e = new Dictionary<string, object>();
        e["$this.Icon"] = appIcon;
        Write("Moose.ToastForm.resources", e);

        e = new Dictionary<string, object>();
        e["imageList.ImageStream"] = Streamer(32, 16, 16);
        Write("Moose.LibraryTreeControl.resources", e);

        e = new Dictionary<string, object>();
        e["toolStripButtonNext.Image"] = Blank(16, 16);
        e["toolStripButtonPrevious.Image"] = Blank(16, 16);
        Write("Moose.LibraryCoverChooser.resources", e);

        e = new Dictionary<string, object>();
        e["New_Moose_Icon_16"] = Blank(16, 16);
        e["media_play16"] = Blank(16, 16);
        foreach (string s in new string[] { "mute1a", "speaker0a", "speaker1a", "speaker2a", "speaker3a" })
            e[s] = Blank(15, 17);
        e["up"] = Blank(16, 16);
        e["down"] = Blank(16, 16);
        Write("Moose.Properties.Resources.resources", e);

        // rating stars: a set star and an unset star, plain squares so a rating stays readable
        Plain(12, 12, Color.Gold).Save(Path.Combine(m_sDir, "star3a12.png"), ImageFormat.Png);
        Plain(12, 12, Color.FromArgb(90, Color.Gray)).Save(Path.Combine(m_sDir, "star3b12.png"), ImageFormat.Png);
    }
}
