/*
 * Hosts a WPF WebBrowser inside the WebBrowserArea panel and turns the page it loads into an
 * editable HTML document. CreateWebBrowser replaces any earlier browser, wires its events and
 * silences script errors. It then renders either an embedded HTML resource or a URL. When loading
 * finishes, completed takes the document, switches designMode on and stores it in
 * Format.htmlDocument, so that code and this control work on the same document. The static helpers
 * read images from the clipboard in several formats, convert between GDI+ Bitmap and WPF
 * BitmapSource, and save a BitmapSource as PNG.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using mshtml;
using Caldaria.WorkOrganizer.UserInterface.Common.UserControls.Editor.Backend;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.Editor.Frontend
{
    /// <summary>
    /// Interaktionslogik für WpfWebBrowser.xaml
    /// </summary>
    public partial class WpfWebBrowser : UserControl
    {
        /// <summary>
        /// Replaced on every CreateWebBrowser call and again in completed; it stays null until a
        /// browser has produced an HTMLDocument.
        /// </summary>
        public HTMLDocument htmlDocument;
        public WebBrowser webBrowser;
        bool controlDown = false;
        /// <summary>
        /// Static, so every instance of the control shares the last key recorded by
        /// WbbHTMLeMail_PreviewKeyDown.
        /// </summary>
        private static Key _previewKey;

        public WpfWebBrowser()
        {
            InitializeComponent();
        }
        public void CreateWebBrowser(string url)
        {
            if (webBrowser != null)
            {
                // The completed handler is detached before disposal so the old browser no longer
                // triggers it once it is removed from the panel.
                webBrowser.LoadCompleted -= new LoadCompletedEventHandler(completed);
                webBrowser.Dispose();
                WebBrowserArea.Children.Remove(webBrowser);
            }
            if (htmlDocument != null)
            {
                // Clears the previous document's content before the new browser takes over.
                htmlDocument.clear();
            }
            webBrowser = new WebBrowser();
            webBrowser.LoadCompleted += new LoadCompletedEventHandler(completed);
            webBrowser.PreviewKeyDown += new KeyEventHandler(WbbHTMLeMail_PreviewKeyDown);
            webBrowser.Loaded += new RoutedEventHandler(WebBrowser_Loaded);
            WebBrowserArea.Children.Add(webBrowser);
            // If the private ActiveX field does not exist or has no value yet, HideScriptErrors
            // returns without changing anything.
            HideScriptErrors(webBrowser, true);
            // A null or empty url falls back to the editor's embedded blank template.
            if (url == "" || url == null)
            {
                var str = ReadResource("NewHtmlContentForEditor111.html");
                webBrowser.NavigateToString(str);
                // NavigateToString loads asynchronously, so Document may not yet be the new page
                // here; the null check guards designMode, and completed sets htmlDocument again
                // once loading has finished.
                htmlDocument = webBrowser.Document as HTMLDocument;
                if (htmlDocument != null)
                    htmlDocument.designMode = "On";
                Format.htmlDocument = htmlDocument;
            }
            else
            {
                // designMode is not set on this path; the completed handler turns it on after the
                // page has loaded.
                webBrowser.Navigate(url);
                htmlDocument = webBrowser.Document as HTMLDocument;
                Format.htmlDocument = htmlDocument;
            }
        }

        private void WebBrowser_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void WebBrowser_Navigated(object sender, NavigationEventArgs e)
        {
        }
        void WebBrowser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // Inserts a fixed HTML fragment at the current selection through a text range's
            // pasteHTML.
            dynamic selection = htmlDocument.selection.createRange();
            selection.pasteHTML($@"<br>ddfdf<br></br><br>");
        }
        void WebBrowser_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The mask test only requires Ctrl to be held, so Ctrl+Shift+C also matches.
            if (e.Key == Key.C && (Keyboard.Modifiers & (ModifierKeys.Control)) == (ModifierKeys.Control))
            {
                if (htmlDocument != null)
                {
                    BitmapSource img = null;
                    if (System.Windows.Clipboard.ContainsImage())
                    {
                        img = System.Windows.Clipboard.GetImage();
                    }
                    StringCollection filePaths = null;
                    if (System.Windows.Clipboard.ContainsFileDropList())
                    {
                        filePaths = System.Windows.Clipboard.GetFileDropList();
                    }
                    dynamic selection = htmlDocument.selection.createRange();
                    // The inserted img tag uses the literal alt and src strings shown, whatever
                    // the clipboard holds.
                    selection.pasteHTML($@"<img alt=""{"ImageName"}"" src=""{"link to image "}"">");
                }
            }
        }

        private void WbbHTMLeMail_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Records every key before the browser handles it; the Ctrl+V and T branches take no
            // action.
            _previewKey = e.Key;
            if (e.Key == Key.V && (Keyboard.Modifiers & (ModifierKeys.Control)) == (ModifierKeys.Control))
            {
            }
            if (e.Key == Key.T)
            {
            }
        }

        /// <summary>
        /// Returns an ImageSource object that represents what's stored on the 
        /// clipboard (if it contains an image) or null (otherwise).
        /// </summary>
        public static ImageSource GetImageSource()
        {
            if (!System.Windows.Clipboard.ContainsImage())
                return null;

            var dataObj = System.Windows.Clipboard.GetDataObject();
            //note that we pass 'true' here to ensure we get the original, 
            //converted data, not the auto-convert data from the clipboard.
            //otherwise (if we didn't pass true), we will lose the alpha information.
            var formats = dataObj.GetFormats(true);
            // Only the first format the clipboard reports is compared with Bitmap; the Mozilla
            // marker is searched in the whole list.
            var format = formats[0];

            // Note: use System.Windows.Clipboard to deserialize if the image 
            // was stored as a WPF object, as in this case GDI+ will not be 
            // able to deserialize it!

            if (format == System.Windows.DataFormats.Bitmap 
                || formats.Contains("text/_moz_htmlinfo"))
            {
                return System.Windows.Clipboard.GetImage();
            }

            //Try to get the image from the clipboard. (This fails if the image
            //was placed in the clipboard as a WPF object, likely with the 
            //Clipboard.SetImage method overload accepting an object)
            using (var bitmap = GetImage())
            {
                // GetImage returns null on any exception, so this covers failed reads as well as
                // an empty clipboard.
                if (bitmap == null)
                    return null;

                return ConvertBitmap(bitmap);
            }
        }

        /// <summary>
        /// Returns the image on the clipboard as a System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap GetImage()
        {
            // Formats are tried in order: PNG first, which keeps alpha; then Bitmap or the Mozilla
            // marker through WPF; then a serialized System.Drawing.Bitmap; and last the WinForms
            // clipboard. Any exception yields null.
            try
            {
                var dataObj = System.Windows.Clipboard.GetDataObject();
                var formats = dataObj.GetFormats(true);
                if (formats == null || formats.Length == 0)
                    return null;

                var format = formats[0];

                if (formats.Contains("PNG"))
                {
                    using (MemoryStream ms = (MemoryStream) dataObj.GetData("PNG"))
                    {
                        ms.Position = 0;
                        // A GDI+ Bitmap built from a stream needs that stream for its whole
                        // lifetime, so a copy is returned and the stream can be disposed.
                        using (var tmp = new System.Drawing.Bitmap(ms))
                            return new System.Drawing.Bitmap(tmp);
                    }
                }

                if (format == System.Windows.DataFormats.Bitmap ||
                    formats.Contains("text/_moz_htmlinfo"))
                {
                    BitmapSource source = System.Windows.Clipboard.GetImage();
                    return BitmapFromSource(source);
                }

                if (formats.Contains("System.Drawing.Bitmap"))
                {
                    // If the stored object is not a Bitmap, the cast throws and the catch returns
                    // null.
                    System.Drawing.Bitmap bitmap = (System.Drawing.Bitmap) dataObj.GetData("System.Drawing.Bitmap");
                    return bitmap;
                }

                // The as cast returns null when the WinForms clipboard holds a non-Bitmap image or
                // no image.
                return System.Windows.Forms.Clipboard.GetImage() as System.Drawing.Bitmap;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// BitmapSource To GDI+ Bitmap
        /// </summary>
        public static System.Drawing.Bitmap BitmapFromSource(BitmapSource bitmapsource)
        {
            System.Drawing.Bitmap bitmap;
            using (var outStream = new MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapsource));
                enc.Save(outStream);
                using (var tmp = new System.Drawing.Bitmap(outStream))
                    bitmap = new System.Drawing.Bitmap(tmp);
            }

            return bitmap;
        }

        /// <summary>
        /// Converts a System.Drawing.Bitmap into a WPF BitmapSource.
        /// 
        /// Uses GDI+ Interop
        /// </summary>
        public static BitmapSource ConvertBitmap(System.Drawing.Bitmap source)
        {
            // GetHbitmap creates a GDI handle that the caller owns; the finally block frees it
            // with DeleteObject even if the conversion throws.
            IntPtr hBitmap = source.GetHbitmap();
            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                    hBitmap,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public static void SaveClipboardImageToFile(BitmapSource image, string filePath)
        {
            BitmapEncoder encoder = new PngBitmapEncoder();

            encoder.Frames.Add(BitmapFrame.Create(image));

            // FileMode.CreateNew throws an IOException if the file already exists, so an existing
            // file is never overwritten.
            using (var stream = new FileStream(filePath, FileMode.CreateNew))
            {
                encoder.Save(stream);
            }
        }

        /// <summary>
        /// Maps a virtual key code to a one-character string and returns null for any other key.
        /// Keypad codes 96–105 become digits, for example 97 − 48 = 49, which is '1'. Letter codes
        /// 65–90 are lower-cased by adding 32, for example 65 becomes 'a', but only when neither
        /// Caps Lock nor Shift is active. Digit codes 48–57 are returned as they are, whatever
        /// Shift is.
        /// </summary>
        private string getCharDown(int Value) //Value = Char
        {
            bool CapsLock = System.Windows.Forms.Control.IsKeyLocked(System.Windows.Forms.Keys.Capital);
            bool Shift = (System.Windows.Input.Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;

            if (Value > 95 && Value < 106) //Numbers (Keypad)
			{
                return ((char)(Value - 48)).ToString();
			}

            if (Value > 64 && Value < 91)//A - Z
			{
                if (!CapsLock && !Shift) //Neither CAPSLOCK nor SHIFT active - lower case
                    return ((char)(Value + 32)).ToString();
                else
                    return ((char)Value).ToString();
			}
            if (Value > 47 && Value < 58) //Numbers
                return ((char)Value).ToString();

            return null;
        }
        #region func
        /// <summary>
        /// Runs after each finished load of the current browser and publishes the document to
        /// Format before turning on editing and giving it focus. It assumes Document is an
        /// HTMLDocument.
        /// </summary>
        private void completed(object sender, System.Windows.Navigation.NavigationEventArgs e)
{
	htmlDocument = webBrowser.Document as HTMLDocument;
    Format.htmlDocument = htmlDocument;
    htmlDocument.designMode = "On";
	htmlDocument.focus();
}
public static void HideScriptErrors(WebBrowser wb, bool Hide)
{
	// Reads the private ActiveX field of the WPF WebBrowser through reflection, then sets the COM
	// Silent property by late binding to suppress script error dialogs.
	FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
	if (fiComWebBrowser == null)
	{
		return;
	}
	object objComWebBrowser = fiComWebBrowser.GetValue(wb);
	if (objComWebBrowser == null)
	{
		return;
	}
	objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { Hide });
}
public string ReadResource(string name)
{
	Assembly assembly = Assembly.GetExecutingAssembly();
	string resourcePath = name;
	// Matching by suffix avoids hard-coding the namespace prefix of the resource name; Single
	// throws if no name, or more than one name, ends with the given text.
	resourcePath = assembly.GetManifestResourceNames().Single(str => str.EndsWith(name));
	using (Stream stream = assembly.GetManifestResourceStream(resourcePath))
	using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
	{
		return reader.ReadToEnd();
	}
}
#endregion
    }

}
