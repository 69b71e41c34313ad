// Stand-in for DevExpress (commercial, not served by any registry): DevExpress.Utils, Menu, Images,
// LookAndFeel and Skins, written on System.Windows.Forms with only the members the designer uses.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public class AppearanceObject
    {
        internal event EventHandler Changed;
        private Font font;
        public Font Font
        {
            get { return font; }
            set { font = value; if (Changed != null) Changed(this, EventArgs.Empty); }
        }
    }

    public class SerializableAppearanceObject : AppearanceObject
    {
    }

    public class SuperToolTip
    {
    }

    public class KeyShortcut
    {
        public Keys Key;
        public KeyShortcut(Keys key) { Key = key; }
    }

    /// <summary>Serialised image strip of an ImageCollection; the stand-in carries the images themselves.</summary>
    [Serializable]
    public class ImageCollectionStreamer
    {
        public List<Image> Images = new List<Image>();
    }

    public class ImageCollectionImages
    {
        internal readonly List<Image> List = new List<Image>();
        internal readonly Dictionary<int, string> Keys = new Dictionary<int, string>();

        /// <summary>Names an image; an index past the end is filled with blank images first.</summary>
        public void SetKeyName(int index, string name)
        {
            while (List.Count <= index)
                List.Add(Images.ImageResourceCache.Blank());
            Keys[index] = name;
        }

        internal Image this[int index]
        {
            get { return index >= 0 && index < List.Count ? List[index] : null; }
        }

        internal int Count { get { return List.Count; } }
    }

    public class ImageCollection : Component, ISupportInitialize
    {
        private readonly ImageCollectionImages images = new ImageCollectionImages();

        public ImageCollection(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        public ImageCollectionImages Images { get { return images; } }

        /// <summary>The resources may hold no strip: null leaves the collection as it is.</summary>
        public ImageCollectionStreamer ImageStream
        {
            set
            {
                if (value != null)
                    images.List.AddRange(value.Images);
            }
        }

        public void InsertGalleryImage(string imageName, string galleryPath, Image image, int index)
        {
            index = Math.Max(0, Math.Min(index, images.List.Count));
            images.List.Insert(index, image ?? DevExpress.Images.ImageResourceCache.Blank());
            images.Keys[index] = imageName;
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public DXMenuItem(string caption, object tag)
        {
            Caption = caption;
            Tag = tag;
            Visible = true;
        }
        public string Caption { get; set; }
        public object Tag { get; private set; }
        public Image Image { get; internal set; }
        public bool Visible { get; set; }
    }

    public class DXMenuItemCollection : List<DXMenuItem>
    {
    }

    public class DXPopupMenu
    {
        private readonly DXMenuItemCollection items = new DXMenuItemCollection();
        public DXMenuItemCollection Items { get { return items; } }
    }
}

namespace DevExpress.Images
{
    /// <summary>The gallery's art is not available: every path gives a blank 16x16 placeholder.</summary>
    public class ImageResourceCache
    {
        private static readonly ImageResourceCache instance = new ImageResourceCache();
        public static ImageResourceCache Default { get { return instance; } }

        public Image GetImage(string path)
        {
            return Blank();
        }

        internal static Image Blank()
        {
            return new Bitmap(16, 16);
        }
    }
}

namespace DevExpress.LookAndFeel
{
    /// <summary>There is no skin engine to drive; the chosen skin name is kept.</summary>
    public class UserLookAndFeel
    {
        private static readonly UserLookAndFeel instance = new UserLookAndFeel();
        public static UserLookAndFeel Default { get { return instance; } }
        public string SkinName { get; private set; }
        public void SetSkinStyle(string skinName) { SkinName = skinName; }
    }
}

namespace DevExpress.Skins
{
    public class SkinManager
    {
        public static bool FormSkinsEnabled { get; private set; }
        public static void EnableFormSkins() { FormSkinsEnabled = true; }
    }
}
