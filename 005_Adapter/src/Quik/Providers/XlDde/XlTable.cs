/*
 * Walks a byte array like a cursor. The constructor reads the table header, and each ReadValue
 * call moves one cell forward. When the current block is used up it loads the next block header,
 * then exposes the cell through ValueType, StringValue and FloatValue until the next call. Once
 * the data is used up, further calls return empty cells instead of reading on.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Adapter.Quik.Providers.XlDde
{
    /// <summary>
    /// Reads a table poked in the XlTable (fast DDE) format: a table block (rows, columns), then blocks of
    /// cells of one type (type, size, data), read cell by cell from the top left, row after row.
    /// </summary>
    internal class XlTable : IDisposable
    {
        public enum BlockType
        {
            Float = 0x01,
            String = 0x02,
            Bool = 0x03,
            Error = 0x04,
            Blank = 0x05,
            Int = 0x06,
            Skip = 0x07,
            Table = 0x10,
            Bad = 0xFF
        }

        /// <summary>
        /// Text cells are single-byte strings decoded with Windows code page 1251.
        /// </summary>
        private static readonly Encoding Ansi = Encoding.GetEncoding(1251);
        private readonly BinaryReader _reader;
        /// <summary>
        /// Bad, together with _blockEnd at the current position, makes the first ReadValue load a
        /// block header.
        /// </summary>
        private BlockType _block = BlockType.Bad;
        private long _blockEnd;
        /// <summary>
        /// Cells left in the current Blank or Skip block; while this is above zero, no new header
        /// is read.
        /// </summary>
        private int _emptyCells;

        public int Rows { get; }
        public int Columns { get; }
        public BlockType ValueType { get; private set; }
        public string StringValue { get; private set; }
        public double FloatValue { get; private set; }

        public XlTable(byte[] data)
        {
            _reader = new BinaryReader(new MemoryStream(data));
            // Header layout: type word 0x10, a size word (skipped), rows, columns. Without it,
            // Rows and Columns stay 0 and reading starts after the first word, or at the start if
            // the data is under 8 bytes.
            if (data.Length >= 8 && _reader.ReadUInt16() == (ushort)BlockType.Table)
            {
                _reader.ReadUInt16();
                Rows = _reader.ReadUInt16();
                Columns = _reader.ReadUInt16();
            }
            _blockEnd = _reader.BaseStream.Position;
        }

        public void ReadValue()
        {
            ReadValue(BlockType.Blank);
        }

        /// <summary>
        /// Reads the next cell. An empty cell (or one past the data) reads as "" and 0, of the type given.
        /// </summary>
        public void ReadValue(BlockType emptyType)
        {
            var stream = _reader.BaseStream;
            if (_emptyCells == 0 && stream.Position >= _blockEnd)
            {
                // Fewer than 4 bytes left means there is no further block header, so the cell
                // reads as empty.
                if (stream.Position + 4 > stream.Length)
                {
                    Set(emptyType, "", 0);
                    return;
                }
                _block = (BlockType)_reader.ReadUInt16();
                var size = _reader.ReadUInt16();
                _blockEnd = stream.Position + size;
                // Blank and Skip blocks hold a count instead of cell data: a count of 3 yields
                // three empty cells from this one header, and the call after them reads a new
                // header.
                if (_block == BlockType.Blank || _block == BlockType.Skip)
                    _emptyCells = _reader.ReadUInt16();
            }

            switch (_block)
            {
                case BlockType.Float:
                    var f = _reader.ReadDouble();
                    Set(BlockType.Float, f.ToString(CultureInfo.InvariantCulture), f);
                    break;
                case BlockType.String:
                    // Each string is preceded by a length byte, so 03 41 42 43 reads as ABC.
                    Set(BlockType.String, Ansi.GetString(_reader.ReadBytes(_reader.ReadByte())), 0);
                    break;
                case BlockType.Bool:
                    var b = _reader.ReadUInt16();
                    // FloatValue keeps the raw word, so GetValue turns any nonzero word into true.
                    Set(BlockType.Bool, b != 0 ? "TRUE" : "FALSE", b);
                    break;
                case BlockType.Int:
                    var i = _reader.ReadUInt16();
                    Set(BlockType.Int, i.ToString(CultureInfo.InvariantCulture), i);
                    break;
                case BlockType.Error:
                    Set(BlockType.Error, "", _reader.ReadUInt16());
                    break;
                case BlockType.Blank:
                case BlockType.Skip:
                    if (_emptyCells > 0)
                        _emptyCells--;
                    Set(emptyType, "", 0);
                    break;
                default:
                    // An unknown type, a nested Table included, skips the rest of its block
                    // (clamped to the data's length) and reports Bad.
                    stream.Position = Math.Min(_blockEnd, stream.Length);
                    Set(BlockType.Bad, "", 0);
                    break;
            }
        }

        /// <summary>
        /// The cell read last: a number as double, text as string, a flag as bool, an empty cell as "".
        /// </summary>
        public object GetValue()
        {
            switch (ValueType)
            {
                case BlockType.Float:
                case BlockType.Int:
                    // An Int cell also comes back as a double, since FloatValue holds it; Error
                    // and Bad cells fall through to the default and give their empty text.
                    return FloatValue;
                case BlockType.Bool:
                    return FloatValue != 0;
                default:
                    return StringValue;
            }
        }

        private void Set(BlockType type, string text, double number)
        {
            ValueType = type;
            StringValue = text;
            FloatValue = number;
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
