// Stand-in for the Excel interop (Microsoft.Office.Interop.Excel) as Log.SaveToExcel calls it: there is no Excel here, so starting the application throws.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            // The interop starts an Excel process here, but this stub always throws a
            // COMException, as if Excel were not installed.
            throw new COMException("Excel is not installed.");
        }

        public bool Visible { get; set; }
        public bool DisplayAlerts { get; set; }
        public Workbooks Workbooks { get; private set; }
        public object ActiveSheet { get; private set; }

        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        public object Add(object template)
        {
            return null;
        }

        public object Open(string fileName, params object[] options)
        {
            return null;
        }
    }

    public interface _Worksheet
    {
        Range Cells { get; }
        Range Columns { get; }
        Range Range { get; }
        Range UsedRange { get; }
        void SaveAs(string fileName, params object[] options);
    }

    public class Range
    {
        public Range this[object first, object second]
        {
            get { return this; }
        }

        public Font Font { get; private set; }
        public Range Rows { get { return this; } }
        public int Count { get { return 0; } }
        public object Value2 { get; set; }

        public object AutoFit()
        {
            return null;
        }
    }

    public class Font
    {
        public object Color { get; set; }
    }
}
