// Stand-in for QUIK's DDE export: pokes tables (a title row, then the rows) to a DDE server in the XlTable format through DDEML (user32.dll).
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace QuikDde
{
    public class QuikDdeExport : IDisposable
    {
        private delegate IntPtr DdeCallback(uint type, uint fmt, IntPtr conv, IntPtr hsz1, IntPtr hsz2, IntPtr data, IntPtr data1, IntPtr data2);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern uint DdeInitializeW(ref uint id, DdeCallback callback, uint cmd, uint reserved);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr DdeCreateStringHandleW(uint id, string text, int codePage);

        [DllImport("user32.dll")]
        private static extern IntPtr DdeConnect(uint id, IntPtr service, IntPtr topic, IntPtr context);

        [DllImport("user32.dll")]
        private static extern IntPtr DdeClientTransaction(byte[] data, uint size, IntPtr conv, IntPtr item, uint fmt, uint type, uint timeout, out uint result);

        [DllImport("user32.dll")]
        private static extern bool DdeDisconnect(IntPtr conv);

        [DllImport("user32.dll")]
        private static extern bool DdeUninitialize(uint id);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern uint RegisterClipboardFormatW(string name);

        private const uint ClientOnly = 0x10;
        private const uint XtypPoke = 0x4090;
        private const int CpWinUnicode = 1200;
        private static readonly Encoding Ansi = Encoding.GetEncoding(1251);
        private readonly DdeCallback _callback = (type, fmt, conv, hsz1, hsz2, data, data1, data2) => IntPtr.Zero;
        private readonly IntPtr _service;
        private readonly uint _format;
        private uint _id;

        public QuikDdeExport(string service = "rbkmdde")
        {
            DdeInitializeW(ref _id, _callback, ClientOnly, 0);
            _service = DdeCreateStringHandleW(_id, service, CpWinUnicode);
            _format = RegisterClipboardFormatW("XlTable");
        }

        /// <summary>Sends the title row and the rows to the topic; false when no server takes the topic or the data.</summary>
        public bool Export(string topic, IList<string> titles, IList<object[]> rows)
        {
            var table = new List<object[]> { titles.Cast<object>().ToArray() };
            table.AddRange(rows);
            var conv = DdeConnect(_id, _service, DdeCreateStringHandleW(_id, topic, CpWinUnicode), IntPtr.Zero);
            if (conv == IntPtr.Zero)
                return false;
            var data = Encode(table, titles.Count);
            var item = DdeCreateStringHandleW(_id, "R1C1:R" + table.Count + "C" + titles.Count, CpWinUnicode);
            var ok = DdeClientTransaction(data, (uint)data.Length, conv, item, _format, XtypPoke, 1000, out _) != IntPtr.Zero;
            DdeDisconnect(conv);
            return ok;
        }

        /// <summary>XlTable: a table block (rows, columns), then runs of cells of one type: numbers as floats, text, blanks, booleans.</summary>
        private static byte[] Encode(List<object[]> rows, int columns)
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            w.Write((ushort)0x10);
            w.Write((ushort)4);
            w.Write((ushort)rows.Count);
            w.Write((ushort)columns);
            var cells = rows.SelectMany(r => Enumerable.Range(0, columns).Select(c => c < r.Length ? r[c] : null)).ToList();
            for (var i = 0; i < cells.Count;)
            {
                var type = TypeOf(cells[i]);
                var run = cells.Skip(i).TakeWhile(c => TypeOf(c) == type).ToList();
                i += run.Count;
                var block = new MemoryStream();
                var b = new BinaryWriter(block);
                if (type == 5)
                    b.Write((ushort)run.Count);
                foreach (var cell in type == 5 ? new List<object>() : run)
                {
                    if (type == 1)
                        b.Write(Convert.ToDouble(cell));
                    else if (type == 3)
                        b.Write((ushort)((bool)cell ? 1 : 0));
                    else
                    {
                        var bytes = Ansi.GetBytes(Convert.ToString(cell)).Take(255).ToArray();
                        b.Write((byte)bytes.Length);
                        b.Write(bytes);
                    }
                }
                w.Write(type);
                w.Write((ushort)block.Length);
                w.Write(block.ToArray());
            }
            return stream.ToArray();
        }

        private static ushort TypeOf(object cell) => cell switch
        {
            null => 5,
            bool _ => 3,
            string _ => 2,
            _ => 1
        };

        public void Dispose()
        {
            DdeUninitialize(_id);
        }
    }
}
