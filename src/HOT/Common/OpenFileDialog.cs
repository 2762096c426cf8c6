/*
 * Shows the native Windows open and save file dialogs through P/Invoke into comdlg32. OpenFileName
 * is laid out sequentially so it can be passed as the request block those functions read and fill
 * in. OpenFileDlg builds that block with a filter for one extension and fixed-size buffers, calls
 * the native function, and returns the chosen path, or an empty string when the call returns
 * false.
 */
using System;
using System.Runtime.InteropServices;

namespace HOT.Common
{
    public class LocalDialog
    {
        /// <summary>
        /// CharSet.Auto picks the export whose character width matches how the string fields of
        /// OpenFileName are marshaled.
        /// </summary>
        [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
        public static extern bool GetOpenFileName([In, Out] OpenFileName ofn);

        [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
        public static extern bool GetSaveFileName([In, Out] OpenFileName ofn);

        public static bool GetOFN([In, Out] OpenFileName ofn)
        {

            return GetOpenFileName(ofn);
        }

        public static bool GetSFN([In, Out] OpenFileName ofn)
        {

            return GetSaveFileName(ofn);
        }
    }

    /// <summary>
    /// Field order and types must match the native structure exactly, since it is marshaled by
    /// position; reordering or removing a field would break the call.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public class OpenFileName
    {
        /// <summary>
        /// Must hold the marshaled size of this class; OpenFile and SaveFile set it with
        /// Marshal.SizeOf before each call.
        /// </summary>
        public int structSize = 0;
        public IntPtr dlgOwner = IntPtr.Zero;
        public IntPtr instance = IntPtr.Zero;
        public String filter = null;
        public String customFilter = null;
        public int maxCustFilter = 0;
        public int filterIndex = 0;
        public String file = null;
        public int maxFile = 0;
        public String fileTitle = null;
        public int maxFileTitle = 0;
        public String initialDir = null;
        public String title = null;
        public int flags = 0;
        public short fileOffset = 0;
        public short fileExtension = 0;
        public String defExt = null;
        public IntPtr custData = IntPtr.Zero;
        public IntPtr hook = IntPtr.Zero;
        public String templateName = null;
        public IntPtr reservedPtr = IntPtr.Zero;
        public int reservedInt = 0;
        public int flagsEx = 0;
    }

    public class OpenFileDlg
    {

        public static string OpenFile(string filetype = "hms")
        {
            OpenFileName ofn = new OpenFileName();

            ofn.structSize = Marshal.SizeOf(ofn);
            if (!string.IsNullOrEmpty(filetype))
                ofn.filter = "文件(*." + filetype + ")\0*." + filetype + "\0";
            // A zero-filled 256-character buffer receives the selected path, and maxFile tells the
            // dialog how much room it has.
            ofn.file = new string(new char[256]);
            ofn.maxFile = ofn.file.Length;
            ofn.fileTitle = new string(new char[64]);
            ofn.maxFileTitle = ofn.fileTitle.Length;
            ofn.title = "选择文件";
            // Four option bits are combined; the save dialog below uses the same set plus
            // 0x00000002.
            ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000008;

            if (LocalDialog.GetOpenFileName(ofn))
            {
                return ofn.file;
            }
            // Cancel and failure both return an empty string, so callers test for that rather than
            // for null.
            return string.Empty;
        }

        public static string SaveFile(string filetype = "hms")
        {
            OpenFileName ofn = new OpenFileName();
            ofn.structSize = Marshal.SizeOf(ofn);
            if (!string.IsNullOrEmpty(filetype))
                ofn.filter = "文件(*." + filetype + ")\0*." + filetype + "\0";
            ofn.file = new string(new char[256]);
            ofn.maxFile = ofn.file.Length;
            ofn.fileTitle = new string(new char[64]);
            ofn.maxFileTitle = ofn.fileTitle.Length;
            ofn.title = "选择文件";
            ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000002 | 0x00000008;

            if (LocalDialog.GetSaveFileName(ofn))
            {
                return ofn.file;
            }
            return string.Empty;
        }
    }
}
