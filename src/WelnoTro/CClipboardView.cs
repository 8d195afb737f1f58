using System;
using System.Windows.Forms;

namespace WelnoTro
{
    /// <summary>
    ///     Reprenetuje widok w schowku systemowym
    /// </summary>
    [Serializable]
    public class CClipboardView
    {
        /// <summary>
        /// Only the inner XML of the view is carried, so the object stays a plain serializable
        /// string holder.
        /// </summary>
        string _viewBody;

        /// <summary>
        ///      Tresc widoku
        /// </summary>
        public string ViewBody
        {
            get
            {
                return _viewBody;
            }
            set
            {
                _viewBody = value;
            }
        }

        /// <summary>
        ///     Przygotowuje obiekt do wklejenia w schowek
        /// </summary>
        /// <param name="s">Obiekt przedstawiajacy widok</param>
        public CClipboardView(CSnapshotContainer s)
        {
            // Requires the container's MtvXmlNode to be set; the outer element itself is not
            // copied.
            _viewBody = s.MtvXmlNode.InnerXml;
        }

        /// <summary>
        ///     Defaultowy konstruktor
        /// </summary>
        public CClipboardView()
        {

        }

        /// <summary>
        ///     Pobiera widok ze schowka systemowego
        /// </summary>
        /// <returns>Obiekt zawierajacy lokalne widoki</returns>
        public static CClipboardView GetFromClipboard()
        {
            IDataObject oIData = Clipboard.GetDataObject();
            // The type's full name serves as the clipboard format name, so it must match what
            // CopyToClipboard registers.
            string FormatName = typeof(CClipboardView).FullName;

            // Returns null when the clipboard holds no data in this format, or no data object at all.
            if (oIData != null && oIData.GetDataPresent(FormatName))
            {
                return (CClipboardView)oIData.GetData(FormatName);
            }
            return null;
        }

        /// <summary>
        ///     Sprawdza, czy lokalne widoki znajduja sie w schowku systemowym
        /// </summary>
        /// <returns>true, jezeli sa widoki</returns>
        public static bool IsViewInClipboard()
        {
            IDataObject oIData = Clipboard.GetDataObject();
            string FormatName = typeof(CClipboardView).FullName;
            return oIData != null && oIData.GetDataPresent(FormatName);
        }

        /// <summary>
        ///     Kopiuje widok do schowka systemowego
        /// </summary>
        public void CopyToClipboard()
        {
            CClipboardView oView;
            IDataObject oIData;
            DataFormats.Format oFormat;

            oView = this;
            oFormat = DataFormats.GetFormat(typeof(CClipboardView).FullName);

            oIData = new DataObject();
            // Passing false to autoConvert keeps the object available only under this custom
            // format.
            oIData.SetData(oFormat.Name, false, oView);
            // True keeps the data on the clipboard after the application exits, which relies on
            // the class being serializable.
            Clipboard.SetDataObject(oIData, true);
        }
    }
}
