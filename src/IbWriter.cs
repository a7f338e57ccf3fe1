/*
 * Writes contacts into a fixed-layout binary file made of a 580-byte zeroed header and then one
 * 592-byte record per Write call. The constructor creates or truncates the file and emits the
 * header, each Write appends one record, and Dispose flushes and closes the writer and stream.
 */
using System;
using System.IO;
using System.Text;

namespace NokiaIBConverter {
    public class IbWriter : IWriter, IDisposable {
        /// <summary>
        /// The header stays all zeros and is never rewritten, so the first record begins at byte
        /// 580.
        /// </summary>
        private const int HeaderSize = 580;
        private const int RecordSize = 592;
        
        private FileStream _fs;
        private BinaryWriter _bw;

        public IbWriter(string outPath) {
            _fs = new FileStream(outPath, FileMode.Create, FileAccess.Write);
            _bw = new BinaryWriter(_fs);
            // write header of zeros
            _bw.Write(new byte[HeaderSize]);
        }

        public void Write(ContactEntry entry) {
            // each record is 592 bytes
            byte[] record = new byte[RecordSize];
            // The first two bytes are the same in every record, and any byte left unset stays
            // zero, so each text field below is zero-padded to its width.
            record[0] = 0x38;
            record[1] = 2;
            // name in [2:66]
            string name = (entry.FirstName + " " + entry.LastName).Trim();
            byte[] nameBytes = Encoding.UTF8.GetBytes(name);
            // The cap counts UTF-8 bytes, not characters, so names with non-ASCII letters hold
            // fewer than 64 characters; the cut backs off to a character start.
            int nlen = Math.Min(64, nameBytes.Length);
            while (nlen < nameBytes.Length && (nameBytes[nlen] & 0xC0) == 0x80) nlen--;
            Array.Copy(nameBytes, 0, record, 2, nlen);
            // phones at 66,98,...
            int offset = 2 + 64;
            // Phone fields sit at 66, 98 and 130 and are 32 bytes each, ending at byte 161. Each
            // is cut at 32 bytes, and a missing number leaves its field zero.
            if (entry.PhoneNumber != null && entry.PhoneNumber.Length>0) {
                byte[] b = Encoding.UTF8.GetBytes(entry.PhoneNumber[0]);
                Array.Copy(b, 0, record, offset, Math.Min(32,b.Length));
            }
            if (entry.PhoneNumber2 != null && entry.PhoneNumber2.Length>0) {
                byte[] b = Encoding.UTF8.GetBytes(entry.PhoneNumber2[0]);
                Array.Copy(b, 0, record, offset+32, Math.Min(32,b.Length));
            }
            if (entry.PhoneNumber3 != null && entry.PhoneNumber3.Length>0) {
                byte[] b = Encoding.UTF8.GetBytes(entry.PhoneNumber3[0]);
                Array.Copy(b, 0, record, offset+64, Math.Min(32,b.Length));
            }
            _bw.Write(record);
        }

        public void Dispose() {
            _bw?.Flush();
            _bw?.Dispose();
            _fs?.Dispose();
        }
    }
}
